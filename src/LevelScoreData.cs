/*
 * Tracks one level's score, coins, kills and timers on a single component reached through a static
 * instance. Score and coin changes go through the Add methods, which also push the new totals to
 * LevelUIManager, while Update advances both timers every frame. OnStartRound resets the round
 * timer, and OnEndRound turns the time left under a 30-second limit into bonus score, then logs
 * the play two seconds later.
 */
using UnityEngine;
using System.Collections;

public class LevelScoreData : MonoBehaviour {
	private A.SAEAStandardDataContainer<int> baseScore_ = new A.SAEAStandardDataContainer<int>(0);
	public int baseScore {
		get {return baseScore_.GetValue();}
		set {baseScore_.SetValue(value);}
	}
	
	private A.SAEAStandardDataContainer<int> bonusScore_ = new A.SAEAStandardDataContainer<int>(0);
	public int bonusScore {
		get {return bonusScore_.GetValue();}
		set {bonusScore_.SetValue(value);}
	}
	
	private A.SAEAStandardDataContainer<int> coin_ = new A.SAEAStandardDataContainer<int>(0);
	public int coin {
		get {return coin_.GetValue();}
		set {coin_.SetValue(value);}
	}
	
	private A.SAEAStandardDataContainer<float> elapsedTime_ = new A.SAEAStandardDataContainer<float>(0f);
	public float elapsedTime {
		get {return elapsedTime_.GetValue();}
		set {elapsedTime_.SetValue(value);}
	}
	
	private A.SAEAStandardDataContainer<float> elapsedRoundTime_ = new A.SAEAStandardDataContainer<float>(0f);
	public float elapsedRoundTime	{
		get {return elapsedRoundTime_.GetValue();}
		set {elapsedRoundTime_.SetValue(value);}
	}

	private A.SAEAStandardDataContainer<int> _eventMobKillCount = new A.SAEAStandardDataContainer<int>(0);
	public int eventMobKillCount {
		get { return _eventMobKillCount.GetValue(); }
		set { _eventMobKillCount.SetValue(value); }
	}

	public int		killCount = 0;
	public bool		isDrawed;
	public int		chestOpenCount = 0;
	public int		tagCount = 0;
	
	public bool isCleared = true;

	public bool autoPlayUsed = false;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before any instance wakes and after one
	/// is destroyed.
	/// </summary>
	public static LevelScoreData instance = null;

	void Awake()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}

	void Update()
	{
		elapsedTime += Time.deltaTime;
		elapsedRoundTime += Time.deltaTime;
	}
	
	public void AddBaseScore(int score)
	{
		baseScore += score;
		LevelUIManager.instance.SetScore(baseScore + bonusScore);
		// Each call counts as one kill, whatever score value is passed.
		killCount++;
	}
	
	public void AddBonusScore(int score)
	{

		// Amounts of zero or less are ignored, so a slow round never lowers the score.
		if (score <= 0)
			return;

		bonusScore += score;
		LevelUIManager.instance.SetScore(baseScore + bonusScore);
	}

	public void AddCoin(int addcoin)
	{
		coin += addcoin;
		LevelUIManager.instance.SetCoin(coin);
	}

	public void OnStartRound()
	{
		elapsedRoundTime = 0f;
	}
	
	public void OnEndRound()
	{
		// The first round earns no time bonus and no log.
		if (LevelRoundData.instance.GetCurrentRound() == 1)
			return;

		int score = 500;
		float gradingTimeLimit = 30.0f;

		// The result is truncated toward zero. A 10-second round gives 500 + 20 * 50 = 1500, while
		// a round of 40 seconds or more gives zero or less, which AddBonusScore drops.
		AddBonusScore((int)(score + (gradingTimeLimit-elapsedRoundTime) * 50.0f) );

		StartCoroutine("LogRoutine");
	}

	IEnumerator LogRoutine()
	{
		yield return new WaitForSeconds(2.0f);
		NMLog.SurvivalPlay();
	}
}
