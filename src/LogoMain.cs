/*
 * Plays the startup logo. Awake sets 60 fps and makes two start calls with different keys. Start
 * resets options, keeps the screen on and plays the sound. Update steps through frame sprites on a
 * timeline, then shows the final logo and loads the title scene.
 */
using UnityEngine;

public class LogoMain : MonoBehaviour {
    public UISprite sprite;
	public AudioClip audioClip;

    float[] timeTable_ = new float[] { 0.1f, 0.3f, 0.5f, 0.7f, 0.9f, 1.1f, 1.3f, 0.1f, 0.3f, 0.5f, 0.7f, 0.9f };
    float elapsedTime_ = 0f;

    int prevSprite_ = 0;

    void Awake() {
        Application.targetFrameRate = 60;
		Partytrack.start(0, "PARTYTRACK_APP_KEY_1");
		Partytrack.start(0, "PARTYTRACK_APP_KEY_2");
    }

    void Start() {
        ConfigUI.instance.ResetOptions();
        AndroidManager.instance.KeepScreenOn(true);
		AudioManager.PlaySFX(audioClip);
    }

	// Update is called once per frame
	void Update () {
        // Elapsed time is kept in milliseconds.
        elapsedTime_ += Time.deltaTime * 1000f;

        const float SEPARATE_SEC = 2350;
        if (elapsedTime_ < SEPARATE_SEC) {
            float currentTime = 0f;
            // Entries are frame durations in seconds, summed until the sum passes the elapsed
            // time. At 450 ms the sums run 100, 400, 900, so entry 2 shows "CI_4". Past 2350 ms
            // this loop stops, so only CI_2 to CI_6 appear.
            for (int i = 0; i < timeTable_.Length; ++i) {
                currentTime += timeTable_[i] * 1000f;
                if (elapsedTime_ < currentTime) {
                    if (prevSprite_ != i + 2) {
                        sprite.spriteName = "CI_" + (i + 2);
                        prevSprite_ = i + 2;
                    }
                    break;
                }
            }
        }
        else {
            // A positive prevSprite_ means a frame is showing, so the final logo is set only once.
            // The title scene loads 2000 ms later.
            if (prevSprite_ > 0) {
                CommonUtil.SetSprite(sprite, "Logo_MelmeLin_s", 1f);
                prevSprite_ = 0;
            }

            if (elapsedTime_ >= SEPARATE_SEC + 2000) {
                Application.LoadLevel("title");
            }
        }
	}
}
