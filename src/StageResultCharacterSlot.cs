using UnityEngine;

/// <summary>
/// A party character on the stage result: its card, and its exp gauge filling from the exp before the stage to
/// the exp now, with the level-up sound at each level passed.
/// </summary>
public class StageResultCharacterSlot : CharacterSlotBase
{
	public UISlider expGauge;

	// The exp the gauge shows, counting up to the character's exp.
	private CharacterData shown_ = new CharacterData();
	private float shownExp_;
	private float expPerSecond_;

	/// <summary>
	/// An empty slot (csn 0) is hidden.
	/// </summary>
	public void SetData(int csn, int prevExp)
	{
		CharacterData data = UserManager.instance.GetCharCsn(csn);
		gameObject.SetActive(null != data);
		if (null == data)
			return;

		SetData(data);
		shownExp_ = prevExp;
		// The gauge takes a second.
		expPerSecond_ = data.exp - prevExp;
		UpdateGauge();
	}

	void Update()
	{
		if (null == data_ || shownExp_ >= data_.exp)
			return;

		int level = shown_.level;
		shownExp_ = Mathf.Min(shownExp_ + expPerSecond_ * Time.deltaTime, data_.exp);
		UpdateGauge();
		if (shown_.level > level)
			StageResult.instance.PlayLevelupAudio();
	}

	private void UpdateGauge()
	{
		shown_.exp = (int)shownExp_;
		levelLabel.text = "LV" + shown_.level;
		int levelStart = shown_.level > 1 ? A.CharacterTable.GetCharacterExp(shown_.level - 1) : 0;
		int levelEnd = A.CharacterTable.GetCharacterExp(shown_.level);
		expGauge.sliderValue = levelEnd > levelStart ? (float)(shown_.exp - levelStart) / (levelEnd - levelStart) : 1f;
	}
}
