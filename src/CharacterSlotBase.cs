/*
 * Shows one character in a slot. Setting data, calling SetData or calling SetCharacter stores the
 * CharacterData in data_ and redraws through the virtual UpdateUI, which subclasses can extend.
 * The name background starts hidden in Awake and is sized by SetLabelText.
 */
using UnityEngine;

public class CharacterSlotBase : MonoBehaviour {
	public UILabel nameLabel;	// 이름
	public UILabel levelLabel;	// 레벨
	public UILabel enchantLabel;
	public UITexture texture;	// 캐릭터 이미지
	public GameObject labelObject;	// 이름 표시 배경(검색 결과).
	public UIImageGauge gradeGauge;
	public UIAtkTypeIcons atkTypeIcons;
	public UISprite outlineSprite;

	/// <summary>
	/// Backing field read by data, csn and UpdateUI; while it is null, UpdateUI draws nothing.
	/// </summary>
	protected CharacterData data_;


	protected virtual void Awake() {
		labelObject.SetActive(false);
	}

	public CharacterData data {
		set {
			SetData(value);
		}
		get {
			return data_;
		}
	}

	public virtual void SetData(CharacterData data) {
		data_ = data;
		UpdateUI();
	}

	/// <summary>
	/// The new CharacterData holds only the character id, so every other field UpdateUI shows keeps
	/// the default of a fresh CharacterData.
	/// </summary>
	public void SetCharacter(int character) {
		data_ = new CharacterData();
		data_.character = character;
		UpdateUI();
	}

	// subclass override.
	protected virtual void UpdateUI() {
		if (data_ == null) return;

		if (null != levelLabel) {
			levelLabel.text = "LV" + data_.level;
		}

		nameLabel.text = data_.nick;
		gradeGauge.SetCount(data_.grade);
		atkTypeIcons.attackType = data_.mastery;

		if (null != enchantLabel) {
			if (data_.enchant > 0) enchantLabel.text = "+" + data_.enchant;
			else enchantLabel.text = string.Empty;
		}

		// Grades 1 to 4 hide the outline and share one name colour; 5 and 6 show their own outline
		// sprite and colour; any other grade hides the outline and leaves the name colour
		// unchanged.
		if (outlineSprite != null) {
			switch (data_.grade) {
				case 1:
				case 2:
				case 3:
				case 4:
					outlineSprite.gameObject.SetActive(false);
					nameLabel.color = new Color(0.9f, 0.82f, 0.66f);
					break;
				case 5:
					outlineSprite.spriteName = "img_5star";
					outlineSprite.gameObject.SetActive(true);
					nameLabel.color = new Color(0.7f, 0.9f, 1f);
					break;
				case 6:
					outlineSprite.spriteName = "img_6star";
					outlineSprite.gameObject.SetActive(true);
					nameLabel.color = new Color(1f, 0.9f, 0.5f);
					break;
				default:
					outlineSprite.gameObject.SetActive(false);
					break;
			}
		}

		CommonUtil.SetCharacterTexture(texture, data_.character);
	}

	/// <summary>
	/// Writes the text to every label under labelObject, including inactive ones, then sets each
	/// sprite's x scale to the last label's printed width plus 20; e.g. width 100 at scale 0.5
	/// gives sprites 70.
	/// </summary>
	protected void SetLabelText(string text)
	{
		// 라벨.
		float labelWidth = 0f;
		UILabel [] labels = labelObject.GetComponentsInChildren<UILabel>(true);
		foreach (UILabel label in labels)
		{
			label.text = text;
			Vector3 v = label.font.CalculatePrintedSize(text, label.supportEncoding, label.symbolStyle);
			labelWidth = v.x * label.transform.localScale.x;
		}
		UISprite [] sprites = labelObject.GetComponentsInChildren<UISprite>(true);
		foreach (UISprite sprite in sprites)
		{
			Vector3 v = sprite.transform.localScale;
			v.x = labelWidth + 20;
			sprite.transform.localScale = v;
		}
	}

	/// <summary>
	/// Returns -1 when no data is set.
	/// </summary>
	public int csn {
		get {
			if (data_ == null) return -1;
			return data_.csn;
		}
	}
}
