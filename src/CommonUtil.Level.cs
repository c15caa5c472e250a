/// <summary>
/// Whether a level is running, and the round reached in it.
/// </summary>
public static partial class CommonUtil
{
	/// <summary>
	/// The round offset at which a treasure box gives 110 gold (BoxDie).
	/// </summary>
	public const int BoxGoldStandardOffset = 10;

	public static bool IsInGame()
	{
		return LevelManager.instance != null;
	}

	/// <summary>
	/// The round reached in a round level, 0 elsewhere.
	/// </summary>
	public static int GetRoundOffset()
	{
		if (LevelRoundData.instance == null)
			return 0;
		return LevelRoundData.instance.GetCurrentRound();
	}
}
