/*
 * One row of a list of game users who can be added as friends. SetData uses the user's existing
 * friend-list record when there is one, else the given record. The add button shows only when the
 * user is neither a friend nor already requested. Adding asks for confirmation and then sends the
 * nick to the server. On success the record's state is updated from the reply, the record is added
 * to the friend list if absent, and the parent is asked to delete this row. Known server error
 * strings each show their own popup.
 */
using UnityEngine;
using LitJson;
/// <summary>
/// game friend invite list slot.
/// </summary>
public class GameFriendInviteListSlot : MonoBehaviour {
	
	// inspector member
	public UISprite iconSprite;
	public UISysFontLabel nameLabel;
	public UIButton visitBtn;
	public UIButton addBtn;
	
	// database
	private UserData data_;

	void Start () {

	}

	void SetData(UserData data)
	{
		// Using the stored friend record means the changes made on success apply to that same
		// record.
		data_ = UserManager.instance.GetFriend(data.usn);
		if(data_ == null) data_ = data;
		
		UpdateUI();
	}
	
	void UpdateUI()
	{
		nameLabel.Text = data_.nick;
		iconSprite.spriteName = data_.character.ToString();

		addBtn.gameObject.SetActive(false == (data_.buddystate == FRIEND_STATE.ISFRIEND) && false == UserManager.instance.IsRequestedUser(data_.usn));
	}

	void ClickAdd()
	{
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND1"), data_.nick), gameObject, "SendAdd");
	}

	void ClickVisit()
	{
		UserInfoMain.instance.userData = data_;
		LobbySceneBase.instance.SwitchScene(LobbyScene.UserInfo);
	}

	void SendAdd()
	{
		string reqString = "addfriend?sid=" + UserManager.instance.myUser.sid;
		// The nick is escaped because it is sent as a query value.
		reqString += "&nick=" + CommonUtil.EscapeUriString(data_.nick);
		WWWUtil.instance.Get(reqString, gameObject, "onSuccessAdd", "onFailAdd");
	}

	void onSuccessAdd(string text)
	{
		JsonReader reader = new JsonReader(text);
		while(reader.Read())
		{
			if(JsonUtil.IsPropertyName(reader, "ret"))
			{
				// A ret of 0 marks the user as a friend. Any other value leaves a pending request.
				if(JsonUtil.GetValueInt(reader) == 0)
				{
					PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND9"), data_.nick));
					data_.buddystate = FRIEND_STATE.ISFRIEND;
					data_.isNew = true;
				}
				else
				{
					PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND10"), data_.nick));
					data_.buddystate = FRIEND_STATE.REQUEST;
				}
			}
			else if(JsonUtil.IsPropertyName(reader, "exp"))
			{
				data_.level = A.CharacterTable.GetLevelFromExp(JsonUtil.GetValueInt(reader));
			}
			else if(JsonUtil.IsPropertyName(reader, "mission_list"))
			{
				MissionManager.UpdateMissionList(reader, true);
			}
		}
		
		// Adds the record only if it is not already in the friend list, which avoids duplicates.
		if(UserManager.instance.GetFriend(data_.usn) == null)
		{
			UserManager.instance.AddFriend(data_);
		}

		// Passes the record so the parent can drop this row.
		transform.parent.SendMessage("DeleteObject", data_, SendMessageOptions.DontRequireReceiver);
	}

	void onFailAdd(string error)
	{
		// Error strings not listed here show no popup.
		if("already-friend" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND2"), data_.nick));
		}
		else if("already-request" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND3"), data_.nick));
		}
		else if("max-request" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND4"));
		}
		else if("max-friend" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND8"));
		}
		else if("friend-cannot-recv" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND5"), data_.nick));
		}
		else if("cooltime" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND6"), data_.nick));
		}
	}
}
