using UnityEngine;

/// <summary>
/// Boss mode: the boss loses no hp, the damage dealt to it is the score (LevelScoreData.baseScore), and the play
/// time decides its attack phases (AI_Boss), each announced on the phase banner. After powerUpTime seconds the boss
/// goes berserk (GetPowerUpRate). The game ends when the hero dies.
/// </summary>
public class LevelManager_Boss : LevelManager
{
	public float powerUpTime = 120f;
	public float powerUpRate = 0.5f;

	float elapsedPlayTime_;
	int announcedPhases_;	// the boss phases whose banner has been shown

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
		{
			elapsedPlayTime_ += Time.deltaTime;
			AnnouncePhase();
		}

		base.Update();
	}

	// A phase of the boss (AI_Boss._bossAttackPhases, in time order) whose time has come shows its message
	// (phaseMessageID, a text key) on the phase banner, once; of phases reached together, the last.
	void AnnouncePhase()
	{
		if (null == _monsterAIList)
			return;

		foreach (AI ai in _monsterAIList)
		{
			AI_Boss boss = ai as AI_Boss;
			if (null == boss)
				continue;

			BossPhase reached = null;
			while (announcedPhases_ < boss._bossAttackPhases.Length && boss._bossAttackPhases[announcedPhases_].timeCondition <= elapsedPlayTime_)
				reached = boss._bossAttackPhases[announcedPhases_++];
			if (null != reached)
				LevelUIManager.instance.ShowBossPhase(Localization.Localize(reached.phaseMessageID));
		}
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
