/*
 * Once enabled, advances to the next level the first time the local player is in the trigger, then
 * disables itself.
 */
using UnityEngine;

public class LevelDoorTrigger : MonoBehaviour {
	bool isEnabled_ = false;

	void OnTriggerEnter(Collider other) {
		if (isEnabled_) {
			if (other.gameObject == LevelManager.instance.GetMyPlayer()) {
				isEnabled_ = false;
				LevelManager.instance.NextLevel();
			}
		}
	}

	/// <summary>
	/// Stay forwards to Enter, so a player already standing inside when Enable arrives still
	/// triggers the transition.
	/// </summary>
	void OnTriggerStay(Collider other) {
		OnTriggerEnter(other);
	}

	void Enable() {
		isEnabled_ = true;
	}
}
