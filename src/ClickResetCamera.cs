/*
 * On click, returns the camera to the default target AI.
 */
using UnityEngine;

public class ClickResetCamera : MonoBehaviour {

	void OnClick() {
		LevelManager.instance.SetCameraAI(CameraTarget.defaultAI);
	}
}
