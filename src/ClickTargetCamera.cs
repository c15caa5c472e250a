using UnityEngine;

public class ClickTargetCamera : MonoBehaviour {

	public int index;

	void OnClick() {
		// Dead PvP characters cannot be watched, so the camera stays on its current target.
		AI ai = LevelManager.instance.GetPvPAI(index);
		if(ai.IsDead())
			return;

		LevelManager.instance.SetCameraAI(ai);
	}
}
