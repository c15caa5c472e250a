/*
 * Looks up a user by nickname on the server, shows their character and a message, and lets the
 * player open their user info screen or send a friend request. SearchUser sends the request, and
 * onSuccess builds or reuses a UserData and then shows the popup. The add flow runs AddFriend,
 * then a PopupUI confirmation that calls back SendAdd, then onSuccessAdd or onFailAdd. data_ is
 * the user that all later steps act on, and it is also handed to UserInfoMain so the user info
 * screen shows the same user.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendInfoPopup : MonoBehaviour {
	private static FriendInfoPopup instance_ = null;
	public UICamera rootCamera;
    public UISysFontLabel msgLabel;
	string id_;
	UserData data_;
	private List<UICamera> cameraList_ = new List<UICamera>();

	public void SearchUser(string id) {
		// The raw search text is kept for the popup message, so the message shows what the player
		// typed rather than the nick the server returns.
		id_ = id;
		
    	string url = "searchuser?sid=" + UserManager.instance.myUser.sid;
        url += "&nick=" + CommonUtil.EscapeUriString(id);
        WWWUtil.instance.Get(url, gameObject, "onSuccess", string.Empty);
	}
    private void onSuccess(string text) {
        string userId = string.Empty;
        string name = string.Empty;
        int character = 0;
        long usn = 0;
        LitJson.JsonReader reader = new LitJson.JsonReader(text);
        // The reader walks every token, so each matching property overwrites its local default;
        // fields missing from the reply stay empty or zero.
        while (reader.Read()) {
            if (JsonUtil.IsPropertyName(reader, "kk_id")) {
				userId = JsonUtil.GetValue(reader);
            }
            if (JsonUtil.IsPropertyName(reader, "usn")) {
				usn = JsonUtil.GetValueLong(reader);
            } else if (JsonUtil.IsPropertyName(reader, "nick")) {
				name = JsonUtil.GetValue(reader);
            } else if (JsonUtil.IsPropertyName(reader, "ctype")) {
				character = JsonUtil.GetValueInt(reader);
            }
        }
		
		UserData userData = UserManager.instance.GetFriend(usn);
		// An existing friend record with the same usn is reused, so its friend state and level
		// carry over; otherwise a fresh record holds only the four parsed values.
		if (userData == null) {
			userData = new UserData();
			userData.kakaoUserData = new KakaoUserData();
			userData.kakaoUserData.userid = userId;
			userData.nick = name;
			userData.usn = usn;
			userData.character = character;
		}
		// This assignment has to happen before Show, which reads the character from UserInfoMain
		// rather than from data_.
		data_ = UserInfoMain.instance.userData = userData;
		
		Show();
    }
	
	private void Show() {
		if (rootCamera.gameObject.activeSelf) return;
		
		EnableCollision(false);
		
		rootCamera.gameObject.SetActive(true);
		
		CharacterSlotBase slot = gameObject.GetComponentInChildren<CharacterSlotBase>();
		CharacterData myCharacter = new CharacterData();
		myCharacter.character = UserInfoMain.instance.userData.character;
		slot.SetData(myCharacter);
		
		msgLabel.Text = string.Format(Localization.Localize("CHAT10"), id_);
	}
	
	private void Hide() {
		if (rootCamera.gameObject.activeSelf == false) return;
		
		EnableCollision(true);
		
		rootCamera.gameObject.SetActive(false);
	}
	
	private void SwitchScene() {
		ChatUI.ShowList(false);
		
		// If the user info scene is already current, a refresh replaces the switch so the screen
		// picks up the newly assigned user.
		if (!LobbySceneBase.IsCurrentScene(LobbyScene.UserInfo)) {
			LobbySceneBase.instance.SwitchScene(LobbyScene.UserInfo, false);
		} else {
			UserInfoMain.instance.Refresh();
		}
		
		Hide();		
	}
	
	private void AddFriend() {
		// Guests get an error and this popup stays open, because the return skips Hide.
		if (UserManager.instance.myUser.isGuest) {
			PopupUI.instance.ShowOk(Localization.Localize("ERROR19"));
			return;
		}
			
        PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND1"), data_.nick), gameObject, "SendAdd", string.Empty);
		
        Hide();		
	}
	
    private void SendAdd() {
    	string url = "addfriend?sid=" + UserManager.instance.myUser.sid;
		url += "&nick=" + CommonUtil.EscapeUriString(data_.nick);
        WWWUtil.instance.Get(url, gameObject, "onSuccessAdd", "onFailAdd");
    }

    private void onSuccessAdd(string text) {
        LitJson.JsonReader reader = new LitJson.JsonReader(text);
        while (reader.Read()) {
            if (JsonUtil.IsPropertyName(reader, "ret")) {
                // A ret of 0 marks the user as a friend at once; any other value is recorded as a
                // pending request.
                if (JsonUtil.GetValueInt(reader) == 0) {
                    PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND9"), data_.nick));
					data_.buddystate = FRIEND_STATE.ISFRIEND;
					data_.isNew = true;
                }
                else {
                    PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND10"), data_.nick));
                    data_.buddystate = FRIEND_STATE.REQUEST;
                }
            }
            else if (JsonUtil.IsPropertyName(reader, "exp")) {
                data_.level = A.CharacterTable.GetLevelFromExp(JsonUtil.GetValueInt(reader));
            }
            else if (JsonUtil.IsPropertyName(reader, "mission_list")) {
                MissionManager.UpdateMissionList(reader, true, true);
            }
        }
		
		// Adding only when no friend with this usn exists avoids a duplicate entry; a record
		// reused in onSuccess is already in the list.
		if (UserManager.instance.GetFriend(data_.usn) == null) {
			UserManager.instance.AddFriend(data_);
		}
    }
	
	private void onFailAdd(string error) {
		// Each known error code picks its own message; any other code shows nothing.
		if ("already-friend" == error) {
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND2"), data_.nick));
		}
		else if ("already-request" == error) {
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND3"), data_.nick));
		}
		else if ("max-request" == error) {
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND4"));
		}
		else if ("max-friend" == error) {
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND8"));
		}
		else if ("friend-cannot-recv" == error) {
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND5"), data_.nick));
		}
        else if ("cooltime" == error) {
            PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND6"), data_.nick));
        }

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
	
	public static FriendInfoPopup instance {
		get {
			if (null == instance_) {
				instance_ = GameObject.FindObjectOfType(typeof(FriendInfoPopup)) as FriendInfoPopup;
				if (null == instance_) {
					GameObject prefab = AssetBundleLoader.Load("ui/FriendInfoPopup.prefab", typeof(GameObject)) as GameObject;
					GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = go.GetComponent<FriendInfoPopup>();
				}
				instance_.rootCamera.gameObject.SetActive(false);
			}
			return instance_;
		}
	}
}
