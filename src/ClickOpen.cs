using UnityEngine;

public class ClickOpen : MonoBehaviour {

	// 열 대상 카메라
    public Camera targetCamera;

	// Use this for initialization
	void Awake() {
	}

	void OnClick() {
		// targetCamera must be assigned in the inspector.
		NGUITools.SetActive(targetCamera.gameObject, true);
	}
}
