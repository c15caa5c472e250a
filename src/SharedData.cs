/*
 * Keeps the session's game state in static fields: character and enemy lists, slot assignments,
 * HP, experience, ratings and stage data. Most numeric and bool values sit in
 * SAEAStandardDataContainer wrappers. The properties read and write them through GetValue and
 * SetValue, so callers see plain ints, longs and bools. Reset clears per-stage values between
 * stages, and GetGameMode derives the mode from ranges of stageIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharedData
{
    static List<CharacterData> character_list_ = new List<CharacterData>();
    static List<CharacterData> enemy_list_ = new List<CharacterData>();
    /// <summary>
    /// Starts at -1, as do friendUsn_, stageIndex_ and the rating fields, while the counters and
    /// slots start at 0.
    /// </summary>
    static A.SAEAStandardDataContainer<int> myCsn_ = new A.SAEAStandardDataContainer<int>(-1);
    /// <summary>
    /// There are two slots; swapMyCsn indexes into this array, so its index must be 0 or 1.
    /// </summary>
    public static A.SAEAStandardDataContainer<int>[] slot = new A.SAEAStandardDataContainer<int>[] {new A.SAEAStandardDataContainer<int>(0), new A.SAEAStandardDataContainer<int>(0) };
	public static A.SAEAStandardDataContainer<int>[] pvpSlot = new A.SAEAStandardDataContainer<int>[] { new A.SAEAStandardDataContainer<int>(0), new A.SAEAStandardDataContainer<int>(0), new A.SAEAStandardDataContainer<int>(0) };
	public static A.SAEAStandardDataContainer<int>[] enemySlot = new A.SAEAStandardDataContainer<int>[] { new A.SAEAStandardDataContainer<int>(0), new A.SAEAStandardDataContainer<int>(0), new A.SAEAStandardDataContainer<int>(0) };
	static A.SAEAStandardDataContainer<int> playerHp_ = new A.SAEAStandardDataContainer<int>(0);
	static A.SAEAStandardDataContainer<int> partyHp1_ = new A.SAEAStandardDataContainer<int>(0);
	static A.SAEAStandardDataContainer<int> partyHp2_ = new A.SAEAStandardDataContainer<int>(0);
    static A.SAEAStandardDataContainer<int> stageExp_ = new A.SAEAStandardDataContainer<int>(0);

    static A.SAEAStandardDataContainer<long> friendUsn_ = new A.SAEAStandardDataContainer<long>(-1);
    public static List<SkillTimeData> playerSkillTimeTable = new List<SkillTimeData>();
    public static List<SkillTimeData> playerPassiveSkillTimeTable = new List<SkillTimeData>();
    public static List<BuffData> myPlayerBuffList = new List<BuffData>();
	static A.SAEAStandardDataContainer<int> stageIndex_ = new A.SAEAStandardDataContainer<int>(-1);

    public static string _gameKey;

    static A.SAEAStandardDataContainer<bool> autoPlay_ = new A.SAEAStandardDataContainer<bool>(false);
	static A.SAEAStandardDataContainer<int> itemInfo_ = new A.SAEAStandardDataContainer<int>(0);
	static A.SAEAStandardDataContainer<int> prevItemInfo_ = new A.SAEAStandardDataContainer<int>(0);
	
	static A.SAEAStandardDataContainer<bool> exp_boosted_ = new A.SAEAStandardDataContainer<bool>(false);

	public static bool isConnected = false;
	public static bool isEnteredFromTitle = false;
	public static StageTheme unlockedStageTheme = StageTheme.None;
	public static ClearRewardNoticeType clearRewardNoticeType = ClearRewardNoticeType.None;

	static A.SAEAStandardDataContainer<int> myRating_ = new A.SAEAStandardDataContainer<int>(-1);
	static A.SAEAStandardDataContainer<int> myNewbieRating_ = new A.SAEAStandardDataContainer<int>(-1);
	static A.SAEAStandardDataContainer<int> myNewbieELO_ = new A.SAEAStandardDataContainer<int>(-1);
	static A.SAEAStandardDataContainer<int> myELO_ = new A.SAEAStandardDataContainer<int>(-1);

	static A.SAEAStandardDataContainer<int> event_coin_ = new A.SAEAStandardDataContainer<int>(0);
	static A.SAEAStandardDataContainer<int> event_exp_ = new A.SAEAStandardDataContainer<int>(0);

	public static LobbyEnterBehavior lobbyEnterBehavior = LobbyEnterBehavior.None;

	/// <summary>
	/// The constructor is private because every member is static.
	/// </summary>
	private SharedData()
	{
	}

	public static int myCsn
    {
        get { return myCsn_.GetValue(); }
        set { myCsn_.SetValue(value); }
    }
	
	static int playerHp
	{
		get { return playerHp_.GetValue(); }
		set { playerHp_.SetValue(value); }
	}
    public static int stageExp
    {
        get { return stageExp_.GetValue(); }
        set { stageExp_.SetValue(value); }
    }

    public static long friendUsn
    {
        get { return friendUsn_.GetValue(); }
        set { friendUsn_.SetValue(value); }
    }

    public static int stageIndex { get { return stageIndex_.GetValue(); } set { stageIndex_.SetValue(value); } }

    public static string gameKey { get { return _gameKey; } set { _gameKey = value; } }

    public static bool autoPlay { get { return autoPlay_.GetValue(); } set { autoPlay_.SetValue(value); } }

	public static int itemInfo { get { return itemInfo_.GetValue(); } set { itemInfo_.SetValue(value); } }
	public static int prevItemInfo { get { return prevItemInfo_.GetValue(); } set { prevItemInfo_.SetValue(value); } }
	
	public static bool exp_boosted { get { return exp_boosted_.GetValue(); } set { exp_boosted_.SetValue(value); } }
	
	public static int myRating { get { return myRating_.GetValue(); } set { myRating_.SetValue(value); } }
	public static int myNewbieRating { get { return myNewbieRating_.GetValue(); } set { myNewbieRating_.SetValue(value); } }
	public static int myNewbieELO { get { return myNewbieELO_.GetValue(); } set { myNewbieELO_.SetValue(value); } }
	public static int myELO { get { return myELO_.GetValue(); } set { myELO_.SetValue(value); } }

	public static int event_coin { get { return event_coin_.GetValue(); } set { event_coin_.SetValue(value); } }
	public static int event_exp { get { return event_exp_.GetValue(); } set { event_exp_.SetValue(value); } }
	
	public static void AddCharacter(CharacterData data)
	{
		// The new CharacterData receives only character, csn, exp and strategyType, so later
		// changes to the caller's object do not reach the list.
		CharacterData obj = new CharacterData();
		obj.character = data.character;
		obj.csn = data.csn;
		obj.exp = data.exp;
		obj.strategyType = data.strategyType;

		character_list_.Add(obj);
	}
	
	public static void AddEnemy(CharacterData data)
	{
		CharacterData obj = new CharacterData();
		obj.character = data.character;
		obj.csn = data.csn;
		obj.exp = data.exp;
		obj.strategyType = data.strategyType;

		enemy_list_.Add(obj);
	}
	
	public static CharacterData GetInGameCharacter(int csn)
	{
		// Linear search that returns the first match, or null when csn is unknown, for example
		// after Reset.
		foreach (CharacterData info in character_list_)
		{
			if (info.csn == csn)
			{
				return info;
			}
		}
		return null;
	}
	
	public static CharacterData GetInGameEnemy(int csn)
	{
		foreach (CharacterData info in enemy_list_)
		{
			if (info.csn == csn)
			{
				return info;
			}
		}
		return null;
	}
	
	public static int GetPlayerHP()
	{
		return playerHp;
	}
	
	public static void UpdatePlayerHP(int hp)
	{
		playerHp = hp;
	}
	
	public static int GetPartyHP(int index)
	{
		// Only indexes 0 and 1 exist; any other index reads as 0.
		if (0 == index)
		{
			return partyHp1_.GetValue();
		}
		else if (1 == index)
		{
			return partyHp2_.GetValue();
		}
		return 0;
	}
	
	public static void UpdatePartyHP(int index, int hp)
	{
		// Any index other than 0 or 1 is ignored.
		if (0 == index)
		{
			partyHp1_.SetValue(hp);
		}
		else if (1 == index)
		{
			partyHp2_.SetValue(hp);
		}
	}

    public static void Reset()
    {
        // Clears per-stage state only; myCsn, stageIndex, the ratings, autoPlay, exp_boosted and
        // myPlayerBuffList are kept.
        playerHp = 0;
        friendUsn = -1;

		// itemInfo is copied into prevItemInfo before it is zeroed, and this order is what keeps
		// the last stage's item choice.
		prevItemInfo = itemInfo;
		itemInfo = 0;
        stageExp = 0;
		event_coin = 0;
		event_exp = 0;

        for (int i = 0; i < SharedData.slot.Length; ++i)
        {
            SharedData.slot[i].SetValue(0);
        }

		for (int i = 0; i < SharedData.pvpSlot.Length; ++i)
		{
			SharedData.pvpSlot[i].SetValue(0);
		}

		for (int i = 0; i < SharedData.enemySlot.Length; ++i)
		{
			SharedData.enemySlot[i].SetValue(0);
		}

		partyHp1_.SetValue(0);
		partyHp2_.SetValue(0);

        character_list_.Clear();
        enemy_list_.Clear();
        playerSkillTimeTable.Clear();
        playerPassiveSkillTimeTable.Clear();
	}

	public static GameMode GetGameMode()
	{
		// The checks run in order, so tutorial (0) and event stages (90000 and up) return Normal
		// before the Boss test, which would otherwise catch them. For example 65000 gives Hell,
		// 75000 Boss, 500 PvP, and 50 or -1 Survivor.
		if (IsTutorial() || IsEventStage() || (10000 <= stageIndex && 60000 > stageIndex))
		{
			return GameMode.Normal;
		}
		else if (70000 <= stageIndex)
		{
			return GameMode.Boss;
		}
		else if (60000 <= stageIndex)
		{
			return GameMode.Hell;
		}
		else if (100 <= stageIndex)
		{
			return GameMode.PvP;
		}

		return GameMode.Survivor;
	}

    public static bool IsTutorial()
    {
        return (0 == stageIndex);
    }

    public static bool IsEventStage()
    {
        return (stageIndex >= 90000);
    }

    public static void SetItemInfo(ONESHOT_ITEM_TYPE itemType, bool bSet)
    {
        // Each item type owns one bit, so type 3 sets or clears the value 8.
        if (bSet)
            itemInfo |= 1 << (int)itemType;
        else
            itemInfo &= ~(1 << (int)itemType);
    }

    public static bool CheckItemInfo(ONESHOT_ITEM_TYPE itemType)
    {
        return ((itemInfo & (1 << (int)itemType)) != 0) ? true : false;
    }

    public static int GetOneshotItemPrice()
    {
        int coin = 0;

        // Only types 1 to 6 are priced, and bit 0 and the higher bits are ignored; with types 1
        // and 4 set the cost is twice CommonData.oneshotItemCoin.
        for (int index = 1; index < 7; ++index)
        {
            if (CheckItemInfo((ONESHOT_ITEM_TYPE)index))
                coin += CommonData.oneshotItemCoin;
        }

        return coin;
    }

    public static void swapMyCsn(int index)
    {
        // Exchanges the character in the given slot with myCsn.
        int csn = slot[index].GetValue();
        slot[index].SetValue(myCsn);
        myCsn = csn;
    }

    public static void AddExp(int exp)
    {
        // The event bonus is a percentage, taken by integer division of exp * event_exp: 150 exp
        // at 10 adds 15 for 165, while 7 at 15 adds only 1. The characters below receive the raw
        // exp without the bonus.
        stageExp += exp + exp * event_exp / 100;

        int prev_level = 0;
        foreach (CharacterData chInfo in character_list_)
        {
            // The level is read before exp is added, so LevelManager compares the old level
            // against the new total.
            prev_level = chInfo.level;
            chInfo.exp += exp;
            if (LevelManager.IsLevelUp(prev_level, chInfo.exp))
            {
                LevelManager.LevelUpPlayer(chInfo.csn, chInfo.character, chInfo.level);
            }
        }
    }
	
	public static bool CheckFriendListUpdate()
	{
		return false;
	}
	
}
