/*
 * Drives a level exit door. Awake finds the child collider, effect, animation and nav obstacle,
 * and disables the collider. OpenDoor broadcasts Enable to the children, such as LevelDoorTrigger,
 * plays the sound and open animation, removes the nav obstacle and starts the effect.
 * SetAsEntrance instead snaps the animations to their final frame.
 */
using UnityEngine;

public class LevelDoor : MonoBehaviour {
	private BoxCollider collider_ = null;
	private CustomEffectComponent effect_ = null;
	private Animation animation_ = null;
	private NavMeshObstacle obstacle_ = null;

	void Awake() {
		collider_ = GetComponentInChildren<BoxCollider>();
		// The collider stays off until OpenDoor runs, so the door cannot be used before then.
		collider_.enabled = false;

		effect_ = GetComponentInChildren<CustomEffectComponent>();
		Vector3 localPos = effect_.transform.localPosition;
		localPos.y = 0.2f;
		effect_.transform.localPosition = localPos;

		animation_ = GetComponentInChildren<Animation>();
		obstacle_ = GetComponentInChildren<NavMeshObstacle>();
	}

	void OpenDoor() {
		BroadcastMessage("Enable");

		AudioManager.PlaySFX("entrance", 0f);

		collider_.enabled = true;

		if (null != animation_) {
			if (null != animation_["open"]) {
				animation_.Play("open");
			}
		}
		// Deactivating the obstacle's object lets nav agents path through the doorway.
		obstacle_.gameObject.SetActive(false);
		effect_.Play();
	}

	/// <summary>
	/// Plays open and jumps it to its end, then sets the default clip to its end as well, so the
	/// door appears already open with no visible animation.
	/// </summary>
	void SetAsEntrance() {
		if (null != animation_) {
			AnimationState openState = animation_["open"];
			if (null != openState) {
				animation_.Play("open");
				openState.time = openState.length;
			}
			AnimationState idleState = animation_[animation_.clip.name];
			idleState.time = idleState.length;
		}
	}
}
