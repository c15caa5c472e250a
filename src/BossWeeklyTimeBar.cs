using UnityEngine;

/// <summary>
/// 주간 보스레이드 남은 시간 알림
/// </summary>
public class BossWeeklyTimeBar : MonoBehaviour {

	public UISlider _slider;

	// Use this for initialization
	void Awake() {
		NGUITools.SetActive(gameObject, false);
	}
	
	// Update is called once per frame
	void Update() {
		int remainTime = TimerManager.instance.UpdateWeeklyRankTimer();
		// The fill is the fraction of a week of seconds, 604800, that remains. For example, 302400
		// gives 0.5.
		_slider.sliderValue = remainTime / (7.0f * 24.0f * 60.0f * 60.0f);
	}
}
