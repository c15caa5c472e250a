using UnityEngine;

/// <summary>
/// Stages and rewards. A stage index is theme * 10000 + 100 * chapter + stage (1..10),
/// e.g. 10101..10110; the themes run from Nature (1) to Hero (6).
/// </summary>
public static partial class CommonUtil
{
	private const int LastStageNum = 10;

	#region Stages
	public static StageTheme GetStageTheme(int stageIndex)
	{
		return (StageTheme)(stageIndex / 10000);
	}

	public static int GetStageNum(int stageIndex)
	{
		return stageIndex % 100;
	}

	public static bool IsFinalStageInTheme(int stageIndex, StageTheme theme)
	{
		return GetStageTheme(stageIndex) == theme && GetStageNum(stageIndex) == LastStageNum;
	}

	public static bool IsFinalStage(int stageIndex)
	{
		return GetStageTheme(stageIndex) >= StageTheme.Hero && GetStageNum(stageIndex) == LastStageNum;
	}

	/// <summary>
	/// The next stage; after a theme's last stage, the first stage of the next theme. The final
	/// stage has no next and gives itself.
	/// </summary>
	public static int GetNextStageIndex(int stageIndex)
	{
		if (GetStageNum(stageIndex) < LastStageNum)
			return stageIndex + 1;
		if (IsFinalStage(stageIndex))
			return stageIndex;
		return ((int)GetStageTheme(stageIndex) + 1) * 10000 + 101;
	}

	/// <summary>
	/// The previous stage; before a theme's first stage, the last stage of the previous theme. The
	/// first stage gives itself.
	/// </summary>
	public static int GetPrevStageIndex(int stageIndex)
	{
		if (GetStageNum(stageIndex) > 1)
			return stageIndex - 1;
		if (GetStageTheme(stageIndex) <= StageTheme.Nature)
			return stageIndex;
		return ((int)GetStageTheme(stageIndex) - 1) * 10000 + 100 + LastStageNum;
	}

	public static StageTheme GetNextStageTheme(int stageIndex)
	{
		if (IsFinalStage(stageIndex))
			return StageTheme.Unknown;
		return GetStageTheme(GetNextStageIndex(stageIndex));
	}
	#endregion

	#region Rewards
	/// <summary>
	/// The icon names of the reward images (RewardItemUI.GetImgName), as sprite names.
	/// </summary>
	public static string GetRewardSpriteName(REWARD_TYPE type)
	{
		return System.IO.Path.GetFileName(RewardItemUI.GetImgName(type));
	}

	/// <summary>
	/// The ticket types the gacha screen opens (RewardCharacterUI.ShowGacha).
	/// </summary>
	public static bool IsCharacterTicketReward(REWARD_TYPE type)
	{
		int gacha;
		int grade;
		return type == REWARD_TYPE.PONG_GACHA || GetGachaGrades(type, out gacha, out grade);
	}

	/// <summary>
	/// CHARACTER_GACHAab draws grades a to b; CHARACTER_GACHAn draws grade n.
	/// </summary>
	public static void GetCharacterTicketGrade(REWARD_TYPE type, out int gacha, out int grade)
	{
		GetGachaGrades(type, out gacha, out grade);
	}

	private static bool GetGachaGrades(REWARD_TYPE type, out int gacha, out int grade)
	{
		switch (type)
		{
		case REWARD_TYPE.CHARACTER_GACHA1: gacha = 1; grade = 1; return true;
		case REWARD_TYPE.CHARACTER_GACHA2: gacha = 2; grade = 2; return true;
		case REWARD_TYPE.CHARACTER_GACHA3: gacha = 3; grade = 3; return true;
		case REWARD_TYPE.CHARACTER_GACHA4: gacha = 4; grade = 4; return true;
		case REWARD_TYPE.CHARACTER_GACHA5: gacha = 5; grade = 5; return true;
		case REWARD_TYPE.CHARACTER_GACHA6: gacha = 6; grade = 6; return true;
		case REWARD_TYPE.CHARACTER_GACHA12: gacha = 1; grade = 2; return true;
		case REWARD_TYPE.CHARACTER_GACHA13: gacha = 1; grade = 3; return true;
		case REWARD_TYPE.CHARACTER_GACHA24: gacha = 2; grade = 4; return true;
		case REWARD_TYPE.CHARACTER_GACHA26: gacha = 2; grade = 6; return true;
		case REWARD_TYPE.CHARACTER_GACHA36: gacha = 3; grade = 6; return true;
		default: gacha = 0; grade = 0; return false;
		}
	}

	/// <summary>
	/// A reward lands in the message box: the lobby's new marks look again.
	/// </summary>
	public static void UpdateNewIconByReward(REWARD_TYPE type)
	{
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MSG_NEW_UPDATE));
	}
	#endregion
}
