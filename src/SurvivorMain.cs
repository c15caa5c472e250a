/*
 * Drives the survivor lobby screen. Every second it updates currency, the key timer, and the
 * survivor life timer. On Start it fetches the player's own rank. It fills the rank list either
 * from paged server requests or from the local friend list. Server replies arrive through the
 * callback names passed to WWWUtil.Get. LoadMyRank sets update_, and Update then calls UpdateList
 * on a later frame. requestState_ records the request in flight (1 previous page, 2 next page, 3
 * around me, 0 idle), so page requests don't overlap and each reply knows where to scroll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Only a group of label references; it has no behaviour of its own.
/// </summary>
public class SurvivorLabel : MonoBehaviour {

	public UILabel chargeLifeLabel;
	public UILabel lifeLabel;
	public UILabel playCountLabel;
	public UILabel rankLabel;
	public UILabel rankStaticLabel;
	public UILabel scoreLabel;
}


public class SurvivorMain : MonoBehaviour {

	public UILabel coinLabel;
	public UILabel cashLabel;
	
	public UILabel keyLabel;
	public UIImageGauge keyGauge;
	
	//survivor
	public UILabel scoreLabel;
	public UILabel playCountLabel;
	public UILabel rankLabel;
	public UILabel rankStaticLabel;
	public UILabel lifeLabel;
	public UILabel chargeLifeLabel;
	public UIButton rewardButton;
	public UITexture profileTexture;
	public GameObject survivorRankList;
	public PVPRewardResultPanel rewardResultPanel;

	public UICustomCheckbox totalRankCheckbox;
	public UICustomCheckbox myRankCheckbox;
	public UICustomCheckbox topRankCheckbox;

	/// <summary>
	/// OnEnable runs before Start on the first activation, so this flag stops it from refreshing
	/// before Start has done so.
	/// </summary>
	bool isStarted_;
	bool update_;
	int prev_rank_;
	int prev_play_cnt_;
	int requestState_;

	/// <summary>
	/// Counts down in ToggleRanking, so its first two calls trigger no refresh.
	/// </summary>
	int ignoreCnt_ = 2;

	A.SAEAStandardDataContainer<int> rank_ = new A.SAEAStandardDataContainer<int>();
	A.SAEAStandardDataContainer<int> score_ = new A.SAEAStandardDataContainer<int>();

	/// <summary>
	/// The global-list page last requested, or last reported by the server. Starts at 1.
	/// </summary>
	int cur_page_ = 1;

	void Awake(){
		rewardButton.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		isStarted_ = true;
		SharedData.stageIndex = 1;
		UpdateUI();

		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");

		string url = "getsurvivalrank?sid=" + UserManager.instance.myUser.sid;
		WWWUtil.instance.Get(url, gameObject, "onSuccessMyData", "LoadTitle");
	}

	void OnEnable(){
		requestState_ = 0;
		if(isStarted_){
			SharedData.stageIndex = 1;
			UpdateUI();
		}
		StartCoroutine("UpdateTime");
	}
	
	void OnDisable(){
		StopCoroutine("UpdateTime");
	}

	void OnBack() {
	}

	/// <summary>
	/// Refreshes run here rather than in the callbacks. Several triggers that set update_ in one
	/// frame therefore cause only one list request.
	/// </summary>
	void Update(){
		if (update_) {
			update_ = false;
			UpdateList();
			SingletonMono<ImageCacheLoader>.Instance.LoadImage(UserManager.instance.myUser.kakaoUserData.profile_image_url, profileTexture, UserManager.instance.myUser.kakaoUserData.userid);
		}
	}

	//========================================================================
	// Function 
	//========================================================================

	void UpdateUI(){
		UserData data = UserManager.instance.myUser;
		cashLabel.text = string.Format("{0:#,###0}", data.cash);
		coinLabel.text = string.Format("{0:#,###0}", data.coin);
		ClickResetTime();
	}

	void ClickResetTime() {
		
	}

	IEnumerator UpdateTime(){
		while (true) {
			int resetTime = TimerManager.instance.UpdateLifeChargeTimer();
			if (0 != resetTime) {
				keyLabel.text = TimerManager.GetTimeString(resetTime);
			} else {
				if (UserManager.instance.myUser.life == 5) {
					keyLabel.text = "MAX";
				} else {
					keyLabel.text = "x " + UserManager.instance.myUser.life;
				}
			}
			keyGauge.SetCount(UserManager.instance.myUser.life);

			// The survivor life countdown shows "-" when the timer returns zero or less. The life
			// label shows current over maximum.
			resetTime = TimerManager.instance.UpdateSurvivorChargeTimer();
			if(resetTime > 0)
				chargeLifeLabel.text = TimerManager.GetTimeString(resetTime);
			else chargeLifeLabel.text = "-";

			lifeLabel.text = string.Format("{0}/{1}",UserManager.instance.myUser.survivor_life,UserManager.instance.myUser.max_survivor_life);

			yield return new WaitForSeconds(1.0f);
		}
	}

	void onSuccessMyData(string text) {
		JsonReader reader = new JsonReader(text);

		// Only the "myrank" object is handled; every other property is skipped.
		while (reader.Read()) {
			if (reader.Token.ToString() == "PropertyName") {
				if (JsonUtil.IsPropertyName(reader, "myrank")) {
					LoadMyRank(reader);
				}
			}
		}
	}

	void onSuccess(string text) {
		JsonReader reader = new JsonReader(text);

		while (reader.Read()) {
			if (reader.Token.ToString() == "PropertyName") {
				if (JsonUtil.IsPropertyName(reader, "ranklist")) {
					LoadRankList(reader);
				}
			}
		}

		// Clearing the state here is what allows the next page request to go out.
		requestState_ = 0;

		if (!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.SURVIVOR)) {
			TutorialUI.Show((int)TUTORIAL_STEP.SURVIVOR_RANK, gameObject);
		}
	}

	/// <summary>
	/// Builds one UserRankData per JSON object until the array closes. myIndex is the position of
	/// the player's own entry, which is later used for scrolling. A "page" property updates
	/// cur_page_ with the page the server returned.
	/// </summary>
	void LoadRankList(JsonReader reader) {
		List<object> list = new List<object>();

		int myIndex = 0;

		UserRankData data = new UserRankData();

		while (reader.Read()) {
			if (reader.Token.ToString() == "ArrayEnd") {
				break;
			}

			if (reader.Token.ToString() == "ObjectStart") {
				data = new UserRankData();

			} else if (reader.Token.ToString() == "ObjectEnd") {
				
				//내 정보일 경우
				if(UserManager.instance.IsMyUsn(data.usn)){
					myIndex = list.Count;
				}else if( UserManager.instance.isBlockedUser(data.usn) ){
					data.block_info = false;
				}

				list.Add(data);
				
			} else if (reader.Token.ToString() == "PropertyName") {
				if (JsonUtil.IsPropertyName(reader, "rank")) {
					data.rank = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "nick")) {
					data.nick = JsonUtil.GetValue(reader);
				} else if (JsonUtil.IsPropertyName(reader, "score")) {
					data.score = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "usn")) {
					data.usn = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "ctype")) {
					data.character = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "img_url")) {
					data.img_url = CommonUtil.GetKakaoImgUrl(JsonUtil.GetValue(reader));
				} else if(JsonUtil.IsPropertyName(reader, "block_info")) {
					data.block_info = JsonUtil.GetValueBoolean(reader);
				} else if (JsonUtil.IsPropertyName(reader, "page")) {
					cur_page_ = JsonUtil.GetValueInt(reader);
				}
			}
		}

		survivorRankList.SendMessage("UpdateList", list);

		// After a previous-page request the list scrolls to 1.0. After an around-me request it
		// scrolls to the player's fraction: myIndex 5 of 11 entries gives 5/10 = 0.5. A next-page
		// request does not scroll.
		if(requestState_ == 1){
			survivorRankList.SendMessage("ScrollTo", 1.0f);
		}else if(requestState_ == 3){
			float delta = 0.0f;
			// A list with one entry or none keeps delta at 0 and avoids dividing by zero.
			if(list.Count > 1) delta = (float)myIndex / (float)(list.Count - 1);
			survivorRankList.SendMessage("ScrollTo", delta);
		}
	}

	/// <summary>
	/// Reads the "myrank" object up to its closing brace. The reward button is shown when either
	/// reward flag is false and the player has a previous rank or a previous play count above zero.
	/// </summary>
	void LoadMyRank(JsonReader reader) {
		bool isRewardButtonActive = false;
		
		int user_cnt = 0;
		
		while (reader.Read()) {
			if (reader.Token.ToString() == "ObjectEnd") {
				break;
			}
			
			if (reader.Token.ToString() == "PropertyName") {
				if (JsonUtil.IsPropertyName(reader, "rank")) {
					rank_.SetValue(JsonUtil.GetValueInt(reader));
				} else if (JsonUtil.IsPropertyName(reader, "score")) {
					score_.SetValue(JsonUtil.GetValueInt(reader));
					scoreLabel.text = string.Format("{0:#,###0}",score_.GetValue());
				} else if (JsonUtil.IsPropertyName(reader, "play_cnt")) {
					playCountLabel.text = JsonUtil.GetValue(reader);
				} else if (JsonUtil.IsPropertyName(reader, "prev_rank")) {
					prev_rank_ = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "prev_play_cnt")) {
					prev_play_cnt_ = JsonUtil.GetValueInt(reader);
				}else if (JsonUtil.IsPropertyName(reader, "user_cnt")) {
					user_cnt = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "reward_playcnt_yn")) {
					if(JsonUtil.GetValueBoolean(reader) == false){
						isRewardButtonActive = true;	
					}
				} else if (JsonUtil.IsPropertyName(reader, "reward_rank_yn")) {
					if(JsonUtil.GetValueBoolean(reader) == false){
						isRewardButtonActive = true;	
					}
				}
			}
		}

		
		int myRank = rank_.GetValue();
		
		// With no rank or no user count, the percentage is skipped and the top-rank checkbox is
		// selected. Otherwise, rank 30 among 200 users gives 30*100/200 = 15, shown as "(15%)".
		if (0 == myRank || 0 == user_cnt) {
			rankStaticLabel.text = Localization.Localize("LOBBY36");
			rankLabel.text = "-";
			topRankCheckbox.isChecked = true;
			
		} else {
			rankStaticLabel.text = Localization.Localize("LOBBY36") + " (" + (Mathf.Round((myRank * 100f) / user_cnt))+ "%)";
			rankLabel.text = string.Format("{0:#,###0}", myRank );
		}
		
		Vector2 size = CommonUtil.CalculatePrintedSize(rankStaticLabel);
		// The rank number is placed left of the static label, offset by the label's printed width
		// plus a 9-unit gap, so it follows the text length.
		CommonUtil.SetLocalPositionX(rankLabel.gameObject, rankStaticLabel.transform.localPosition.x - size.x - 9.0f);
	
		rewardButton.gameObject.SetActive(isRewardButtonActive && (prev_rank_ > 0 || prev_play_cnt_ > 0));

		// The list load is deferred to Update instead of running inside this callback.
		update_ = true;
	}

	void ClickReward() {
		string url = "getsurvivalreward?sid=" + UserManager.instance.myUser.sid;
		WWWUtil.instance.Get(url, gameObject, "onSuccessReward", "LoadTitle");
	}

	void onSuccessReward(string text) {
		// Any successful reply hides the button; the body is not inspected.
		rewardButton.gameObject.SetActive(false);
	}

	void OnStepEnd(TutorialData data) {
		switch (data.step) {
		case (int)TUTORIAL_STEP.SURVIVOR_STAGE:
			LobbySceneBase.instance.SwitchScene(LobbyScene.Ready, false);
			break;
		}
	}

	/// <summary>
	/// The first two calls return without refreshing, because ignoreCnt_ counts down from 2. Later
	/// calls schedule a refresh through update_.
	/// </summary>
	void ToggleRanking(bool isActive){
		if(ignoreCnt_-- > 0) return;

		update_ = true;
	}

	void UpdateList(){
		// With the total checkbox on, the list comes from the server: around-me if a rank exists,
		// otherwise page 1. With it off, the list is built locally from friends.
		if (totalRankCheckbox.isChecked) {
			if (myRankCheckbox.isChecked) {
				if(rank_.GetValue() > 0){
					requestState_ = 3;
					string url = "getsurvivalranklistaroundme?sid=" + UserManager.instance.myUser.sid;
					WWWUtil.instance.Get(url, gameObject, "onSuccess", "LoadTitle");
				}else{
					survivorRankList.SendMessage("ClearList");
					if (!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.SURVIVOR)) {
						TutorialUI.Show((int)TUTORIAL_STEP.SURVIVOR_RANK, gameObject);
					}
				}
			} else {
				cur_page_ = 1;
				string url = "getsurvivalranklist?sid=" + UserManager.instance.myUser.sid;
				url += "&page=" + cur_page_;
				WWWUtil.instance.Get(url, gameObject, "onSuccess", "LoadTitle");
			}
		} else {
			LoadFriendsRankList();
		}
	}

	void LoadFriendsRankList() {
		List<object> rankList = new List<object>();

		UserRankData data = new UserRankData();

		UserData[] users = UserManager.instance.GetFriendList();
		foreach(UserData user in users) {
			// Users without the isKakaoFriend flag are kept only when their buddy state is
			// ISFRIEND.
			if (!user.isKakaoFriend) {
				if (user.buddystate != FRIEND_STATE.ISFRIEND) {
					continue;
				}
			}
			data = new UserRankData();
			data.rank = 0;
			data.nick = user.nick;
			data.score = user.score;
			data.usn = (int)user.usn;
			data.character = user.character;
			data.img_url = user.kakaoUserData.profile_image_url;

			rankList.Add(data);
		}

		{
			// The player's own entry uses the survivor score held in score_.
			data = new UserRankData();
			data.nick = UserManager.instance.myUser.nick;
			data.score = score_.GetValue();
			data.usn = (int)UserManager.instance.myUser.usn;
			data.character = UserManager.instance.GetSelectedCharacter(1);
			data.img_url = UserManager.instance.myUser.kakaoUserData.profile_image_url;
			rankList.Add(data);
		}

		rankList.Sort(SortFunction);

		int myIndex = 0;
		int rank = 0;
		int beforeScore = -1;
		int sameCnt = 1;
		// Equal scores share a rank, and the next distinct score skips ahead by the tie count. For
		// example, scores 90, 80, 80, 70 become ranks 1, 2, 2, 4.
		for (int i = 0; i < rankList.Count; i++) {
			data = rankList[i] as UserRankData;

			if (data.score != beforeScore) {
				rank += sameCnt;
				beforeScore = data.score;
				sameCnt = 1;
			} else {
				sameCnt += 1;
			}

			data.rank = rank;

			if (UserManager.instance.IsMyUsn(data.usn)) {
				myIndex = i;
			}
		}
		
		survivorRankList.SendMessage("UpdateList", rankList);

		if(myRankCheckbox.isChecked){
			float delta = 0.0f;
			if(rankList.Count > 1) delta = (float)myIndex / (float)(rankList.Count - 1);
			survivorRankList.SendMessage("ScrollTo", delta);
		}
	}

	/// <summary>
	/// Orders entries by descending score. Ties return 0, and List.Sort is unstable, so equal-score
	/// entries may end up in any order.
	/// </summary>
	static int SortFunction(object o1, object o2) {
		UserRankData item1 = (UserRankData)o1;
		UserRankData item2 = (UserRankData)o2;
		
		if (item1.score > item2.score) {
			return -1;
		} else if (item1.score < item2.score) {
			return 1;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Runs only for the global list, only when no request is in flight, and only when not already
	/// on page 1. cur_page_ is decremented before the URL is built.
	/// </summary>
	public void SendRequestPrevPage() {
		if (cur_page_ <= 1) {
			return;
		}

		if (requestState_ != 0) {
			return;
		}

		if (!totalRankCheckbox.isChecked) {
			return;
		}

		requestState_ = 1;

		cur_page_--;
		string url = "getsurvivalranklist?sid=" + UserManager.instance.myUser.sid;
		url += "&page=" + cur_page_;
		WWWUtil.instance.Get(url, gameObject, "onSuccess", "LoadTitle");
	}

	/// <summary>
	/// This method has no upper page bound. SurvivorRankList only asks for the next page while at
	/// least 50 rows are shown.
	/// </summary>
	public void SendRequestNextPage() {
		if (requestState_ != 0) {
			return;
		}

		if (!totalRankCheckbox.isChecked) {
			return;
		}

		requestState_ = 2;

		cur_page_++;
		string url = "getsurvivalranklist?sid=" + UserManager.instance.myUser.sid;
		url += "&page=" + cur_page_;
		WWWUtil.instance.Get(url, gameObject, "onSuccess", "LoadTitle");
	}
}
