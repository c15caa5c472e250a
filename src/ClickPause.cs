/*
 * Pause button hidden during the tutorial; a click pauses unless a fade is running or time is
 * already stopped.
 */
using UnityEngine;

public class ClickPause : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(SharedData.IsTutorial())
			gameObject.SetActive(false);
	}
	
	void OnClick() {
		if(LevelUIManager.IsFading()) {
			return;
		}

        if (Time.timeScale <= 0) {
            return;
        }

        LevelUIManager.instance.PauseGame(true);
	}
}
