/// <summary>
/// The game's enums. Where the code fixes a number (casts, indexes, text keys built from the
/// value, server and data fields), the member carries it.
/// </summary>

/// <summary>
/// Load order of the status files; (int) indexes UIAtkTypeIcons and builds "ATKTYPE" + n.
/// </summary>
public enum AttackType
{
	Defense = 0,
	Attack = 1,
	Complex = 2,
	Support = 3,
}

/// <summary>
/// Sent as a byte over the PvP server.
/// </summary>
public enum StrategyType
{
	Attack = 0,
	Defense = 1,
	Support = 2,
}

public enum CharacterType
{
	Player,
	Monster,
}

public enum PARTY_BUFF
{
	NONE = 0,
}

/// <summary>
/// stageIndex / 10000: 10101 is Nature, 60000+ (Hell) Hero, 90000+ Event.
/// </summary>
public enum StageTheme
{
	Unknown = -1,
	None = 0,
	Nature = 1,
	Swamp = 2,
	Darkness = 3,
	Fire = 4,
	Star = 5,
	Hero = 6,
	Event = 9,
}

public enum ClearRewardNoticeType
{
	None,
	Notify,
	Reward,
}

public enum LobbyEnterBehavior
{
	None,
	Dungeon,
	Dungeon_Next,
	Dungeon_Prev,
	Dungeon_Replay,
	Survivor,
	Survivor_Replay,
	PvP,
	Boss,
	Manage,
	Shop,
	UserInfo,
}

/// <summary>
/// The lobby's mode tabs: GamesRewardData ids are (mode + 1) * 100000 + n, and (int) indexes
/// GamesMain's per-mode arrays and "GAMEMODE" + n.
/// </summary>
public enum GAME_MODE
{
	SURVIVOR = 0,
	PVP = 1,
	BOSS = 2,
	PVPNEWBIE = 3,
}

/// <summary>
/// The mode of the level being played (SharedData.GetGameMode). Normal covers the tutorial, the
/// story stages and the event stages.
/// </summary>
public enum GameMode
{
	Normal,
	Hell,
	PvP,
	Boss,
	Survivor,
}

/// <summary>
/// Server "msg_type"/"ticket_type" and data "reward_type" values; also "REWARD" + n,
/// "REWARDNAME" + n and "ui/rewardItem/icon_" + n.
/// </summary>
public enum REWARD_TYPE
{
	NONE = 0,
	FRIENDPOINT = 1,
	COIN = 2,
	CHARACTER = 3,
	CASH = 4,
	KEY = 5,
	EQUIPMENT = 6,
	HONOR = 7,
	REWARD_CHARACTER = 8,
	REWARD_EQUIP = 9,
	HALLOWEEN_GACHA = 10,
	HALLOWEEN_CHARACTER = 11,
	PONG_GACHA = 12,
	PONG_CHARACTER = 13,
	CHARACTER_GACHA1 = 21,
	CHARACTER_GACHA2 = 22,
	CHARACTER_GACHA3 = 23,
	CHARACTER_GACHA4 = 24,
	CHARACTER_GACHA5 = 25,
	CHARACTER_GACHA6 = 26,
	CHARACTER_GACHA12 = 27,
	CHARACTER_GACHA13 = 28,
	CHARACTER_GACHA24 = 29,
	CHARACTER_GACHA26 = 30,
	CHARACTER_GACHA36 = 31,
	EQUIPMENT_GACHA1 = 41,
	EQUIPMENT_GACHA2 = 42,
	EQUIPMENT_GACHA3 = 43,
	EQUIPMENT_GACHA4 = 44,
	EQUIPMENT_GACHA5 = 45,
	EQUIPMENT_GACHA6 = 46,
	EQUIPMENT_GACHA24 = 47,
	EQUIPMENT_GACHA25 = 48,
	EQUIPMENT_GACHA26 = 49,
	EQUIPMENT_GACHA36 = 50,
}

/// <summary>
/// The user's boss_id and bossInfo.txt "id" (8000, 8001 ...); the sprite is "img_boss_" + n.
/// </summary>
public enum BOSS_ID
{
	NONE = 0,
}

/// <summary>
/// Bits 1..6 of SharedData.itemInfo, sent as "&amp;itemid=n"; NormalItemSet's order.
/// </summary>
public enum ONESHOT_ITEM_TYPE
{
	DEF_5 = 1,
	ATK_5 = 2,
	HEAL_10 = 3,
	SUMMON = 4,
	SKIP = 5,
	AUTOPLAY = 6,
}

/// <summary>
/// Mission tab i is category i + 1; missionList.txt "daily_type"; "MISSION" + n.
/// </summary>
public enum MISSION_CATEGORY
{
	DAILY_MISSION = 1,
	WEEKLY_MISSION = 2,
	EVENT_DAILY_MISSION = 3,
	EVENT_MISSION = 4,
	ALARM_ONLY = 5,
}

/// <summary>
/// The server's message "send_type"; "MESSAGETYPE" + n.
/// </summary>
public enum MESSAGE_TYPE
{
	ADMIN = 1,
	WITHDRAW = 2,
	NOTICE = 3,
	LUCKYBOX = 4,
	LUCKYBOX_GRADE1 = 5,
	CASH = 6,
}

public enum LOBBY_NEW_MARK
{
	NEW_FREND = 0,
	NEW_MESSAGE = 1,
	NEW_MISSION = 2,
	NEW_HISTORY = 3,
}

/// <summary>
/// shopItemList.txt "pricetype"; price sprite i shows type i + 1.
/// </summary>
public enum ITEM_PRICE_TYPE
{
	NONE = 0,
	COIN = 1,
	CASH = 2,
	FRIENDPOINT = 3,
	USD = 4,
	TWD = 5,
}

/// <summary>
/// 1-based shop tabs (shopItemList.txt "tab"); 5 is the store tab.
/// </summary>
public enum SHOP_TAB
{
	GACHA = 1,
	COIN = 3,
	KEY = 4,
	CASH = 5,
}

/// <summary>
/// shopItemList.txt "slot_type"; indexes ShopItemSlot.slotTypeObj.
/// </summary>
public enum SHOP_SLOT_TYPE
{
	NONE = 0,
	CHAR_CARD = 1,
}

/// <summary>
/// equipList.txt "type1"/"type2"; 0 is none; "EQUIPABIL" + n.
/// </summary>
public enum EquipAbilityType
{
	NONE = 0,
	PASSIVE = 1,
}
