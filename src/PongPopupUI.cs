/*
 * Shows a prompt naming an accomplished mission taken from MissionManager; pressing launch hides
 * it and calls AndroidManager.LaunchPong. MaxLevelPopupUI calls Show at the end of its queue.
 * While visible, the popup disables collision on other UI cameras and restores it on Hide.
 */
using System.Collections.Generic;
using UnityEngine;

public class PongPopupUI : MonoBehaviour {
	private static PongPopupUI instance_ = null;
	
	public UICamera rootCamera;
	
	public UILabel descLabel;
	
	private List<UICamera> cameraList_ = new List<UICamera>();

	// Use this for initialization
	void Start () {
	}

	public void Show() {
		if (gameObject.activeSelf) return;
		
		string missionTitle = MissionManager.GetAccomplishedPongEventMission();
		// A null or empty title leaves the popup hidden and camera collision untouched, so callers
		// may call Show at any time and nothing happens when no mission applies.
		if (!string.IsNullOrEmpty(missionTitle)) {
			descLabel.text = string.Format(Localization.Localize("MISSION9"), missionTitle);
			
			EnableCollision(false);
			
			gameObject.SetActive(true);
		}
	}
	
	private void Hide() {
        if (!gameObject.activeSelf)
            return;
		
		EnableCollision(true);
		
		gameObject.SetActive(false);
	}
	
	private void ClickLaunch() {
		// Hiding first restores collision on the captured cameras before the launch call runs.
		Hide();
		
		AndroidManager.instance.LaunchPong();
	}
		
	private void EnableCollision(bool enable) {
		if (enable == false) {
			cameraList_.Clear();
			
			//활성화되어 있는 camera는 collision을 비활성화.
			UICamera[] cameras = GameObject.FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach (UICamera camera in cameras) {
				// Skipping the popup's own camera keeps it out of the captured set, so its buttons
				// stay clickable.
				if (camera == rootCamera) {
					continue;
				}
			
				if (camera.IsCollisionEnabled()) {
					camera.EnableCollision(false);
					cameraList_.Add(camera);
				}
			}
		} else {
			foreach (UICamera camera in cameraList_) {
				if (null != camera) {
					camera.EnableCollision(true);
				}
			}
		}
	}
	
	public static PongPopupUI instance {
		get {
			if (null == instance_) {
				instance_ = GameObject.FindObjectOfType(typeof(PongPopupUI)) as PongPopupUI;
				if (null == instance_) {
					GameObject prefab = AssetBundleLoader.Load("ui/PongPopupUI.prefab", typeof(GameObject)) as GameObject;
					GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = go.GetComponent<PongPopupUI>();
				}
				instance_.gameObject.SetActive(false);
			}
			return instance_;
		}
	}
}
