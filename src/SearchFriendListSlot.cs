/*
 * One row of a friend search result, showing the user's nick, with a shortened Kakao name for
 * Kakao friends, a character sprite, and an add button hidden for yourself and for users already
 * friends or requested. Visit opens that user's info scene. Add asks for confirmation, sends an
 * addfriend request and, on the reply, updates friend state, level and missions and stores the
 * user as a friend.
 */
using UnityEngine;
using LitJson;


public class SearchFriendListSlot : MonoBehaviour {
    public UISprite sprite;
    public UISysFontLabel nameLabel;
    public UIButton visitBtn;
    public UIButton addBtn;

    UserData userData_;
    /// <summary>
    /// SetData resets this so UpdateUI redraws once; SetUserData leaves it set, so the row keeps
    /// its old text until SetData runs.
    /// </summary>
    bool isInit_ = false;

	// Use this for initialization
	void Start () {
	
	}

    void SetUserData(UserData data) {
        userData_ = data;
    }

    void SetData(UserData data) {
        userData_ = data;
        isInit_ = false;
        UpdateUI();
    }

    void OnVisible(bool bVisible) {
        if(bVisible)
            UpdateUI();
    }

    void UpdateUI() {
        if(!isInit_) { 
            string nickText = userData_.nick;
            // For example, nick Bob with Kakao name Ann shows "Bob (Ann)" when Ann fits the limit
            // of 7 passed to CompactNickname.
            if (userData_.isKakaoFriend)
                nickText += " (" + CommonUtil.CompactNickname(userData_.kakaoUserData.name, 7) + ")";
            nameLabel.Text = nickText;
            sprite.spriteName = userData_.character.ToString();
            UpdateButtonState();
            isInit_ = true;
        }
    }

    void UpdateButtonState() {
        if(UserManager.instance.IsMyUsn(userData_.usn)) {
            addBtn.gameObject.SetActive(false);
        } else {
            // Shown only for users who are neither friends nor holding a pending request.
            addBtn.gameObject.SetActive(userData_.buddystate != FRIEND_STATE.ISFRIEND && userData_.buddystate != FRIEND_STATE.REQUEST);
        }
    }

    void ClickAdd() {
		// The confirmation popup is given this object and the method name SendAdd to call back.
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND1"), userData_.nick), gameObject, "SendAdd", string.Empty);
    }

    void ClickVisit() {
        UserInfoMain.instance.userData = userData_;
        LobbySceneBase.instance.SwitchScene(LobbyScene.UserInfo);
    }

	void SendAdd() {
		string url = "addfriend?sid=" + UserManager.instance.myUser.sid;
		// The nick is escaped because it goes into the query string to name the target user.
		url += "&nick=" + CommonUtil.EscapeUriString(userData_.nick);
		WWWUtil.instance.Get(url, gameObject, "onSuccessAdd", "onFailAdd");
	}

	void onSuccessAdd(string text) {
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			// ret 0 makes the user a friend at once, marked new; any other value leaves a pending
			// request.
			if (JsonUtil.IsPropertyName(reader, "ret"))
			{
				if (JsonUtil.GetValueInt(reader) == 0)
				{
					PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND9"), userData_.nick));
					userData_.buddystate = FRIEND_STATE.ISFRIEND;
					userData_.isNew = true;
				}
				else
				{
					PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND10"), userData_.nick));
					userData_.buddystate = FRIEND_STATE.REQUEST;
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "exp"))
			{
				userData_.level = A.CharacterTable.GetLevelFromExp(JsonUtil.GetValueInt(reader));
			}
			else if (JsonUtil.IsPropertyName(reader, "mission_list")) 
			{
				MissionManager.UpdateMissionList(reader, true, true);				
			}
		}

        // Refreshes only the add button; the name and sprite stay as drawn.
        UpdateButtonState();

        // Runs for either ret value, adding the user to the friend list if not already there.
        if (UserManager.instance.GetFriend(userData_.usn) == null) {
            UserManager.instance.AddFriend(userData_);
        }
	}

	void onFailAdd(string error) {
		// Known error codes map to popups; any other error shows nothing.
		if ("already-friend" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND2"), userData_.nick));
		}
		else if ("already-request" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND3"), userData_.nick));
		}
		else if ("max-request" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND4"));
		}
		else if ("max-friend" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND8"));
		}
		else if ("friend-cannot-recv" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND5"), userData_.nick));
		}
		else if ("cooltime" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND6"), userData_.nick));
		}
	}
}
