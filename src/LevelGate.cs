/*
 * Opens a gate by playing its open animation when one exists, and deactivates its nav obstacle so
 * agents can path through.
 */
using UnityEngine;

public class LevelGate : MonoBehaviour {
	private Animation animation_ = null;
	private NavMeshObstacle obstacle_ = null;

	void Awake() {
		animation_ = GetComponentInChildren<Animation>();
		obstacle_ = GetComponentInChildren<NavMeshObstacle>();
	}

	void OpenGate() {
		if (null != animation_) {
			if (null != animation_["open"]) {
				animation_.Play("open");
			}
		}
		obstacle_.gameObject.SetActive(false);
	}
}
