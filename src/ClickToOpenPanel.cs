/*
 * Switches groups of objects: Run hides each closeObjectList entry and shows each openObjectList
 * entry, RunReverse does the opposite, and a click or an activation event calls Run.
 */
using UnityEngine;

public class ClickToOpenPanel : MonoBehaviour {
	public GameObject[] openObjectList;
	public GameObject[] closeObjectList;
	public bool lockOnGuestMode = false;

	void OnClick() {
		// On checkbox objects clicks are ignored, so only OnActivate(true) runs the switch.
		if (null != GetComponent<UICheckbox>()) return;
		if (null != GetComponent<UICustomCheckbox>()) return;
		Run();
	}

	void OnActivate(bool isActive) {
		if (false == isActive) return;
		Run();
	}

	public void Run(object param = null) {
		// Only Run checks guest mode; RunReverse does not.
		if (lockOnGuestMode && UserManager.instance.myUser.isGuest) {
			PopupUI.instance.ShowOk(Localization.Localize("ERROR19"));
			return;	// 게스트는 차단.
		}

		foreach (GameObject o in closeObjectList) {
			o.SetActive(false);
		}
		foreach (GameObject o in openObjectList) {
			o.SetActive(true);

			if (param != null && string.Empty != param.ToString()) o.SendMessage("OnVisible", param, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void RunReverse(object param = null) {
		foreach (GameObject o in openObjectList) {
			o.SetActive(false);
		}
		foreach (GameObject o in closeObjectList) {
			o.SetActive(true);
			if (param != null && string.Empty != param.ToString()) o.SendMessage("OnVisible", param, SendMessageOptions.DontRequireReceiver);
		}
	}
}
