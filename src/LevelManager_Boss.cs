using UnityEngine;

/// <summary>
/// Boss mode: the boss loses no hp, the damage dealt to it is the score (LevelScoreData.baseScore), and the play
/// time decides its attack phases (AI_Boss). After powerUpTime seconds the boss goes berserk (GetPowerUpRate).
/// The game ends when the hero dies.
/// </summary>
public class LevelManager_Boss : LevelManager
{
	public float powerUpTime = 120f;
	public float powerUpRate = 0.5f;

	float elapsedPlayTime_;

	public float ElapsedPlayTime
	{
		get { return elapsedPlayTime_; }
	}

	protected override void OnLoadLevelComplete()
	{
		base.OnLoadLevelComplete();
		LevelRoundData.instance.StartMobRegen();
	}

	protected override void Update()
	{
		if (updateEnabled_ && !LevelUIManager.IsFading())
			elapsedPlayTime_ += Time.deltaTime;

		base.Update();
	}

	public override void AddScore(AI ai, int score)
	{
		if (!ai.IsBoss())
			return;

		LevelScoreData.instance.baseScore += score;
		LevelUIManager.instance.SetScore(LevelScoreData.instance.baseScore + LevelScoreData.instance.bonusScore);
	}

	public override float GetPowerUpRate()
	{
		return elapsedPlayTime_ >= powerUpTime ? powerUpRate : 0f;
	}
}
