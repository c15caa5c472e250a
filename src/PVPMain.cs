/*
 * Drives the PvP lobby screen. It fills the currency, life and record labels, asks the server for
 * the player's rank, and then loads one of three ranking lists into pvpRankList through
 * SendMessage. Control runs Start, then SendUpdatePVPInfo, onServerInfo, onSuccessMyData and
 * LoadMyRank, which raises update_. The next Update then runs UpdateList, and its server replies
 * come back through onSuccess and LoadRankList. requestState_ is shared by the page requests and
 * LoadRankList: it blocks overlapping requests and picks how the list scrolls. Every server URI
 * switches to its newbie variant when isPVPNewbie is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PVPMain : MonoBehaviour
{
	// 인벤토리 업데이트
	public	UILabel			coinLabel;
	public	UILabel			cashLabel;
	public	UILabel			keyLabel;
	public	UIImageGauge 	keyGauge;
	public	UILabel			rankLabel;
    public  UILabel         rankStaticLabel;
    public  UILabel         ratingLabel;
	public	UILabel			winLabel;
    public  UILabel         winStreakLabel;
	public	UILabel			playCountLabel;
	public	UIButton 		rewardButton;

	public	UITexture		profileTexture;

	public	UILabel			lifeLabel;
	public	UILabel			chargeLifeLabel;

    public  GameObject      pvpRankList;
    public  PVPRewardResultPanel rewardResultPanel;

    public  UICustomCheckbox    totalRankCheckbox;
    public  UICustomCheckbox    myRankCheckbox;
    public  UICustomCheckbox    topRankCheckbox;

	/// <summary>
	/// Unity runs OnEnable before Start, so this flag lets OnEnable skip UpdateUI on the first
	/// enable, because Start calls UpdateUI itself.
	/// </summary>
	private	bool 			isStarted_ = false;
	/// <summary>
	/// Set by LoadMyRank and ToggleRanking and consumed once per frame in Update, so several
	/// toggles in one frame cause a single list reload.
	/// </summary>
	private	bool 			update_ = false;
	/// <summary>
	/// These keep their last values when a reply lacks the fields. LoadMyRank uses them with the
	/// reward flags to decide whether the reward button shows.
	/// </summary>
	private	int				prev_rank_ = 0;
	private	int				prev_play_cnt_ = 0;
    /// <summary>
    /// The first two ToggleRanking calls are ignored. With post-decrement, those calls see 2 and 1
    /// and return, and the third sees 0 and schedules a reload.
    /// </summary>
    private int             ignoreCnt_ = 2;
    private A.SAEAStandardDataContainer<int>     rank_ = new A.SAEAStandardDataContainer<int>();
    private A.SAEAStandardDataContainer<int>     rating_ = new A.SAEAStandardDataContainer<int>();

    /// <summary>
    /// 0 means idle, 1 a previous-page request is pending, 2 a next-page request is pending, and 3
    /// an around-me request is pending. onSuccess resets it to 0 only after LoadRankList has read
    /// it.
    /// </summary>
    private int             requestState_ = 0;

    /// <summary>
    /// The page number is 1-based and is reset to 1 whenever the top ranking is reloaded from
    /// UpdateList.
    /// </summary>
    private int             cur_page_ = 1;
	private	bool 			profileLoaded_ = false;

	private void Awake()
	{
		// The button stays hidden until LoadMyRank finds an unclaimed reward.
		rewardButton.gameObject.SetActive(false);
	}

	void Start ()
	{
		isStarted_ = true;
		UpdateUI();

		// UI_UPDATE events, such as the one PVPRewardResultPanel dispatches after a reward, call
		// UpdateUI by name.
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");

        // Starts the server chain. The reply arrives in onServerInfo.
        ServerInfo.SendUpdatePVPInfo(gameObject, "onServerInfo");
	}

	void Update ()
	{
		if(update_)
		{
			update_ = false;
            UpdateList();

            // The profile image is retried on every list reload until a load with a non-empty URL
            // has set profileLoaded_.
            if(profileLoaded_ == false)
            	StartCoroutine("LoadProfileImage");
		}
	}

    void onServerInfo(string text)
    {
        ServerInfo.UpdatePVPInfo(text);

        // A non-empty notice replaces the rank request. The player sees the notice, and MoveToPrev
        // leaves the screen after OK.
        if (string.IsNullOrEmpty(ServerInfo.pvp_notice))
        {
            string uri = "getpvprank?sid=" + UserManager.instance.myUser.sid;
            if(UserManager.instance.isPVPNewbie)
                uri = "getpvpnewbierank?sid=" + UserManager.instance.myUser.sid;

            WWWUtil.instance.Get(uri, gameObject, "onSuccessMyData", "LoadTitle");
        }
        else
        {
            PopupUI.instance.ShowOk(ServerInfo.pvp_notice, gameObject, "MoveToPrev");
        }
    }

    void MoveToPrev()
    {
        LobbySceneBase.instance.SwitchToPrevScene();
    }

	void OnEnable()
	{
        // Clears any request state left over from before the object was disabled, so page requests
        // are accepted again.
        requestState_ = 0;

        if (isStarted_)
            UpdateUI();

		// The coroutine is started by name so that OnDisable can stop it by the same name. The
		// labels therefore tick only while the screen is enabled.
		StartCoroutine("UpdateTime");
	}
	
	void OnDisable()
	{
		StopCoroutine("UpdateTime");
	}

    void OnBack()
    {
    }

    void UpdateUI()
    {
		SharedData.stageIndex = 100;

        UserData data = UserManager.instance.myUser;

		cashLabel.text = string.Format("{0:#,###0}", data.cash);
        coinLabel.text = string.Format("{0:#,###0}", data.coin);

        ClickResetTime();
    }

    void ClickResetTime()
    {
    }

	IEnumerator UpdateTime()
	{
		int remainTime = 0;
		while(true)
		{
			// A nonzero remaining time shows the countdown to the next key. At zero the label
			// shows the key count, or MAX when life is 5.
			remainTime = TimerManager.instance.UpdateLifeChargeTimer();
			if (remainTime != 0)
			{
				keyLabel.text = TimerManager.GetTimeString(remainTime);
			}
			else
			{
				if(UserManager.instance.myUser.life == 5)
					keyLabel.text = "MAX";
				else
					keyLabel.text = "x " + UserManager.instance.myUser.life;
			}
			keyGauge.SetCount((int)UserManager.instance.myUser.life);


            // Regular and newbie players have separate charge timers and life counters. Both
            // branches write the same two labels.
            if(UserManager.instance.isPVPNewbie == false) {
                remainTime = TimerManager.instance.UpdatePVPChargeTimer();
                if (remainTime > 0)
                {
                    chargeLifeLabel.text = TimerManager.GetTimeString(remainTime);
                }
                else
                {
                    chargeLifeLabel.text = "-";
                }

                lifeLabel.text = string.Format("{0}/{1}", UserManager.instance.myUser.pvp_life, UserManager.instance.myUser.max_pvp_life);
            } else {
                remainTime = TimerManager.instance.UpdateNewbiePVPChargeTimer();
                if(remainTime > 0)
                {
                    chargeLifeLabel.text = TimerManager.GetTimeString(remainTime);
                }
                else
                {
                    chargeLifeLabel.text = "-";
                }
                lifeLabel.text = string.Format("{0}/{1}", UserManager.instance.myUser.newbiepvp_life, UserManager.instance.myUser.max_newbiepvp_life);
            }

            yield return new WaitForSeconds(1f);
        }
    }

	void onSuccessMyData (string text)
	{
		// Scans the whole reply. Each handler consumes its object, and scanning then resumes after
		// it. LoadMyRank stops at the first ObjectEnd, so the myrank object must hold no nested
		// objects.
		LitJson.JsonReader reader = new LitJson.JsonReader( text ); //임시변수
		while(reader.Read())
		{
			if("PropertyName" == reader.Token.ToString())
            {
				if(JsonUtil.IsPropertyName(reader, "myrank"))
                {
					LoadMyRank(reader);
                }
				else if(JsonUtil.IsPropertyName(reader, "pvp_info"))
                {
					LoadPVPInfo(reader);
                }
            }
        }
    }

    void onSuccess(string text)
    {
        LitJson.JsonReader reader = new LitJson.JsonReader(text);
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "ranklist"))
                LoadRankList(reader);
        }

        // Reset after LoadRankList, so that its scroll choice still sees the request that produced
        // this reply.
        requestState_ = 0;

        if(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.PVP) == false)
            TutorialUI.Show(1799, gameObject);
    }

    /// <summary>
    /// Builds one UserRankData for each JSON object in the ranklist array and stops at ArrayEnd.
    /// myCurIndex records the list position of the player's own entry, or stays 0 if that entry is
    /// absent.
    /// </summary>
    void LoadRankList(LitJson.JsonReader reader)
    {
        List<object> rankDataList = new List<object>();
        int myCurIndex = 0;

        UserRankData rankData = null;
        while (reader.Read())
        {
            if ("ArrayEnd" == reader.Token.ToString())
                break;

            if ("ObjectStart" == reader.Token.ToString())
            {
                // Each object starts a fresh entry. Properties are expected only inside objects,
                // because rankData is null before the first ObjectStart.
                rankData = new UserRankData();
            }
            else if ("ObjectEnd" == reader.Token.ToString())
            {
                if (UserManager.instance.IsMyUsn((long)rankData.usn))
                {
                    myCurIndex = rankDataList.Count;
                }
                else if (UserManager.instance.isBlockedUser((long)rankData.usn))
                {
                    rankData.block_info = false;
                }

                rankDataList.Add(rankData);
            }
            else if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "rank"))
                {
                    rankData.rank = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "nick"))
                {
                    rankData.nick = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "usn"))
                {
                    rankData.usn = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "ctype"))
                {
                    rankData.character = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "img_url"))
                {
                    rankData.img_url = CommonUtil.GetKakaoImgUrl(JsonUtil.GetValue(reader));
                }
                else if (JsonUtil.IsPropertyName(reader, "rating"))
                {
                    rankData.score = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "block_info"))
                {
                    rankData.block_info = JsonUtil.GetValueBoolean(reader);
                }
            }
        }
        pvpRankList.SendMessage("UpdateList", rankDataList);
        
        // Previous-page replies pass 1 to ScrollTo. Next-page and top-ranking replies do not
        // scroll.
        if(requestState_ == 1)
        {
            pvpRankList.SendMessage("ScrollTo", 1f);
        }
        else if (requestState_ == 3)
        {
            // The scroll ratio is my index over the last index. With 11 entries and mine at index
            // 5, the ratio is 5 / 10 = 0.5. A single-entry list gives 0, which also avoids
            // dividing by zero.
            float ratio = 0f;
            if(rankDataList.Count > 1)
                ratio = (float)myCurIndex / (rankDataList.Count - 1);

            pvpRankList.SendMessage("ScrollTo", ratio);
        }
    }

	/// <summary>
	/// Reads the myrank object, filling labels and the rank_ and rating_ holders. It then lays out
	/// the rank labels and decides whether the reward button shows.
	/// </summary>
	void LoadMyRank (LitJson.JsonReader reader)
	{
		bool bReward = false; // 보상을 다 받지 않았을 때 true값
		int nRank = 0;
        int userCnt = 0;
        while (reader.Read())
		{
            if ("ObjectEnd" == reader.Token.ToString())
                break;

			if("PropertyName" == reader.Token.ToString())
			{
				if(JsonUtil.IsPropertyName(reader, "rank"))
				{
					nRank = JsonUtil.GetValueInt(reader);
					rank_.SetValue(nRank);
				}				
                else if (JsonUtil.IsPropertyName(reader, "user_cnt"))
                {
                    userCnt = JsonUtil.GetValueInt(reader);
				}
				else if(JsonUtil.IsPropertyName(reader, "play_cnt"))
				{
					playCountLabel.text = JsonUtil.GetValue(reader);
				}
				else if(JsonUtil.IsPropertyName(reader, "rating"))
				{
					int rating = JsonUtil.GetValueInt(reader);
					rating_.SetValue(rating);					
					ratingLabel.text = string.Format("{0:#,###0}", rating);
					SharedData.myRating = rating;
				}
				else if(JsonUtil.IsPropertyName(reader, "prev_rank"))
				{
					prev_rank_ = JsonUtil.GetValueInt(reader);
				}
				else if(JsonUtil.IsPropertyName(reader, "prev_play_cnt"))
				{
					prev_play_cnt_ = JsonUtil.GetValueInt(reader);
				}
				else if(JsonUtil.IsPropertyName(reader, "reward_playcnt_yn"))
				{
					// Either reward flag being false means something is still unclaimed.
					if(JsonUtil.GetValueBoolean(reader) == false) bReward = true;
				}
				else if(JsonUtil.IsPropertyName(reader, "reward_rank_yn"))
				{
					if(JsonUtil.GetValueBoolean(reader) == false) bReward = true;
				}
			}
		}

        // With no rank or no user count, the rank shows a dash and the top-ranking box is checked.
        // Otherwise the caption adds a percentile: rank 37 of 1000 gives 3700 / 1000 = 3.7, which
        // rounds to 4%.
        if(nRank == 0 || userCnt == 0)
        {
            rankStaticLabel.text = Localization.Localize("LOBBY36");
            rankLabel.text = "-";
            topRankCheckbox.isChecked = true;
        }
        else
        {
            rankStaticLabel.text = Localization.Localize("LOBBY36") + " (" + Mathf.Round((float)nRank*100 / userCnt) + "%)";
            rankLabel.text = string.Format("{0:#,###0}", nRank);
        }

        Vector2 size = CommonUtil.CalculatePrintedSize(rankStaticLabel);
        // Places rankLabel to the left of the caption by its printed width plus 9 units. A caption
        // at x 200 that prints 120 wide puts the rank at x 71.
        CommonUtil.SetLocalPositionX( rankLabel.gameObject, rankStaticLabel.transform.localPosition.x - size.x - 9 );

		// The button shows only when a reward is unclaimed and there was a previous rank or a
		// previous play count.
		rewardButton.gameObject.SetActive ( bReward && ( prev_rank_ > 0 || prev_play_cnt_ > 0 ) );
		// Triggers the first list load on the next Update.
		update_ = true;
	}

	void LoadPVPInfo(LitJson.JsonReader reader)
	{
        while (reader.Read())
        {
            if ("ObjectEnd" == reader.Token.ToString())
                break;

            if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "win_cnt"))
                {
                    winLabel.text = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "win_st"))
                {
                    winStreakLabel.text = JsonUtil.GetValue(reader);
                }
            }
        }
	}

	void ClickReward ()
	{
        string uri = "getpvpreward?sid=" + UserManager.instance.myUser.sid;
        if(UserManager.instance.isPVPNewbie)
            uri = "getpvpnewbiereward?sid=" + UserManager.instance.myUser.sid;

		WWWUtil.instance.Get(uri, gameObject, "onSuccessReward", "LoadTitle");
	}

	void onSuccessReward(string text)
	{
		rewardButton.gameObject.SetActive(false);
	}

    /// <summary>
    /// Tutorial callback. The end of step 1805 moves to the Ready lobby scene, and other steps do
    /// nothing.
    /// </summary>
    void OnStepEnd(TutorialData data)
    {
        int step = data.step;
        switch(step)
        {
        case 1805:
            LobbySceneBase.instance.SwitchScene(LobbyScene.Ready);
            break;
        }
    }

    void ToggleRanking(bool isActive)
    {
        // isActive is not read. Once the first two calls are used up, each call only schedules a
        // reload.
        if (ignoreCnt_-- > 0)
            return;

        update_ = true;
    }

    void UpdateList()
    {
        // The checkboxes choose the list. Total plus my rank requests the list around me, or
        // clears the list when rank_ is not positive. Total alone reloads page 1 of the top list.
        // With total unchecked, the friend list is built locally.
        if (totalRankCheckbox.isChecked)
        {   // 전체 랭킹
            if(myRankCheckbox.isChecked)
            {   // 나의 순위
                if(rank_.GetValue() > 0)
                {
                    // State 3 makes LoadRankList scroll to my own entry.
                    requestState_ = 3;

                    string uri = "getpvpranklistaroundme?sid=" + UserManager.instance.myUser.sid;
                    if(UserManager.instance.isPVPNewbie)
                        uri = "getpvpnewbieranklistaroundme?sid=" + UserManager.instance.myUser.sid;

                    WWWUtil.instance.Get(uri, gameObject, "onSuccess", "LoadTitle");
                }
                else
                {
                    pvpRankList.SendMessage("ClearList");

                    if(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.PVP) == false)
                        TutorialUI.Show(1799, gameObject);
                }
            }
            else    // 상위 랭킹
            {
                // requestState_ is left unchanged here, so this reply does not scroll the list.
                cur_page_ = 1;
                string uri = "getpvpranklist?sid=" + UserManager.instance.myUser.sid;
                if(UserManager.instance.isPVPNewbie)
                    uri = "getpvpnewbieranklist?sid=" + UserManager.instance.myUser.sid;

                uri += "&page=" + cur_page_;

                WWWUtil.instance.Get(uri, gameObject, "onSuccess", "LoadTitle");
            }
        }
        else
        {   // 친구 랭킹
            LoadFriendsRankList();
        }
    }

    /// <summary>
    /// Builds the friend ranking without the server. It takes the friends plus my own entry, sorts
    /// them by rating in descending order, and numbers them so that tied scores share a rank.
    /// </summary>
    void LoadFriendsRankList()
    {
        List<object> rankDataList = new List<object>();
        UserRankData rankData = null;

        // 프렌드 데이터 얻기
        UserData[] data = UserManager.instance.GetFriendList();
        foreach (UserData temp in data)
        {
            // A friend is kept if either of the two flags marks them as a friend.
            if(temp.isKakaoFriend == false && temp.buddystate != FRIEND_STATE.ISFRIEND)
                continue;

            rankData = new UserRankData();
            rankData.rank = 0;
            rankData.nick = temp.nick;
            rankData.score = temp.rating;
            rankData.usn = (int)temp.usn;
            rankData.character = temp.character;
            rankData.img_url = temp.kakaoUserData.profile_image_url;

            rankDataList.Add(rankData);
        }

        // 내 데이터 생성
        rankData = new UserRankData();
        rankData.nick = UserManager.instance.myUser.nick;
        // My score is the rating read earlier in LoadMyRank.
        rankData.score = rating_.GetValue();
        rankData.usn = (int)UserManager.instance.myUser.usn;
        rankData.character = UserManager.instance.GetSelectedCharacter(1);
        rankData.img_url = UserManager.instance.myUser.kakaoUserData.profile_image_url;

        rankDataList.Add(rankData);

        // 데이터 정렬
        rankDataList.Sort(SortFunction);

        // 정렬 후 데이터 랭크 정리
        int myIndex = 0;
        int index = 0;
        int prevScore = -1;
        int inc = 1;
        // This is competition ranking. Scores 300, 200, 200 and 100 get ranks 1, 2, 2 and 4,
        // because inc counts the tied entries and is added to index when the score changes.
        for(int cnt = 0; cnt < rankDataList.Count; cnt++)
        {
            rankData =  (UserRankData)rankDataList[cnt];
            if(rankData.score != prevScore)
            {
                index += inc;
                prevScore = rankData.score;
                inc = 1;
            }
            else
            {
                ++inc;
            }
                                
            rankData.rank = index;
            if (UserManager.instance.IsMyUsn((long)rankData.usn))
                myIndex = cnt;
        }

        pvpRankList.SendMessage("UpdateList", rankDataList);

        // 나의 순위 로드 요청일 경우
        if (myRankCheckbox.isChecked)
        {
            float ratio = 0f;
            if (rankDataList.Count > 1)
                ratio = (float)myIndex / (rankDataList.Count - 1);

            pvpRankList.SendMessage("ScrollTo", ratio);
        }
    }

    /// <summary>
    /// Sorts by score in descending order; equal scores compare as 0.
    /// </summary>
    static int SortFunction(object o1, object o2)
    {
        UserRankData ud1 = (UserRankData)o1;
        UserRankData ud2 = (UserRankData)o2;

        if (ud1.score > ud2.score)
            return -1;
        else if (ud1.score < ud2.score)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// The request goes out only above page 1, only with no request pending, and only in total
    /// ranking. State 1 is set before sending, so a second call is refused until onSuccess or
    /// OnEnable resets it.
    /// </summary>
    public void SendRequestPrevPage()
    {
        if (cur_page_ <= 1)
            return;

        if (requestState_ != 0)
            return;

        if (totalRankCheckbox.isChecked == false)
            return;

        requestState_ = 1;

        --cur_page_;

        string uri = "getpvpranklist?sid=" + UserManager.instance.myUser.sid;
        if(UserManager.instance.isPVPNewbie)
            uri = "getpvpnewbieranklist?sid=" + UserManager.instance.myUser.sid;

        uri += "&page=" + cur_page_;

        WWWUtil.instance.Get(uri, gameObject, "onSuccess", "LoadTitle");
    }

    /// <summary>
    /// Uses the same guards as SendRequestPrevPage but has no upper page limit. State 2 leaves the
    /// list unscrolled when the reply arrives.
    /// </summary>
    public void SendRequestNextPage()
    {
        if (requestState_ != 0)
            return;

        if (totalRankCheckbox.isChecked == false)
            return;

        requestState_ = 2;

        ++cur_page_;

        string uri = "getpvpranklist?sid=" + UserManager.instance.myUser.sid;
        if(UserManager.instance.isPVPNewbie)
            uri = "getpvpnewbieranklist?sid=" + UserManager.instance.myUser.sid;

        uri += "&page=" + cur_page_;

        WWWUtil.instance.Get(uri, gameObject, "onSuccess", "LoadTitle");
    }

	/// <summary>
	/// Downloads the player's profile image with WWW and puts it on profileTexture. With an empty
	/// URL nothing happens, and profileLoaded_ stays false.
	/// </summary>
	IEnumerator LoadProfileImage()
	{
		string url = UserManager.instance.myUser.kakaoUserData.profile_image_url;
		if(!String.IsNullOrEmpty(url))
		{
			WWW www = new WWW(url);
			yield return www;

            profileTexture.mainTexture = www.texture;
            profileLoaded_ = true;
        }
    }
}
