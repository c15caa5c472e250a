/*
 * Shows a linked AI's hp as "hp/maxhp" text and a slider fill, starting hidden. Link sets both at
 * once, Update redraws only when hp changes, and once the AI is dead or unlinked the bar
 * deactivates two seconds later.
 */
using UnityEngine;
using System.Collections;

public class BossHPBar : MonoBehaviour {

	public UILabel _label;
    public UISlider _slider;

	private AI linkedAI_;
	private int prevHP_;
    private bool hide_;

	void Awake() {
		NGUITools.SetActive(gameObject, false);
	}

	void Update() {
		if (null == linkedAI_) {
			Hide();
			return;
		}

		if (prevHP_ != linkedAI_.status.hp) {
			// For example, hp 250 of maxhp 1000 gives a fill of 0.25.
			float rate = (float)linkedAI_.status.hp / (float)linkedAI_.status.maxhp;
			_label.text = linkedAI_.status.hp + "/" + linkedAI_.status.maxhp;
            _slider.sliderValue = rate;
			prevHP_ = linkedAI_.status.hp;
		}

		if (linkedAI_.IsDead()) {
			Hide();
		}
	}

	public void Link(AI ai) {
        hide_ = false;
		linkedAI_ = ai;
		prevHP_ = ai.status.hp;
		_label.text = linkedAI_.status.hp + "/" + linkedAI_.status.maxhp;
		_slider.sliderValue = (float)linkedAI_.status.hp / (float)linkedAI_.status.maxhp;
	}

	private void Hide() {
		if (!gameObject.activeSelf)
			return;

        // Stops a second hide coroutine starting while one is pending; Link clears the flag.
        if (hide_)
            return;

        hide_ = true;

		// 보스가 죽고 나서 2초 후에 사라진다
		StartCoroutine("HideRoutine");
	}

	IEnumerator HideRoutine() {
		yield return new WaitForSeconds(2);

		NGUITools.SetActive(gameObject, false);
	}
}
