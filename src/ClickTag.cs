/*
 * Tag button for one party slot, showing that character's portrait, HP bar, cooldown mask and
 * warning marker. A click tags that character in unless control is off, time is stopped outside
 * the tag tutorial, the mask is still filled or the shared tag delay runs, and then sets that
 * delay to 0.2 seconds. StartCool begins a 30-second cooldown during which HealRoutine raises the
 * HP bar each second; a warning set during the cooldown is shown only when it ends.
 */
using UnityEngine;
using System.Collections;

public class ClickTag : MonoBehaviour {

	public UITexture btnTexture;
	public UISlider HPBar;
	public UISlider cooltimeMask;
	public GameObject warningObject;
	public UISprite healSprite;
	public int index;

	// 태그 쿨타임
    private A.SAEAStandardDataContainer<float> cooltime_ = new A.SAEAStandardDataContainer<float>(30.0f);
    private float cooltime{ 
        get { 
            return cooltime_.GetValue(); 
        }
        set { 
            cooltime_.SetValue(value); 
        } 
    }

    private A.SAEAStandardDataContainer<float> remainTime_ = new A.SAEAStandardDataContainer<float>(0.0f);
    private float remainTime { 
        get {
            return remainTime_.GetValue();
        } 
        set {
            remainTime_.SetValue(value);
        } 
    }
    private bool warning_;

	// Use this for initialization
	void Start() {
		cooltimeMask.sliderValue = 0;
		warningObject.SetActive(false);
		healSprite.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update() {
		// remainTime above 0 means cooling; the mask fill is remainTime over cooltime, for example
		// 15 of 30 gives 0.5.
		if (remainTime <= 0) {
            return;
        }

		remainTime -= Time.deltaTime;
		cooltimeMask.sliderValue = remainTime / cooltime;
		// When the cooldown runs out, the warning stored by ShowWarning is shown.
		if (remainTime <= 0) {
			warningObject.SetActive(warning_);
		}
	}

	void OnClick() {
		if(!LevelManager.instance.isControlEnabled()) {
			return;
		}

		if(Time.timeScale <= 0) {
			// With time stopped, tagging is allowed only while the tag tutorial is unfinished.
			if(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.TAG)) {		// 튜토리얼 상황에서는 잠시 멈췄을때 태그 가능
				return;
			}
		}

		// 쿨 타임 중
		if (cooltimeMask.sliderValue > 0) {
			return;
		}

        if (LevelUIManager.instance.tagDelay_ > 0.0f) {
            return;
        }

		LevelManager.instance.TagPlayer(index);

		AudioManager.PlaySFX("summon_friend", 0);

		// The first tag completes the tutorial step and restores normal time.
		if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.TAG)) {
			TutorialUI.Hide();
			UserManager.instance.SetTutorial(TUTORIAL_STEP.TAG, null, string.Empty);
			Time.timeScale = 1;
		}

        LevelUIManager.instance.tagDelay_ = 0.2f;
	}

	void ChangeTagButton(int characterId) {
        CommonUtil.SetCharacterTexture(btnTexture, characterId);
		ShowWarning(false);
		healSprite.gameObject.SetActive(false);
	}

	void StartCool(float hpRate) {
		// 쿨 타임 시작
		cooltimeMask.sliderValue = 1;
		remainTime = cooltime;

		// 체력 채우기
		HPBar.sliderValue = hpRate;

		// 체력 채우기
		StartCoroutine("HealRoutine");
	}

	/// <summary>
	/// SetTagCooltime brackets the whole heal. Each second until cooltime seconds pass, a bar below
	/// full gains healRate percent: base 1, plus 0.1 for HEAL_10 and 0.1 or 0.15 for random item 3
	/// or 103. For example, HEAL_10 with item 103 gives 1.25% per second, 37.5% over 30 seconds.
	/// </summary>
	IEnumerator HealRoutine() {
		// 체력 채우기 시작
		LevelManager.instance.SetTagCooltime(index, true);
		if (HPBar.sliderValue < 1.0f)
		{
			healSprite.gameObject.SetActive(true);
		}

		// Copied once, so the loop length is fixed when the routine starts.
		float coolTime = cooltime;
		float fillDelta = 1;
        float healRate = 1;
		if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.HEAL_10)) {
			healRate += 0.1f;
		}
		if (UserManager.instance.myUser.randomitemid == 3) {
			healRate += 0.1f;
		} else if (UserManager.instance.myUser.randomitemid == 103) {
			healRate += 0.15f;
		}
        float logicTime = 0;
		while (logicTime < coolTime) {

			yield return new WaitForSeconds(fillDelta);

            logicTime += fillDelta;

            if (HPBar.sliderValue >= 1.0f) {
				healSprite.gameObject.SetActive(false);
			} else {
                HPBar.sliderValue += healRate / 100.0f;
            }
		}
		healSprite.gameObject.SetActive(false);
		LevelManager.instance.SetTagCooltime(index, false);
	}

	void SetHPRate(float hprate) {
		HPBar.sliderValue = hprate;
	}

	void AddHPRate(float addrate) {
		HPBar.sliderValue += addrate;
	}
	void SetTagIndex(int tagIndex) {
		index = tagIndex;
	}

	void Enable(bool enable) {
		if (enable) {
			cooltimeMask.sliderValue = 0;
		} else {
			cooltimeMask.sliderValue = 1;
		}
		enabled = enable;
	}

    public bool IsEnabled() {
        // Ready when the cooldown mask is empty.
        return cooltimeMask.sliderValue <= 0;
    }

	void ShowWarning(bool show) {
		warning_ = show;
		// During a cooldown the flag is only stored; Update shows it when the cooldown ends.
		if(remainTime <= 0) {
			warningObject.SetActive(show);
		}
	}
}
