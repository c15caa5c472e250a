/*
 * Skill button for the skill chosen by SetSkillIndex; ChangeSkillIcon swaps its on and off
 * textures, and UpdateSkillCooltime shows the remaining cooldown as slider fill and whole seconds.
 * A click uses the skill only when control is enabled, time runs and the cooldown slider is
 * hidden.
 */
using UnityEngine;

public class ClickSkill : MonoBehaviour {

	public UITexture onTexture;
	public UITexture offTexture;
	public UISlider slider;
	public UILabel label;

	private int skillIndex_;

	// Use this for initialization
	void Awake() {
	}

	void OnClick() {
        if (!LevelManager.instance.isControlEnabled()) {
            return;
        }

        if (Time.timeScale <= 0) {
            return;
        }

		// 쿨 타임 중
		if(slider.gameObject.activeSelf) {
			return;
		}

		AI ai = LevelManager.instance.GetMyPlayerAI();
        bool result = ai.UseSkill(skillIndex_);
	}

	void ChangeSkillIcon(Texture texture)
	{
		if(null != texture) {
			onTexture.mainTexture = texture;
			onTexture.transform.localScale = new Vector3(texture.width, texture.height, 1);

			// The off icon's path replaces every "on" in the texture name with "off", for example
			// skill_on becomes skill_off.
			Texture offTexture = AssetBundleLoader.Load("ui/skillIcons/" + texture.name.Replace("on", "off") + ".png", typeof(Texture)) as Texture;
			this.offTexture.mainTexture = offTexture;
			this.offTexture.transform.localScale = new Vector3(offTexture.width, offTexture.height, 1);
		}
		slider.sliderValue = 0;
		label.text = string.Empty;
		slider.gameObject.SetActive(false);
	}

	void SetSkillIndex(int skillIndex) {
		skillIndex_ = skillIndex;
	}

	void UpdateSkillCooltime(float delta) {
		slider.sliderValue = delta;
		// delta is the remaining fraction of the cooldown; any value above 0 shows the slider,
		// which blocks clicks, and hides the on icon.
		slider.gameObject.SetActive(delta > 0);
		onTexture.gameObject.SetActive(delta <= 0);

		AI ai = LevelManager.instance.GetMyPlayerAI();
		float coolTime = ai._skillManager.skillList[skillIndex_].coolTime;
        if (delta > 0) {
            // For example, coolTime 10 with delta 0.34 shows 3.
            label.text = Mathf.RoundToInt(coolTime * delta).ToString();
		} else {
			label.text = string.Empty;
		}
	}
	
	void Enable(bool enable) {
		if (enable) {
			// Enabling clears the cooldown display; disabling shows it full, which also blocks
			// clicks.
			UpdateSkillCooltime(0);
		}
		else {
			UpdateSkillCooltime(1);
		}
		enabled = enable;
	}
}
