/// <summary>
/// Tutorial completion flags (sent to and from the server by name), and the tutorial page ids some screens
/// show or compare by this enum (their numbers are page ids of the tutorial data).
/// </summary>
public enum TUTORIAL_STEP
{
	STAGE = 1,
	DUNGEON,
	ONESHOT,
	EQUIP,
	ENCHANT,
	COMPOSE,
	KEY,
	SURVIVOR,
	PVP,
	BOSS,
	FRIEND,
	AUTOPLAY,
	SUMMON,
	MAKEFRIEND,
	TAG,

	SURVIVOR_RANK = 1900,
	SURVIVOR_STAGE = 1905,
	FRIEND_SELECT = 2100,
	FRIEND_SELECT_USE = 2101,
	FRIEND_SELECT_START = 2102,
	MAKEFRIEND_TUTORIAL = 2110,
}
