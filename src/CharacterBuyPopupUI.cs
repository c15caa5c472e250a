/*
 * Shows a modal card for one character id with its texture, name, attack type, grade and skills
 * plus a caller message, and reports confirmation by message name. Show turns off input on every
 * other UI camera that has collision on and records them; Hide turns that same set back on.
 * onPressOk hides the popup before forwarding to the stored receiver. The instance property finds
 * or builds the popup lazily and starts it hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterBuyPopupUI : MonoBehaviour {
	private static CharacterBuyPopupUI instance_ = null;
	public UICamera rootCamera;
	public UITexture texture;
	public UILabel nameLabel;
	public UILabel atkTypeLabel;
	public UILabel msgLabel;
	public UIImageGauge gradeGauge;
	public MyCharacterSkillIcons skillIcons;
	private List<UICamera> cameraList_ = new List<UICamera>();
	GameObject eventReceiver_;
	string okMethodName_;
	
	public void Show(int id, string msg, GameObject eventReceiver, string okMethodName) {
		// Returning while visible keeps the first receiver. It also prevents a second capture,
		// which would record none of the cameras already disabled and leave Hide unable to restore
		// them.
		if (rootCamera.gameObject.activeSelf) return;
		
		EnableCollision(false);
		
		rootCamera.gameObject.SetActive(true);
		
		CommonUtil.SetCharacterTexture(texture, id);
		nameLabel.text = "LV1[FFFFFF] " +  A.CharacterTable.GetName(id);
		
		// The localization key is built from the attack type's integer value, so a type cast to 2
		// looks up "ATKTYPE2".
		atkTypeLabel.text = Localization.Localize("ATKTYPE" + (int)A.CharacterTable.GetAttackType(id));
		
		gradeGauge.SetCount(A.CharacterTable.GetGrade(id));
		
		skillIcons.UpdateUI(id);

		msgLabel.text = msg;
		
		eventReceiver_ = eventReceiver;
		okMethodName_ = okMethodName;
	}
	
	void onPressOk() {
		Hide();
		
		if (null != eventReceiver_) {
			// DontRequireReceiver lets a receiver without that method ignore the press without
			// raising an error.
			eventReceiver_.SendMessage(okMethodName_, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Hide() {
		if (rootCamera.gameObject.activeSelf == false) return;
		
		EnableCollision(true);
		
		rootCamera.gameObject.SetActive(false);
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
				camera.EnableCollision(true);
			}
		}
	}

	public static CharacterBuyPopupUI instance {
		get {
			if (null == instance_) {
				instance_ = GameObject.FindObjectOfType(typeof(CharacterBuyPopupUI)) as CharacterBuyPopupUI;
				if (null == instance_) {
					GameObject prefab = AssetBundleLoader.Load("ui/CharacterBuyPopupUI.prefab", typeof(GameObject)) as GameObject;
					GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = go.GetComponent<CharacterBuyPopupUI>();
				}
				instance_.rootCamera.gameObject.SetActive(false);
			}
			return instance_;
		}
	}
}
