/*
 * Heal button whose child slider shows the cooldown; a click heals only when unpaused and the
 * slider is empty, then refills it.
 */
using UnityEngine;

public class ClickHeal : MonoBehaviour {

    UISlider slider_;

	// Use this for initialization
    void Awake() {
        slider_ = GetComponentInChildren<UISlider>();
    }

	void OnClick() {
        if (Time.timeScale <= 0) {
            return;
        }

        if (slider_.sliderValue > 0) {
			return;
		}

		AI ai = LevelManager.instance.GetMyPlayerAI();
		if(ai._skillManager.UseHeal())
			slider_.sliderValue = 1.0f;
	}

    void Update() {
        if (slider_.sliderValue <= 0) {
            return;
        }

        // A full slider of 1.0 drains to 0 over 45 seconds of game time.
        slider_.sliderValue -= Time.deltaTime / 45.0f;
    }
}
