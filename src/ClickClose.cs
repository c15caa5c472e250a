/*
 * On click, deactivates the camera that renders this object's layer.
 */
using UnityEngine;

public class ClickClose : MonoBehaviour {

	void OnClick() {
		Camera camera = NGUITools.FindCameraForLayer(gameObject.layer);
		if(null != camera)
			NGUITools.SetActive(camera.gameObject, false);
	}
}
