/*
 * Queues character ids and shows their names one at a time in a popup, then hands off to
 * PongPopupUI once the queue is empty. AddCharacter fills the queue, Show takes the first id and
 * ClickClose takes each next one. Hide restores collision on the cameras that Show disabled, then
 * calls PongPopupUI.Show.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaxLevelPopupUI : MonoBehaviour {
	private static MaxLevelPopupUI instance_ = null;
	public UICamera rootCamera;
	
	public UILabel nameLabel;
	
	List<int> characterList_ = new List<int>();
	private List<UICamera> cameraList_ = new List<UICamera>();
	
	// Use this for initialization
	void Start () {
	}
	
	void ClickClose() {
		// Example: after AddCharacter(5) and AddCharacter(7), Show displays 5 and leaves [7]. The
		// first ClickClose displays 7, and the second finds the queue empty and hides.
		if (characterList_.Count == 0) {
			Hide();
		} else {
			nameLabel.text = A.CharacterTable.GetName(characterList_[0]);
			characterList_.RemoveAt(0);
		}
	}
	
	public void AddCharacter(int character) {
		characterList_.Add(character);
	}
	
	public void Show() {
		// When nothing is queued or the popup is already open, control passes straight to
		// PongPopupUI.
		if (gameObject.activeSelf || characterList_.Count == 0) {
			PongPopupUI.instance.Show();
			return;
		}

		EnableCollision(false);
		
		nameLabel.text = A.CharacterTable.GetName(characterList_[0]);
		gameObject.SetActive(true);
		characterList_.RemoveAt(0);
		
		// Also raises the unread message flag and broadcasts the update event so listeners can
		// refresh.
		UserManager.instance.myUser.unread_msg = 1;
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MSG_NEW_UPDATE));
	}
	
	public void Hide() {
		if (gameObject.activeSelf == false) return;
		
		EnableCollision(true);
		
		gameObject.SetActive(false);
		
		PongPopupUI.instance.Show();
	}
	
	private void EnableCollision(bool enable) {
		if (enable == false) {
			cameraList_.Clear();
			
			//활성화되어 있는 camera는 collision을 비활성화.
			UICamera[] cameras = GameObject.FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach (UICamera camera in cameras) {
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
				// Cameras recorded at Show may have been destroyed by now; Unity's null comparison
				// skips them.
				if (null != camera) {
					camera.EnableCollision(true);
				}
			}
		}
	}
	
	public static MaxLevelPopupUI instance {
		get {
			if (null == instance_) {
				instance_ = GameObject.FindObjectOfType(typeof(MaxLevelPopupUI)) as MaxLevelPopupUI;
				if (null == instance_) {
					GameObject prefab = AssetBundleLoader.Load("ui/MaxLevelPopupUI.prefab", typeof(GameObject)) as GameObject;
					GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = go.GetComponent<MaxLevelPopupUI>();
				}
				instance_.gameObject.SetActive(false);
			}
			return instance_;
		}
	}
}
