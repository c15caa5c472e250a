using UnityEngine;

/// <summary>
/// Server countdowns. Setup takes the server's "now" and an absolute end time (seconds); the time
/// left then runs down with the real time since the setup.
/// </summary>
public class TimerData
{
	public float remainTime;
	public float timeStamp;

	public void Setup(long now, long endTime)
	{
		remainTime = Mathf.Max(0f, (float)(endTime - now));
		timeStamp = Time.realtimeSinceStartup;
	}

	public void Elapse()
	{
		float realtime = Time.realtimeSinceStartup;
		remainTime -= realtime - timeStamp;
		timeStamp = realtime;
	}

	/// <summary>
	/// True when no time remains.
	/// </summary>
	public bool CheckRemainTime()
	{
		Elapse();
		return remainTime <= 0f;
	}

	// Whole seconds left, 0 when none.
	public int GetRemainSeconds()
	{
		Elapse();
		return remainTime > 0f ? Mathf.CeilToInt(remainTime) : 0;
	}
}

public class TimerManager
{
	private static TimerManager instance_;

	public TimerData survivorChargeData = new TimerData();
	public TimerData expBoosterData = new TimerData();
	public TimerData pvpChargeData = new TimerData();
	public TimerData newbiepvpChargeData = new TimerData();
	private TimerData lifeChargeData_ = new TimerData();

	public static TimerManager instance
	{
		get
		{
			if (instance_ == null)
				instance_ = new TimerManager();
			return instance_;
		}
	}

	public void SetupLifeChargeTimer(long now, long chargeDt)
	{
		lifeChargeData_.Setup(now, chargeDt);
	}

	public int UpdateLifeChargeTimer()
	{
		return lifeChargeData_.GetRemainSeconds();
	}

	public int UpdateSurvivorChargeTimer()
	{
		return survivorChargeData.GetRemainSeconds();
	}

	public int UpdatePVPChargeTimer()
	{
		return pvpChargeData.GetRemainSeconds();
	}

	public int UpdateNewbiePVPChargeTimer()
	{
		return newbiepvpChargeData.GetRemainSeconds();
	}

	public int UpdateExpBoostTimer()
	{
		return expBoosterData.GetRemainSeconds();
	}

	/// <summary>
	/// No reply in src carries the weekly ranking reset, so no time is left to show.
	/// </summary>
	public int UpdateWeeklyRankTimer()
	{
		return 0;
	}

	/// <summary>
	/// "mm:ss", e.g. 754 -> "12:34".
	/// </summary>
	public static string GetTimeString(int sec)
	{
		return string.Format("{0:00}:{1:00}", sec / 60, sec % 60);
	}

	/// <summary>
	/// The largest unit: "2일", "3시간", "15분", "40초"; empty for 0 or less.
	/// </summary>
	public static string GetShortKoreanTimeString(int sec)
	{
		if (sec <= 0)
			return string.Empty;
		return GetVeryShortKoreanTimeString(sec);
	}

	/// <summary>
	/// As GetShortKoreanTimeString, but 0 or less shows "0초".
	/// </summary>
	public static string GetVeryShortKoreanTimeString(int sec)
	{
		if (sec >= 86400)
			return (sec / 86400) + "일";
		if (sec >= 3600)
			return (sec / 3600) + "시간";
		if (sec >= 60)
			return (sec / 60) + "분";
		return Mathf.Max(0, sec) + "초";
	}
}
