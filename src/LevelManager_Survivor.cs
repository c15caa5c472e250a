using UnityEngine;

/// <summary>
/// Survivor mode: the rounds of a stage file follow one another as soon as a round's monsters are all dead, then
/// the next stage file comes (LevelRoundData.NextTheme); the game ends when the hero dies. Monsters that live
/// longer than powerUpTime seconds into a round get stronger by powerUpRate.
/// </summary>
public class LevelManager_Survivor : LevelManager
{
	public float powerUpTime = 60f;
	public float powerUpRate = 0.5f;

	protected override void OnLoadLevelComplete()
	{
		base.OnLoadLevelComplete();
		LevelRoundData.instance.StartMobRegen();
	}

	protected override void Update()
	{
		if (updateEnabled_ && !LevelUIManager.IsFading() && !GetMyPlayerAI().IsDead()
			&& LevelRoundData.instance.IsAllKeyMonsterDead() && LevelRoundData.instance.IsMobRegenEnded())
		{
			EndRound();
			return;
		}

		base.Update();
	}

	// The next round turns updates back on as it starts (LevelRoundData.MobRegenRoutine).
	void EndRound()
	{
		updateEnabled_ = false;
		LevelScoreData.instance.OnEndRound();

		LevelRoundData.instance.StartMobRegen();
		if (LevelRoundData.instance.IsFinalRound())
			LevelRoundData.instance.NextTheme();
		else
			LevelScoreData.instance.OnStartRound();
	}

	public override float GetPowerUpRate()
	{
		if (updateEnabled_ && null != LevelScoreData.instance && LevelScoreData.instance.elapsedRoundTime >= powerUpTime)
			return powerUpRate;
		return 0f;
	}

	public override void HumanBomb()
	{
		GetMyPlayerAI().ExplodeHumanBomb();
	}
}
