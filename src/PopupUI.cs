/*
 * A shared message popup with OK, an optional Cancel and one of several extra action buttons. A
 * press either runs a built-in action chosen by name or is forwarded by SendMessage to a receiver
 * the caller supplies. Every public Show variant goes through ShowPopup, which disables collision
 * on other UI cameras, places the OK button, hides all extra buttons and stores the receiver and
 * both method names. onPressOk and onPressCancel hide the popup and try ProcessMethod with the
 * stored name; they forward the name only when ProcessMethod returns false.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupUI : MonoBehaviour {
	private static PopupUI instance_ = null;
	public UICamera rootCamera;
	public GameObject okButton;
	public GameObject cancelButton;
	public GameObject characterButton;
	public GameObject messageButton;
	public GameObject survivorButton;
	public GameObject reviewButton;
    public GameObject pvpButton;
	public UISysFontLabel msgLabel;
	GameObject eventReceiver_;
	string okMethodName_;
	string cancelMethodName_;

	private List<UICamera> cameraList_ = new List<UICamera>();

	// Use this for initialization
	void Start () {
	}

	private void ShowPopup(string msg, float okXPos, bool showCancel, GameObject eventReceiver, string okMethodName, string cancelMethodName="") {
		// While visible, a new request is dropped, so the first message and callbacks stay in
		// place.
		if (rootCamera.gameObject.activeSelf) return;
		
		EnableCollision(false);
		
		rootCamera.gameObject.SetActive(true);
		
		{
			// Only x changes, so the OK button keeps its height and depth.
			Vector3 pos = okButton.transform.localPosition;
			pos.x = okXPos;
			okButton.transform.localPosition = pos;
		}
		
		// All extra buttons are turned off here so a previous variant's button does not linger;
		// each variant switches its own back on after this call.
		cancelButton.SetActive(showCancel);
		characterButton.SetActive(false);
		messageButton.SetActive(false);
		survivorButton.SetActive(false);
		reviewButton.SetActive(false);
        pvpButton.SetActive(false);

		eventReceiver_ = eventReceiver;
		okMethodName_ = okMethodName;
        cancelMethodName_ = cancelMethodName;
		
		SetLabel(msg);
	}

	public void ShowOk(string msg, GameObject eventReceiver=null, string okMethodName="") {
		ShowPopup(msg, 0f, false, eventReceiver, okMethodName);
	}
	
	public void ShowOkCancel(string msg, GameObject eventReceiver=null, string okMethodName="", string cancelMethodName="") {
		// OK is mirrored across the centre from Cancel: with Cancel at x = 120, OK lands at -120.
		ShowPopup(msg, -cancelButton.transform.localPosition.x, true, eventReceiver, okMethodName, cancelMethodName);
	}
	
	public void ShowCharacterError(GameObject eventReceiver=null, string okMethodName="MoveToManage") {
		// Cancel stays hidden and OK takes Cancel's position. The given method name is stored as
		// the cancel name, and the character button's handler runs the cancel path, so that button
		// triggers it while OK carries an empty name.
		ShowPopup(Localization.Localize("ERROR14"), cancelButton.transform.localPosition.x, false, eventReceiver, string.Empty, okMethodName);
		characterButton.SetActive(true);
	}
	
    public void ShowInventoryError(GameObject eventReceiver = null, string okMethodName = "MoveToManage") {
        ShowPopup(Localization.Localize("ERROR22"), cancelButton.transform.localPosition.x, false, eventReceiver, string.Empty, okMethodName);
        characterButton.SetActive(true);
    }
    
    public void ShowPvpError(GameObject eventReceiver = null, string okMethodName = "MoveToPvp") {
        ShowPopup(Localization.Localize("ERROR41"), cancelButton.transform.localPosition.x, false, eventReceiver, string.Empty, okMethodName);
        pvpButton.SetActive(true);
    }
    
	public void ShowMessageError() {
		ShowPopup(Localization.Localize("ERROR13"), cancelButton.transform.localPosition.x, false, null, string.Empty);
		messageButton.SetActive(true);
	}
	
    public void ShowSurvivorEvent(GameObject eventReceiver, string okMethodName, string cancelMethodName) {
        // The arguments are stored crosswise here: cancelMethodName becomes the OK name and
        // okMethodName becomes the cancel name.
        ShowPopup(Localization.Localize("LOBBY30"), cancelButton.transform.localPosition.x, false, eventReceiver, cancelMethodName, okMethodName);
        survivorButton.SetActive(true);
    }

    public void ShowReviewEvent(GameObject eventReceiver, string okMethodName, string cancelMethodName) {
        ShowPopup(Localization.Localize("LOBBY31"), cancelButton.transform.localPosition.x, false, eventReceiver, cancelMethodName, okMethodName);
        reviewButton.SetActive(true);
    }
    
	public void Hide() {
		if (rootCamera.gameObject.activeSelf == false) return;
		
		EnableCollision(true);
		
		rootCamera.gameObject.SetActive(false);
	}

	void SetLabel(string msg) {
		msgLabel.Text = msg;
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

	void onPressOk() {
		// Hiding comes first because ProcessMethod may itself call ShowOk, which ShowPopup would
		// drop while the popup is still visible.
		Hide();
		
		if (ProcessMethod(okMethodName_)) return;
		
		if (null != eventReceiver_) {
			eventReceiver_.SendMessage(okMethodName_, SendMessageOptions.DontRequireReceiver);
		}
	}

	void onPressCancel() {
		Hide();
		
		if (ProcessMethod(cancelMethodName_)) return;	
		
		if (null != eventReceiver_) {
			eventReceiver_.SendMessage(cancelMethodName_, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// The extra buttons all take the cancel path, which is where the error variants store their
	/// method name.
	/// </summary>
	void onPressCharacter() { onPressCancel(); }
	void onPressMessage() { onPressCancel(); }
	void onPressPvp() { onPressCancel(); }
	
	/// <summary>
	/// Returns true only for names handled fully here. MoveToManage, MoveToPvp, MoveToReview, Quit
	/// and OpenMarket run their action but return false, so the same name is still sent to the
	/// receiver afterwards. Unknown or empty names do nothing and return false.
	/// </summary>
	private bool ProcessMethod(string methodName) {
		if ("LoadTitle" == methodName) {
			LevelLoaderUtil.LoadTitleLevel();
			return true;
		} else if ("MoveToCoinShop" == methodName) {
			// Guests are shown the ERROR19 message instead of the shop; the name counts as handled
			// either way.
			if (UserManager.instance.myUser.isGuest) {
				instance.ShowOk(Localization.Localize("ERROR19"));
			} else {
				LobbySceneBase.instance.SwitchScene(LobbyScene.Shop, false);
				CustomEventObj ev = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
				ev.arguments.Add("param", SHOP_TAB.COIN);
                SingletonMono<EventManager>.Instance.dispatchEvent(ev);		
			}
			return true;
		} else if ("MoveToKeyShop" == methodName) {
			if (UserManager.instance.myUser.isGuest) {
				instance.ShowOk(Localization.Localize("ERROR19"));
			} else {
				LobbySceneBase.instance.SwitchScene(LobbyScene.Shop, false);
				CustomEventObj ev = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
				ev.arguments.Add("param", SHOP_TAB.KEY);
				SingletonMono<EventManager>.Instance.dispatchEvent(ev);		
			}
			return true;
		} else if ("MoveToCashShop" == methodName) {
			if (UserManager.instance.myUser.isGuest) {
				instance.ShowOk(Localization.Localize("ERROR19"));
			} else {
				LobbySceneBase.instance.SwitchScene(LobbyScene.Shop, false);
				CustomEventObj ev = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
				ev.arguments.Add("param", SHOP_TAB.CASH);
				SingletonMono<EventManager>.Instance.dispatchEvent(ev);		
			}
			return true;
		} else if ("MoveToManage" == methodName) {
			LobbySceneBase.instance.SwitchScene(LobbyScene.Manage, false);
		} else if ("MoveToPvp" == methodName) {
            // The scene switch is skipped when no lobby scene instance exists, but the PVP mode
            // event is still sent.
            if (null != LobbySceneBase.instance) {
                LobbySceneBase.instance.SwitchScene(LobbyScene.Games, false);
            }
			CustomEventObj ev = new CustomEventObj(CustomEventObj.UI_GAME_MODE);	
			UserManager.instance.isPVPNewbie = false;
			ev.arguments.Add("param", GAME_MODE.PVP);
            SingletonMono<EventManager>.Instance.dispatchEvent(ev);
		} else if ("MoveToReview" == methodName) {
			string url = "writereview?sid=" + UserManager.instance.myUser.sid;
        	// The server reply goes to onSuccessReview; the failure callback name passed is
        	// "LoadTitle".
        	WWWUtil.instance.Get(url, gameObject, "onSuccessReview", "LoadTitle");
		} else if ("Quit" == methodName) {
			AndroidManager.instance.Quit();
		} else if ("OpenMarket" == methodName) {
			AndroidManager.instance.OpenMarket();
			AndroidManager.instance.Quit();
		}
		
		return false;
	}

	/// <summary>
	/// Marks an unread message, records the review state with UserManager, opens the review page
	/// and confirms with the LOBBY34 message.
	/// </summary>
	private void onSuccessReview() {
		UserManager.instance.myUser.unread_msg = 1;
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MSG_NEW_UPDATE));
		
		UserManager.instance.SetAppReview(2);
		
		AndroidManager.instance.OpenWeb(ServerInfo.review_url);
		
		instance.ShowOk(Localization.Localize("LOBBY34"));
	}
	
	public static PopupUI instance {
		get {
			if (null == instance_) {
				instance_ = GameObject.FindObjectOfType(typeof(PopupUI)) as PopupUI;
				if (null == instance_) {
					GameObject prefab = AssetBundleLoader.Load("ui/PopupUI.prefab", typeof(GameObject)) as GameObject;
					GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = go.GetComponent<PopupUI>();
				}
				instance_.rootCamera.gameObject.SetActive(false);
			}
			return instance_;	
		}
	}
}
