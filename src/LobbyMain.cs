/*
 * Drives the lobby's main screen. It shows the player's currency, key gauge, slotted characters
 * and event info. On its first frame it acts on SharedData.lobbyEnterBehavior, building a back
 * stack and jumping to the screen the player returned for. On a plain entry it chains server
 * requests (mission list, event reward, character history): each success callback sends the next
 * request, and the last one shows an attendance popup. The UI is refreshed by the UI_UPDATE event,
 * OnEnable and the updateUI_ flag, and a coroutine updates the key timer once a second while the
 * object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class LobbyMain : MonoBehaviour {
	
	public static LobbyMain instance;

	// left
	public UILabel keyLabel;
	public UILabel cashLabel;
	public UILabel coinLabel;
	public UILabel friendPointLabel;
	public UIImageGauge keyGauge;
	public GameObject friendShipRewardPanel;
	public UILabel friendShipRewardLabel;

	// center
	public LobbyCharacterView characterView;
	public UILabel[] nameLabel;
	public UIImageGauge[] gradeGauges;

	//event
	public GameObject expBoost;

	// right
	public UITexture profileTexture;
	public UISysFontLabel nickLabel;
	public Transform stageButton;
	public UIButton couponButton;
	public ShopBuyEvent shopBuyEvent;
	public UILabel eventStageLabel;

	//timed info
	public GameObject bgEffect;

	/// <summary>
	/// Set on the first Update and never cleared in this class, so the enter-behavior handling in
	/// Update runs once for the life of this component.
	/// </summary>
	private bool update_;
	/// <summary>
	/// Requests one deferred UpdateUI from Update; OnEnable sets it.
	/// </summary>
	private bool updateUI_;

	public EventPopupButton _eventPopupButton;

	private void Awake() {
		instance = this;
		couponButton.gameObject.SetActive(false);
	}

	// Use this for initialization
	private void Start() {
		// UpdateUI is registered by name, so dispatching UI_UPDATE anywhere refreshes this screen,
		// and the method must keep that name.
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");
			
		LoadingMain.OnLoadLevelComplete();
		TimeoutObject.Install();
		ChatUI.Install();
		AndroidManager.instance.ShowActivityIndicator(false);

		#region event begin
		if (UserManager.instance.TimedInfo == LobbyBg.Halloween) {
			bgEffect.SetActive(true);
		}
		#endregion event end

		// The event popup button is shown whenever the manager returns a non-null array, even an
		// empty one.
		EventPopupData[] edata = Singleton<EventPopupManager>.Instance.GetEventPopupData();
		if (edata != null) {
			_eventPopupButton.gameObject.SetActive(true);
		}
		else {
			_eventPopupButton.gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	private void Update() {

		// Runs every frame: the exp boost badge shows while CheckRemainTime returns false, and
		// UpdateUI reads that badge's activeSelf to place the event button.
		if (!TimerManager.instance.expBoosterData.CheckRemainTime()) {
			expBoost.gameObject.SetActive(true);
		}
		else {
			expBoost.gameObject.SetActive(false);
		}

		// Deferred refresh, so UpdateUI runs again on the first frame after OnEnable.
		if (updateUI_) {
			UpdateUI();
			updateUI_ = false;
		}

		if (update_) {
			return;
		}
		update_ = true;

		nickLabel.Text = UserManager.instance.myUser.nick;

		// The Dungeon_*, Manage and Shop branches push the screens Back should walk through. They
		// then switch with isBack true, so SwitchScene does not push the current Main screen
		// again. For Dungeon_Prev, the stack ends as Main, Dungeon, and Ready is shown.
		switch (SharedData.lobbyEnterBehavior) {
		case LobbyEnterBehavior.None:
			break;
		case LobbyEnterBehavior.Dungeon:
			if (!SharedData.IsEventStage()) {
				LobbySceneBase.instance.SwitchScene(LobbyScene.Dungeon);
			}
			break;
		case LobbyEnterBehavior.Survivor:
			SetGameModeScene(GAME_MODE.SURVIVOR);
			break;
		case LobbyEnterBehavior.PvP:
			if (!UserManager.instance.isPVPNewbie) {
				SetGameModeScene(GAME_MODE.PVP);
			}
			else {
				SetGameModeScene(GAME_MODE.PVPNEWBIE);
			}
			break;
		case LobbyEnterBehavior.Dungeon_Prev:
			SharedData.itemInfo = SharedData.prevItemInfo;
			SharedData.stageIndex = CommonUtil.GetPrevStageIndex(SharedData.stageIndex);
			LobbySceneBase.instance.PushToSceneStack(LobbyScene.Main);
			LobbySceneBase.instance.PushToSceneStack(LobbyScene.Dungeon);
			LobbySceneBase.instance.SwitchScene(LobbyScene.Ready, true);
			break;
		case LobbyEnterBehavior.Dungeon_Next:
			SharedData.itemInfo = SharedData.prevItemInfo;
			SharedData.stageIndex = CommonUtil.GetNextStageIndex(SharedData.stageIndex);
			LobbySceneBase.instance.PushToSceneStack(LobbyScene.Main);
			LobbySceneBase.instance.PushToSceneStack(LobbyScene.Dungeon);
			LobbySceneBase.instance.SwitchScene(LobbyScene.Ready, true);
			break;
		case LobbyEnterBehavior.Dungeon_Replay:
			SharedData.itemInfo = SharedData.prevItemInfo;
			LobbySceneBase.instance.PushToSceneStack(LobbyScene.Main);
			if (!SharedData.IsEventStage()) {
				LobbySceneBase.instance.PushToSceneStack(LobbyScene.Dungeon);
			}
			LobbySceneBase.instance.SwitchScene(LobbyScene.Ready, true);
			break;
		case LobbyEnterBehavior.Survivor_Replay:
			SharedData.itemInfo = SharedData.prevItemInfo;
			SetGameModeScene(GAME_MODE.SURVIVOR);
			LobbySceneBase.instance.SwitchScene(LobbyScene.Ready, true);
			break;
		case LobbyEnterBehavior.Manage:
			LobbySceneBase.instance.PushToSceneStack(LobbyScene.Main);
			if (!SharedData.IsEventStage()) {
				LobbySceneBase.instance.PushToSceneStack(LobbyScene.Dungeon);
			}
			LobbySceneBase.instance.PushToSceneStack(LobbyScene.Ready);
			LobbySceneBase.instance.SwitchScene(LobbyScene.Manage, true);
			break;
		case LobbyEnterBehavior.Shop:
			LobbySceneBase.instance.PushToSceneStack(LobbyScene.Main);
			if (!SharedData.IsEventStage()) {
				LobbySceneBase.instance.PushToSceneStack(LobbyScene.Dungeon);
			}
			LobbySceneBase.instance.PushToSceneStack(LobbyScene.Ready);
			LobbySceneBase.instance.SwitchScene(LobbyScene.Shop, true);
			// Dispatched after the switch, with the tab to open carried in the param argument.
			CustomEventObj eobj = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
			eobj.arguments.Add("param", SHOP_TAB.GACHA);
			bool ret = SingletonMono<EventManager>.Instance.dispatchEvent(eobj);
			break;
		case LobbyEnterBehavior.Boss:
			SetGameModeScene(GAME_MODE.BOSS);
			break;
		case LobbyEnterBehavior.UserInfo:
			SearchUser();
			break;
		default:
			break;
		}

		// Clears the carried-over item selection when its one-shot price exceeds the coins held,
		// e.g. a price of 500 against 300 coins.
		if (SharedData.GetOneshotItemPrice() > UserManager.instance.myUser.coin) {
			SharedData.itemInfo = 0;
		}

		// Skipped when entering from the title. If TodayAttendance(2) is false, the first of
		// GachaFreeCount, GachaEventCount or VisitCount that equals 3 is raised to 4 and popup 3
		// is shown. In every other case popup 2 is shown.
		if (!SharedData.isEnteredFromTitle) {
			if (!UserManager.instance.TodayAttendance(2)) {
				bool isChanged = false;
				if (UserManager.instance.GachaFreeCount == 3) {
					UserManager.instance.GachaFreeCount++;
					isChanged = true;
				}
				else if (UserManager.instance.GachaEventCount == 3) {
					UserManager.instance.GachaEventCount++;
					isChanged = true;
				}
				else if (UserManager.instance.VisitCount == 3) {
					UserManager.instance.VisitCount++;
					isChanged = true;
				}
				if (isChanged) {
					AttendancePopupUI.instance.Show(3);
				}
				else {
					AttendancePopupUI.instance.Show(2);
				}
			}
			else {
				AttendancePopupUI.instance.Show(2);
			}
		}

		// Only on a plain entry. Once the dungeon tutorial is done, the first entry from the title
		// clears that flag and starts the mission-list chain, so the chain runs once. Before the
		// tutorial is done, only the history request is sent.
		if (SharedData.lobbyEnterBehavior == LobbyEnterBehavior.None) {
			if (UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.DUNGEON)) {
				if (SharedData.isEnteredFromTitle) {
					SharedData.isEnteredFromTitle = false;
					SendGetMissionList();
				}
			}
			else {
				SendGetHistory();
			}
		}

		// Reset so that the jump handled above is not repeated.
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.None;
	}

	/// <summary>
	/// First link of the chain: SendGetMissionList, onSuccess, SendGetEventReward,
	/// onSuccessEventReward, SendGetHistory, onSuccessGetHistory. Callbacks are passed to Get as
	/// strings, so their method names must match.
	/// </summary>
	private void SendGetMissionList() {
		string url = "getmissionlist?";
		url += "sid="+UserManager.instance.myUser.sid;
		WWWUtil.instance.Get(url, this.gameObject, "onSuccess", "LoadTitle");
	}

	void onSuccess(string text) {
		MissionManager.ReceiveMissionList(text);
		SendGetEventReward();
	}

	private void SendGetEventReward() {
		string url = "geteventreward?";
		url += "sid=" + UserManager.instance.myUser.sid;
		WWWUtil.instance.Get(url, this.gameObject, "onSuccessEventReward", "LoadTitle");
	}

	void onSuccessEventReward(string text) {
		UserManager.instance.ParseRewardInfoList(text);
		SendGetHistory();
	}

	public void ShowRewardPanel() {
		int friendship_recv_cnt = UserManager.instance.myUser.friendship_recv_cnt;
		// When friendship rewards are pending, the count is cleared so the panel shows only once.
		// The text gets the count and ten times it, e.g. 3 and 30. The shop event request then
		// follows the pickup in onPickupFriendshippnt; with none pending, it is sent at once.
		if (friendship_recv_cnt > 0) {
			UserManager.instance.myUser.friendship_recv_cnt = 0;
			friendShipRewardPanel.SetActive(true);
			friendShipRewardLabel.text = string.Format(Localization.Localize("LOBBY18"), friendship_recv_cnt, friendship_recv_cnt * 10);
		}
		else {
			SendGetShopEvent();
		}
	}

	/// <summary>
	/// Stores UserInfo as the enter behavior, whose branch in Update calls SearchUser.
	/// </summary>
	private void ClickVisit() {
		UserManager.instance.VisitCount ++;
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.UserInfo;
		ProgressUI.instance.Show();
		AndroidManager.instance.KakaoLocalUser(false, gameObject);
		Debug.Log("PVP USERINFO:" + UserManager.instance.remote_userinfo.nick);
	}

	/// <summary>
	/// Hides the panel, then asks the server to collect the friendship points;
	/// onPickupFriendshippnt handles the reply.
	/// </summary>
	private void ClickPickupFriendshippnt() {
		friendShipRewardPanel.SetActive(false);

		string url = "getpickupfriendshippnt?";
		url += "sid=" + UserManager.instance.myUser.sid;
		WWWUtil.instance.Get(url, this.gameObject, "onPickupFriendshippnt");
	}

	private void onPickupFriendshippnt(string text) {
		JsonReader reader = new JsonReader(text);
		while (reader.Read()) {
			if (JsonUtil.IsPropertyName(reader, "friendship_pnt")) {
				int nvalue = JsonUtil.GetValueInt(reader);
				// Sound and log only on a gain, e.g. 40 to 55 logs 15. The stored value is
				// replaced even when the new one is lower.
				if (nvalue > UserManager.instance.myUser.friendship) {
					AudioManager.PlaySFX("Heart_rev");
					NMLog.GetPickupFPoint(nvalue - UserManager.instance.myUser.friendship);
				}
				UserManager.instance.myUser.friendship = nvalue;
			}
		}

		// UI_UPDATE reaches this object's own UpdateUI through the listener from Start, so the new
		// points show before the shop event request goes out.
		bool ret = SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
		SendGetShopEvent();
	}

	private void SendGetShopEvent() {
		string url = "getshopevent?";
		url += "sid=" + UserManager.instance.myUser.sid;
		WWWUtil.instance.Get(url, this.gameObject, "onSuccessGetShopEvent", "LoadTitle");
	}

	void onSuccessGetShopEvent(string text) {
		shopBuyEvent.Show(text);
		AndroidManager.instance.GetRemainTransactions();
	}

	private void SendGetHistory() {
		string url = "getcharacterhistory?";
		url += "sid=" + UserManager.instance.myUser.sid;
		WWWUtil.instance.Get(url, this.gameObject, "onSuccessGetHistory", "LoadTitle");
	}

	/// <summary>
	/// Walks char_list, collecting ctype and max_lv_yn as those properties arrive. Each object end
	/// records the history for the last ctype and adds it to the max-grade list when isMax is set.
	/// isMax keeps its value across objects until a new max_lv_yn is read.
	/// </summary>
	void onSuccessGetHistory(string text) {
		int _currentType = 0;
		bool isMax = false;
		JsonReader reader = new JsonReader(text);
		while (reader.Read()) {
			if (JsonUtil.IsPropertyName(reader, "char_list")) {
				while (reader.Read()) {
					if (JsonUtil.IsArrayEndToken(reader)) {
						break;
					}
					else if (JsonUtil.IsObjectEndToken(reader)) {
						A.CharacterTable.SetNewHistory(_currentType, false);
						if (isMax) {
							A.CharacterTable.maxGradeHistory.Add(_currentType);
						}
					}
					else if (JsonUtil.IsPropertyToken(reader)) {
						if (JsonUtil.IsPropertyName(reader, "ctype")) {
							_currentType = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "max_lv_yn")) {
							isMax = JsonUtil.GetValueBoolean(reader);
						}
					}
				}
			}
		}
		// The attendance popup mode follows tutorial progress: 1 once the dungeon tutorial is
		// done, otherwise 0.
		if (UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.DUNGEON)) {
			AttendancePopupUI.instance.Show(1);
		}
		else {
			AttendancePopupUI.instance.Show(0);
		}
	}

	private void OnEnable() {
		// Started by name, so that StopCoroutine(string) in OnDisable can stop it.
		StartCoroutine("UpdateTime");
		updateUI_ = true;
		UpdateUI();
	}

	private void OnDisable() {
		StopCoroutine("UpdateTime");
	}

	private void UpdateUI() {
		UserData myUserData = UserManager.instance.myUser;

		// Grouped formatting, e.g. 1234567 becomes 1,234,567 and 0 stays 0.
		cashLabel.text = string.Format("{0:#,###0}", myUserData.cash);
		coinLabel.text = string.Format("{0:#,###0}", myUserData.coin);
		friendPointLabel.text = myUserData.friendship + "/1000";

		// Slots are numbered 1 to 3, while the label and gauge arrays are indexed 0 to 2 and need
		// at least three entries. An empty slot loads character 0 and clears its label and gauge.
		for (int typeIndex = 0; typeIndex < 3; typeIndex++) {

			CharacterData data = UserManager.instance.GetSlotCharacterData(typeIndex + 1);
			if (data != null) {

				characterView.LoadCharacter(typeIndex + 1, data.character, false);
				nameLabel[typeIndex].text = "[EEAC4D]LV" + data.level + " [FFFFFF]" + A.CharacterTable.GetName(data.character);

				gradeGauges[typeIndex].SetCount(A.CharacterTable.GetGrade(data.character));
			}
			else {
				characterView.LoadCharacter(typeIndex + 1, 0, false);
				nameLabel[typeIndex].text = string.Empty;
				gradeGauges[typeIndex].SetCount(0);
			}
		}

		SingletonMono<ImageCacheLoader>.Instance.LoadImage(UserManager.instance.myUser.kakaoUserData.profile_image_url, profileTexture, UserManager.instance.myUser.kakaoUserData.userid);

		#region event begin
		// E.g. a limit of 5 with 2 plays leaves 3 and uses the first color; at 0 or fewer
		// remaining the second color is used. A limit of 0 or less hides the label's parent.
		int limit = UserManager.instance.myUser.event_play_limit;
		int remain = limit - UserManager.instance.myUser.event_play_cnt;
		if (limit > 0) {
			string color = remain > 0 ? "[FBFE00]" : "[FE4100]";
			eventStageLabel.text = color + remain + "[-]/" + limit;
		}
		else {
			eventStageLabel.transform.parent.gameObject.SetActive(false);
		}

		// The event popup button sits lower while the exp boost badge is visible, which depends on
		// the activeSelf that Update sets.
		GameObject obj = _eventPopupButton.gameObject;
		float localPositionY;
		if (expBoost.activeSelf) {
			localPositionY = -200f;
		}
		else {
			localPositionY = -135f;
		}
		
		CommonUtil.SetLocalPositionY(obj, localPositionY);
		#endregion event end
	}

	/// <summary>
	/// Runs once a second while enabled. A nonzero timer result is shown as a countdown. Zero shows
	/// MAX at 5 lives, or otherwise the count, e.g. x 3.
	/// </summary>
	private IEnumerator UpdateTime() {
		while (true) {
			int retTime = TimerManager.instance.UpdateLifeChargeTimer();
			if (retTime != 0) {
				keyLabel.text = TimerManager.GetTimeString(retTime);
			}
			else {
				if (UserManager.instance.myUser.life == 5) {
					keyLabel.text = "MAX";
				}
				else {
					keyLabel.text = "x " + UserManager.instance.myUser.life;
				}
			}
			keyGauge.SetCount(UserManager.instance.myUser.life);
			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// At the start of tutorial step 102, the arrow points at the stage button; OnStepEnd opens the
	/// dungeon screen when that step ends.
	/// </summary>
	void OnStepStart(TutorialData data) {
		if (data.step == 102) {
			MoveArrowToStage();
		}
	}

	void OnStepEnd(TutorialData data) {
		if (data.step == 102) {
			LobbySceneBase.instance.SwitchScene(LobbyScene.Dungeon);
		}
	}

	/// <summary>
	/// Converts the button's position to viewport coordinates of the layer-10 UI camera, then moves
	/// 0.1 left and 0.1 up.
	/// </summary>
	private void MoveArrowToStage() {
		Vector3 pos = stageButton.position;
		Camera uiCamera = NGUITools.FindCameraForLayer(10);
		pos = uiCamera.WorldToViewportPoint(pos);
		pos.x -= 0.1f;
		pos.y += 0.1f;
		TutorialUI.SetArrowPosition(pos);
	}

	private void ClickCoupon() {
		AndroidManager.instance.OpenCouponView();
	}

	private void ClickEventStage() {
		// Sets a fixed stage index and opens Ready as a forward switch, so Back returns to the
		// current screen.
		SharedData.stageIndex = 90102;
		LobbySceneBase.instance.SwitchScene(LobbyScene.Ready);
	}

	public void SearchUser() {
		string url = "searchuser?";
		url += "sid=" + UserManager.instance.myUser.sid;
		// The nick is escaped for the query string.
		url += "&nick=" + CommonUtil.EscapeUriString(UserManager.instance.remote_userinfo.nick);
		Debug.Log("PVP USERINFO:" + UserManager.instance.remote_userinfo.nick);
		WWWUtil.instance.Get(url, this.gameObject, "onSearchUserSuccess", "onSearchUserFail");
	}

	/// <summary>
	/// Leaves Main and GameMode on the stack and shows Games without pushing again. It then
	/// dispatches UI_GAME_MODE carrying the mode.
	/// </summary>
	private void SetGameModeScene(GAME_MODE mode) {
		LobbySceneBase.instance.PushToSceneStack(LobbyScene.Main);
		LobbySceneBase.instance.PushToSceneStack(LobbyScene.GameMode);
		LobbySceneBase.instance.SwitchScene(LobbyScene.Games, true);
		CustomEventObj eobj = new CustomEventObj(CustomEventObj.UI_GAME_MODE);
		eobj.arguments.Add("param", mode);
		bool ret = SingletonMono<EventManager>.Instance.dispatchEvent(eobj);
	}

	/// <summary>
	/// After SetGameModeScene, the forward switch to UserInfo pushes Games, so the stack is Main,
	/// GameMode, Games and Back walks out through the game-mode screens. A user not found among
	/// friends gets a new UserData holding only the parsed id, nick, usn and character.
	/// </summary>
	void onSearchUserSuccess(string text) {
		string userId = string.Empty;
		string nick = string.Empty;
		int character = 0;
		long usn = 0;
		JsonReader reader = new JsonReader(text);
		while (reader.Read()) {
			if (JsonUtil.IsPropertyName(reader, "kk_id")) {
				userId = JsonUtil.GetValue(reader);
			}
			if (JsonUtil.IsPropertyName(reader, "usn")) {
				usn = JsonUtil.GetValueLong(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "nick")) {
				nick = JsonUtil.GetValue(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "ctype")) {
				character = JsonUtil.GetValueInt(reader);
			}
		}

		UserData userData = UserManager.instance.GetFriend(usn);
		if (userData == null) {
			userData = new UserData();
			userData.kakaoUserData = new KakaoUserData();
			userData.kakaoUserData.userid = userId;
			userData.nick = nick;
			userData.usn = usn;
			userData.character = character;
		}

		if (!UserManager.instance.isPVPNewbie) {
			SetGameModeScene(GAME_MODE.PVP);
		}
		else {
			SetGameModeScene(GAME_MODE.PVPNEWBIE);
		}
		UserInfoMain.instance.userData = userData;
		LobbySceneBase.instance.SwitchScene(LobbyScene.UserInfo);
	}

	/// <summary>
	/// With no user found, the game mode screen still opens and an error popup is shown.
	/// </summary>
	void onSearchUserFail() {
		//유저가 데이터 베이스에 없음
		if (!UserManager.instance.isPVPNewbie) {
			SetGameModeScene(GAME_MODE.PVP);
		}
		else {
			SetGameModeScene(GAME_MODE.PVPNEWBIE);
		}
		PopupUI.instance.ShowOk(Localization.Localize("ERROR39"));
	}
}
