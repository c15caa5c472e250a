/*
 * One row of a messenger contact list used for invitations. SetData stores the contact, shows only
 * the invite button, sets a placeholder icon and starts a cached profile image load. Invite sends
 * a message through the native bridge, whose callback reports a status. Status 0, or an empty
 * result, leads to a server request that records the invite. The reply updates missions and the
 * invite count, tells the parent to refresh its count, shows a reward popup and disables the
 * button. A failed request disables the button too.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// kakao friend list slot.
/// </summary>
public class KakaoFriendListSlot : MonoBehaviour {

	// inspectr member
	public UITexture texture;
	public UISysFontLabel nameLabel;
	public UIButton inviteBtn;
	public UIButton visitBtn;
	public UIButton addBtn;

	// kakao data
	private KakaoUserData kakaoUserdata_;

	void Start () {
	}

	// getter
	private KakaoUserData data
	{
		get { return kakaoUserdata_; }
	}

	// replace to Start on callback
	private void SetKakaoUserData(KakaoUserData data)
	{
		kakaoUserdata_ = data;
		
		// Visit and add stay hidden for these rows.
		inviteBtn.gameObject.SetActive(true);
		visitBtn.gameObject.SetActive(false);
		addBtn.gameObject.SetActive(false);
	}
	
	// replace to Start on callback
	private void SetData(KakaoUserData data)
	{
		SetKakaoUserData(data);
		
		// set texture downloaded callback.
		texture.mainTexture = AssetBundleLoader.instance.iconNoneTexture;
		UpdateUI();
	}

	void UpdateUI()
	{
		nameLabel.Text = CommonUtil.CompactNickname(data.name);
		// Enabled only for contacts who are not yet invited and not blocking messages.
		inviteBtn.isEnabled = false == data.invited && false == data.message_blocked;
		
		// download friend image.
		SingletonMono<ImageCacheLoader>.Instance.LoadImage(data.profile_image_url, texture, data.userid);
	}

	void ClickInvite()
	{
		SendInvite();
	}
	
	void SendInvite()
	{
		AndroidManager.instance.KakaoSendMessage(data.channelkey,
		                                         string.Format(Localization.Localize("FRIEND22"), UserManager.instance.myUser.kakaoUserData.name),
		                                         gameObject);
	}

	// on finish sending kakao message.
	void onSendKakaoMessage(string result)
	{
		int status = 0;
		// A null or empty result leaves status at 0, so it counts as sent.
		if(!string.IsNullOrEmpty(result))
		{
			JsonReader reader = new JsonReader(result);
			while(reader.Read())
			{
				if(JsonUtil.IsPropertyName(reader, "status"))
				{
					status = JsonUtil.GetValueInt(reader);
				}
			}
		}
		
		// success send message
		if(status == 0)
		{
			string reqString = "invitekakao?sid=" + UserManager.instance.myUser.sid;
			reqString += "&fid=" + data.userid;
			WWWUtil.instance.Get(reqString, gameObject, "onSuccessInvite", "onFailInvite");
		}
	}

	// invite success
	void onSuccessInvite(string text)
	{
		JsonReader reader = new JsonReader(text);
		while(reader.Read())
		{
			// Names are compared only on property tokens, so string values with the same text are
			// not matched.
			if(JsonUtil.IsPropertyToken(reader))
			{
				if(JsonUtil.IsPropertyName(reader, "mission_list"))
				{
					MissionManager.UpdateMissionList(reader, true);
				}
				else if(JsonUtil.IsPropertyName(reader, "invite_cnt"))
				{
					UserManager.instance.myUser.invite_cnt = JsonUtil.GetValueInt(reader);
				}
			}

		}
		
		NMLog.InviteFriend(data.userid);
		// Parents that implement UpdateInviteCountUI redraw the count, and the message is ignored
		// otherwise.
		transform.parent.SendMessage("UpdateInviteCountUI", SendMessageOptions.DontRequireReceiver);
		ShowReward();
		kakaoUserdata_.invited = true;
		inviteBtn.isEnabled = false;
	}

	// invite fail
	void onFailInvite(string error)
	{
		if("daily-limit" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND40"));
		}
		else if ("monthly-limit-same-user" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND21"));
		}

		// 초대 성공시와 실패시, 초대버튼은 비활성화.
		kakaoUserdata_.invited = true;
		inviteBtn.isEnabled = false;
	}

	void ShowReward()
	{
		string txt = null;

		int cnt = UserManager.instance.myUser.invite_cnt;
		// Counts of 10, 20, 30 and 40 pick their own reward text, and any other count uses
		// FRIEND34. For example, 20 picks FRIEND37.
		switch(cnt)
		{
		case 10:
			txt = "FRIEND36";
			break;
		case 20:
			txt = "FRIEND37";
			break;
		case 30:
			txt = "FRIEND38";
			break;
		case 40:
			txt = "FRIEND39";
			break;
		default:
			txt = "FRIEND34";
			break;
		}
		
		if(txt != null)
		{
			// Marks an unread message and broadcasts UI_MSG_NEW_UPDATE so the new-message
			// indicator refreshes.
			UserManager.instance.myUser.unread_msg = 1;
			
			//new message ui
			SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MSG_NEW_UPDATE));
			
			// パトンを表示
			PopupUI.instance.ShowOk(Localization.Localize(txt));
		}
	}
}
