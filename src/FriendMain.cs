/*
 * Controls the friend screen. It keeps the friendship label current on enable and on UI_UPDATE,
 * and drives the friend tutorial while that tutorial is incomplete. Tutorial steps arrive through
 * OnStepStart and OnStepEnd as numbers cast to STEP. The start step adds a local placeholder
 * friend whose nick is the localized FRIEND41 text. Later steps find that friend's slot by that
 * label to message it, or switch tabs by checkbox name. The last step records completion with the
 * server, messages the slot and removes the placeholder.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 친구창
/// </summary>
public class FriendMain : MonoBehaviour {

	public UILabel friendPointLabel;
	public MyFriendList friendList;

	/// <summary>
	/// These values must match the step numbers the tutorial data sends, and unlisted steps are
	/// ignored.
	/// </summary>
	private enum STEP
	{
		OPEN = 2000,
		TAB_INVITE = 2005,
		GM_INVITE = 2009,
		TAB_FRIEND = 2010,
		SEND_HEART = 2013,
		TAB_TALK = 2015,
		SUCCESS = 2016,
	};

	void Awake()
	{
		if(null != LobbySceneBase.instance)
			LobbySceneBase.instance.friendMain = gameObject;
	}

	// Use this for initialization
	void Start () {
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");

		if(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.FRIEND) == false)
		{
			// 시작
			TutorialUI.Show(2000, gameObject);
		}
	}
	
	void OnEnable()
	{
		UpdateUI();
	}

	void OnBack()
	{
		friendList.SendMessage("OnBack", SendMessageOptions.DontRequireReceiver);
	}
	
	void UpdateUI()
	{
		UserData data = UserManager.instance.myUser;
		// Shown as the current friendship over a fixed 1000.
		friendPointLabel.text = data.friendship + "/1000";
	}


	void OnStepStart(TutorialData data)
	{
		switch ((FriendMain.STEP)data.step) {
		case STEP.OPEN:
			// GM계정 임의 셋팅
			TuTorialSetGMData();
			break;
		}		
	}
	
	void OnStepEnd(TutorialData data)
	{
		switch ((FriendMain.STEP)data.step) {
		case STEP.SUCCESS:
				UserManager.instance.SetTutorial(TUTORIAL_STEP.FRIEND, gameObject, "onSuccessTutorial");
				TutorialMsg("onSuccessDelete");
				TuTorialRemoveFriend();
			break;
		case STEP.TAB_INVITE: // 초대 온
			TutorialOponTab(4); // 초대 체크 박스 온
			break;
		case STEP.GM_INVITE: // gm 요청 온.. 애니메이션 있음.
			TutorialMsg("onSuccessAccept");
			break;
		case STEP.TAB_FRIEND: // 친구탭 온, gm 친구 수락
			TutorialOponTab(3);
			break;
		case STEP.SEND_HEART:
			// GM 계정에 하트 보냄 애니메이션 
			TutorialMsg("onTutorialSend");
			break;
		case STEP.TAB_TALK: 
			TutorialOponTab(2); // 채팅 온.
			break;
		}		                 
	}

	void TutorialOponTab(int id)
	{
		// Checks the first child checkbox named "Checkbox" plus the id, so 4 gives "Checkbox4". If
		// nothing matches, no tab changes.
		UICustomCheckbox[] arrChk = gameObject.GetComponentsInChildren<UICustomCheckbox>();
		foreach(UICustomCheckbox chk in arrChk)
		{
			if(chk.name == "Checkbox"+id)
			{
				chk.isChecked = true;
				break;
			}
		}
	}

	void TutorialMsg(string method)
	{
		MyFriendListSlot[] arrObj = gameObject.GetComponentsInChildren<MyFriendListSlot>();
		for(int i= 0 ; i<arrObj.Length; i++)
		{
			// Matched by displayed name against FRIEND41, and only the first matching slot
			// receives the message.
			if(arrObj[i].nameLabel.Text == Localization.Localize("FRIEND41"))
			{
				arrObj[i].gameObject.BroadcastMessage(method);
				break;
			}
		}
	}

	// GM 계정 정보 셋팅(요청대기 상태) 
	void TuTorialSetGMData()
	{
		// The placeholder is built locally and never sent to the server. It is removed again at
		// the SUCCESS step by the same nick.
		UserData addUser = new UserData();
		addUser.character = 1015;
		addUser.login_timer.remainTime = 60f;
		addUser.buddystate = FRIEND_STATE.REQUESTED;
		addUser.isKakaoFriend = false;
		addUser.nick = Localization.Localize("FRIEND41");
		addUser.isNew = true;
		
		UserManager.instance.AddFriend(addUser);		
	}

	void onSuccessTutorial(string text)
	{
		JsonReader reader = new JsonReader(text);
		while(reader.Read())
		{
			if(JsonUtil.IsPropertyName(reader, "coin"))
			{
				// The reward popup is shown before the new coin value is stored, and UI_UPDATE
				// afterwards refreshes the labels.
				RewardItemUI.ShowCoin(TutorialUI.instance.GetRewardItem(), Localization.Localize("LOBBY23"), null, string.Empty);
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
			}
		}
		
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
	}

	void TuTorialRemoveFriend()
	{
		UserData[] friends = UserManager.instance.GetFriendList();
		for(int i = 0; i < friends.Length; i++)
		{
			if(friends[i].nick == Localization.Localize("FRIEND41"))
			{
				UserManager.instance.RemoveFriend(friends[i]);
				break;
			}
		}
	}

}
