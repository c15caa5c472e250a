/*
 * Friend summon button, hidden in the tutorial and in Survivor and Boss modes; otherwise it starts
 * enabled only when friendUsn is not -1 and loads that friend's profile picture. A click summons
 * the party and plays a sound. SummonStart then switches to the disabled look and shows the timer
 * in the label, which Update counts down each frame until it reaches zero and then hides.
 */
using UnityEngine;

public class ClickSummon : MonoBehaviour {

	public GameObject enabledObject;
	public GameObject disabledObject;

    /// <summary>
    /// The timer lives in an A.SAEAStandardDataContainer and is read and written only through the
    /// property below.
    /// </summary>
    private A.SAEAStandardDataContainer<float> remainSummonTimer_ = new A.SAEAStandardDataContainer<float>(0f);

    private float remainSummonTimer { 
        get { 
            return remainSummonTimer_.GetValue(); 
        } 
        set { 
            remainSummonTimer_.SetValue(value); 
        } 
    }

	private UILabel label_;
	private UITexture texture_;
	private bool bUpdate_;

	// Use this for initialization
	void Awake() {
        if (SharedData.IsTutorial() || SharedData.GetGameMode() == GameMode.Survivor || SharedData.GetGameMode() == GameMode.Boss) {
            gameObject.SetActive(false);
        } else {
			label_ = GetComponentInChildren<UILabel>();
			texture_ = GetComponentInChildren<UITexture>();
			label_.gameObject.SetActive(false);
	        if (SharedData.friendUsn == -1) {
	            enabledObject.SetActive(false);
	            disabledObject.SetActive(true);
	        } else {
	            enabledObject.SetActive(true);
	            disabledObject.SetActive(false);
	        }
        }
		// The profile picture is loaded into the child texture only when the friend exists and the
		// URL is valid.
		UserData friend = UserManager.instance.GetFriend(SharedData.friendUsn);
		if (friend != null)
		{
			string url = friend.kakaoUserData.profile_image_url;
			if (ImageCacheLoader.IsValidURL(url))
				SingletonMono<ImageCacheLoader>.Instance.LoadImage(url, texture_, friend.kakaoUserData.userid);
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick() {
        if (!LevelManager.instance.isControlEnabled()) {
            return;
        }

        if (Time.timeScale <= 0) {
            return;
        }

        // While disabledObject is showing, as with no friend or after a summon starts, clicks do
        // nothing.
        if (disabledObject.activeSelf) {
			return;
		}

		LevelManager.instance.SummonParty();
		
		AudioManager.PlaySFX("summon_friend", 0);
	}

	void SummonStart(float timer) {
        remainSummonTimer = timer;
		label_.gameObject.SetActive(true);
		disabledObject.SetActive(true);
		enabledObject.SetActive(false);
		bUpdate_ = true;
	}

	void SummonEnd() {
		// Setting 0 makes the next Update hide the label and stop counting.
		remainSummonTimer = 0;
	}
	
	// Update is called once per frame
	void Update() {
		if (!bUpdate_) {
			return;
		}

        if (remainSummonTimer > 0)
		{
			remainSummonTimer -= Time.deltaTime;
            // Shown truncated to whole seconds, for example 4.7 remaining shows 4.
            label_.text = ((int)remainSummonTimer).ToString();
		}
		else
		{
			label_.gameObject.SetActive(false);
			bUpdate_ = false;
		}
	}

	public void Reset() {
		// Restarts counting; with the timer already at zero this only hides the label on the next
		// frame.
		bUpdate_ = true;
	}
}
