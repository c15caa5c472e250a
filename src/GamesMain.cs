/*
 * Runs the lobby screen for four ranked game modes: the selected mode's panel, its lives and
 * charge timers, the player's own rank, a paged or friends-only ranking list, and a rank reward
 * claim. Choosing a mode, through OnSelectMode or on enable after the UserInfo scene, runs
 * SetModeData. That rebinds the label fields and requests the player's rank; the PVP modes first
 * fetch server info through onServerInfo. The rank reply reaches LoadMyRank, which sets update_,
 * and the next Update calls UpdateList to fetch a ranking page or build the friends list locally.
 * Replies are read token by token with LitJson's JsonReader, and requestState_ tells the list
 * reply how to scroll.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GamesMain : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance and other classes (through GetMode) share the last chosen mode. It
    /// starts as SURVIVOR until a mode event arrives.
    /// </summary>
    public static GAME_MODE mode = GAME_MODE.SURVIVOR;

    /// <summary>
    /// Both are filled by UpdateUI with the "#,###0" pattern, so 1234567 shows as "1,234,567" and 0
    /// shows as "0".
    /// </summary>
    public UILabel coinLabel;
    public UILabel cashLabel;

    /// <summary>
    /// Written once a second by UpdateTime: a countdown while a charge timer runs, otherwise "MAX"
    /// or "x N".
    /// </summary>
    public UILabel keyLabel;
    public UIImageGauge keyGauge;

    /// <summary>
    /// Both arrays are indexed by the int value of GAME_MODE. SetModeData walks modeData.Length and
    /// indexes titleSprite with the same index, so titleSprite needs at least as many entries.
    /// </summary>
    public UISprite[] titleSprite;
    public GameObject[] modeData;

    /// <summary>
    /// These labels are not set in the inspector. SetModeData points them at the label component
    /// inside the active mode panel, and every later write (timers, rank, wins) goes to that mode's
    /// labels.
    /// </summary>
    UILabel chargeLifeLabel;
    UILabel lifeLabel;
    UILabel playCountLabel;
    UILabel rankLabel;
    UILabel rankStaticLabel;
    UILabel scoreLabel;
    UILabel winLabel;
    UILabel winStreakLabel;
    /// <summary>
    /// Hidden in Awake and shown only by LoadMyRank when an unclaimed reward and a previous result
    /// exist.
    /// </summary>
    public UIButton rewardButton;

    public UITexture profileTexture;

    public GameObject rankList;
    public GameObject rewardList;
    
    public PVPRewardResultPanel rewardResultPanel;

    public UICustomCheckbox totalRankCheckbox;
    public UICustomCheckbox myRankCheckbox;
    public UICustomCheckbox topRankCheckbox;
    
    /// <summary>
    /// Request flags set from callbacks and consumed once in Update. update_ triggers a ranking
    /// list refresh and updateUI_ triggers a currency and timer refresh.
    /// </summary>
    bool update_ = false;
    bool updateUI_ = false;
    
    /// <summary>
    /// Taken from the rank reply. They decide whether the reward button appears and are passed to
    /// the reward result panel.
    /// </summary>
    int prev_rank_ = 0;
    int prev_play_cnt_ = 0;

    int requestState_ = 0;  //0: noaction, 1: prev, 2: next, 3: aroundme

    /// <summary>
    /// Set only after the profile download finishes, so each list refresh retries the download
    /// until one succeeds.
    /// </summary>
    bool profileLoaded_;

    /// <summary>
    /// Base name of the ranking list request, set per mode. UpdateList and the paging methods
    /// append "?sid=" or "aroundme?sid=" to it.
    /// </summary>
    string packetName;

    /// <summary>
    /// Current page of the total ranking. The paging methods change it, and a "page" property in a
    /// list reply overwrites it.
    /// </summary>
    int cur_page_ = 1;

    /// <summary>
    /// Registers this object with the lobby scene when one exists, and hides the reward button
    /// until rank data says otherwise.
    /// </summary>
    void Awake()
    {
        if (null != LobbySceneBase.instance)
        {
            LobbySceneBase.instance.gamesMain = gameObject;
        }

        rewardButton.gameObject.SetActive(false);
    }

    void OnSelectMode(CustomEventObj evt)
    {
        // The event argument "param" is unboxed as an int and cast back to GAME_MODE, so senders
        // must store the mode value under that key.
        int index = (int)evt.arguments["param"];

        mode = (GAME_MODE)index;

        SetModeData();
    }

    public static GAME_MODE GetMode()
    {
        return mode;
    }

    /// <summary>
    /// Shows only the panel and title matching mode, then sets up that mode's stage index, list
    /// request name, label bindings and first timer and life text. It also starts the request for
    /// the player's own rank. It ends by clearing the ranking list, so old rows from another mode
    /// are never shown while the new data loads.
    /// </summary>
    private void SetModeData()
    {
        for (int i = 0; i < modeData.Length; ++i)
        {
            if (i == (int)mode)
            {
                titleSprite[i].gameObject.SetActive(true);
                modeData[i].SetActive(true);
            }
            else
            {
                titleSprite[i].gameObject.SetActive(false);
                modeData[i].SetActive(false);
            }
        }

        string szApiUrl;
        switch(mode)
        {
            case GAME_MODE.SURVIVOR:
                SharedData.stageIndex = 1;

                packetName = "getsurvivalranklist";

                // The rank reply comes back through onSuccessMyData. Survivor and boss ask for it
                // directly, while both PVP variants wait for onServerInfo.
                szApiUrl = "getsurvivalrank?sid=" + UserManager.instance.myUser.sid;
                WWWUtil.instance.Get(szApiUrl, gameObject, "onSuccessMyData", "LoadTitle");

                SurvivorLabel surLabel = modeData[(int)mode].GetComponentInChildren<SurvivorLabel>();
                chargeLifeLabel = surLabel.chargeLifeLabel;
                lifeLabel = surLabel.lifeLabel;
                playCountLabel = surLabel.playCountLabel;
                rankStaticLabel = surLabel.rankStaticLabel;
                rankLabel = surLabel.rankLabel;
                scoreLabel = surLabel.scoreLabel;

                // A positive return is shown as a countdown. Zero or less means no charge is
                // pending, shown as "-".
                int time = TimerManager.instance.UpdateSurvivorChargeTimer();
                if (time > 0)
                {
                    chargeLifeLabel.text = TimerManager.GetTimeString(time);
                }
                else
                {
                    chargeLifeLabel.text = "-";
                }
                lifeLabel.text = string.Format("{0}/{1}", UserManager.instance.myUser.survivor_life, UserManager.instance.myUser.max_survivor_life);

                break;
            case GAME_MODE.PVP:
                SharedData.stageIndex = 101;

                packetName = "getpvpranklist";

                // PVP asks for server info first. onServerInfo then requests the rank only when no
                // notice blocks the mode.
                ServerInfo.SendUpdatePVPInfo(gameObject, "onServerInfo");

                PVPLabel pvpLabel = modeData[(int)mode].GetComponentInChildren<PVPLabel>();
                chargeLifeLabel = pvpLabel.chargeLifeLabel;
                lifeLabel = pvpLabel.lifeLabel;
                playCountLabel = pvpLabel.playCountLabel;
                rankStaticLabel = pvpLabel.rankStaticLabel;
                rankLabel = pvpLabel.rankLabel;
                scoreLabel = pvpLabel.scoreLabel;
                winLabel = pvpLabel.winLabel;
                winStreakLabel = pvpLabel.winStreakLabel;

                int time2 = TimerManager.instance.UpdatePVPChargeTimer();
                if (time2 > 0)
                {
                    chargeLifeLabel.text = TimerManager.GetTimeString(time2);
                }
                else
                {
                    chargeLifeLabel.text = "-";
                }
                lifeLabel.text = string.Format("{0}/{1}", UserManager.instance.myUser.pvp_life, UserManager.instance.myUser.max_pvp_life);

                break;
            case GAME_MODE.BOSS:
                // The stage index depends on the boss_id stored for the player. Any other id
                // leaves SharedData.stageIndex as it was.
                int bossStage = UserManager.instance.myUser.boss_id;
                switch (bossStage)
                {
                    case 8000:
                        SharedData.stageIndex = 70101;
                        break;
                    case 8001:
                        SharedData.stageIndex = 70102;
                        break;
                    default:
                        break;
                }

                packetName = "getbossranklist";

                szApiUrl = "getbossrank?sid=" + UserManager.instance.myUser.sid;
                WWWUtil.instance.Get(szApiUrl, gameObject, "onSuccessMyData", "LoadTitle");

                BossModeLabel bossLabel = modeData[(int)mode].GetComponentInChildren<BossModeLabel>();
                chargeLifeLabel = bossLabel.chargeLifeLabel;
                lifeLabel = bossLabel.lifeLabel;
                playCountLabel = bossLabel.playCountLabel;
                rankStaticLabel = bossLabel.rankStaticLabel;
                rankLabel = bossLabel.rankLabel;
                scoreLabel = bossLabel.scoreLabel;
                winLabel = bossLabel.honorLabel;
                // Unlike the other modes, the boss charge label shows the remaining boss lives as
                // a count rather than a countdown.
                if (UserManager.instance.myUser.boss_life > 0)
                    chargeLifeLabel.text = UserManager.instance.myUser.boss_life.ToString();
                else
                    chargeLifeLabel.text = "-";


                lifeLabel.text = string.Format("{0}/{1}", UserManager.instance.myUser.boss_life, UserManager.instance.myUser.max_boss_life);
                // winLabel is bound to the boss panel's honor label here, so in boss mode it shows
                // honor, not wins.
                winLabel.text = string.Format("{0:#,###0}", UserManager.instance.myUser.honor); 
                break;

            case GAME_MODE.PVPNEWBIE:
                SharedData.stageIndex = 100;

                packetName = "getpvpnewbieranklist";

                ServerInfo.SendUpdatePVPInfo(gameObject, "onServerInfo");

                PVPNewbieLabel pvpLabelN = modeData[(int)mode].GetComponentInChildren<PVPNewbieLabel>();
                chargeLifeLabel = pvpLabelN.chargeLifeLabel;
                lifeLabel = pvpLabelN.lifeLabel;
                playCountLabel = pvpLabelN.playCountLabel;
                rankStaticLabel = pvpLabelN.rankStaticLabel;
                rankLabel = pvpLabelN.rankLabel;
                scoreLabel = pvpLabelN.scoreLabel;
                winLabel = pvpLabelN.winLabel;
                winStreakLabel = pvpLabelN.winStreakLabel;

                {
                    int time3 = TimerManager.instance.UpdateNewbiePVPChargeTimer();
                    if (time3 > 0)
                    {
                        chargeLifeLabel.text = TimerManager.GetTimeString(time3);
                    }
                    else
                    {
                        chargeLifeLabel.text = "-";
                    }
                    lifeLabel.text = string.Format("{0}/{1}", UserManager.instance.myUser.newbiepvp_life, UserManager.instance.myUser.max_newbiepvp_life);
                }

                break;
        }

        // Clearing here empties the list right away. The new rows arrive only after the rank reply
        // and the next UpdateList.
        rankList.SendMessage("ClearList");
    }

    /// <summary>
    /// Resetting requestState_ lets paging start fresh after the screen was hidden in the middle of
    /// a request. updateUI_ makes the next Update refresh currencies and start the timer coroutine.
    /// </summary>
    void OnEnable()
    {
        requestState_ = 0;

        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_GAME_MODE, this.gameObject, "OnSelectMode");

        updateUI_ = true;

        // Mode data is rebuilt on enable only when returning from the UserInfo scene. Other
        // entries rely on a mode event to call SetModeData.
        if (LobbySceneBase.IsPrevScene(LobbyScene.UserInfo))
        {
            SetModeData();
        }
    }

    void OnDisable()
    {
        // UpdateTime is started by name in UpdateUI, which is what lets it be stopped here by the
        // same name string.
        StopCoroutine("UpdateTime");
    }

    void OnBack()
    {
    }

    /// <summary>
    /// Work requested by callbacks is deferred to this per-frame check. Each flag is cleared before
    /// its work runs, so a flag set during that work is handled on the next frame.
    /// </summary>
    void Update()
    {
        if (update_)
        {
            update_ = false;

            UpdateList();

            if (!profileLoaded_)
            {
                StartCoroutine("LoadProfileImage");
            }
        }

        if (updateUI_)
        {
            updateUI_ = false;

            UpdateUI();
        }
    }

    void UpdateUI()
    {
        UserData myData = UserManager.instance.myUser;

        cashLabel.text = string.Format("{0:#,###0}", myData.cash);
        coinLabel.text = string.Format("{0:#,###0}", myData.coin);

        // Starting the coroutine by its name string is what allows OnDisable to stop it by name.
        StartCoroutine("UpdateTime");

        ClickResetTime();
    }

    void ClickResetTime()
    {
    }

    /// <summary>
    /// Loops every second while the screen is active. It refreshes the key countdown and gauge for
    /// all modes, then the timer and life text of the current mode.
    /// </summary>
    IEnumerator UpdateTime()
    {
        const float second = 1f;

        while (true)
        {
            {
                int diffTime = TimerManager.instance.UpdateLifeChargeTimer();
                // Here any non-zero value counts as a running timer, while the mode timers below
                // require a positive value.
                if (diffTime != 0)
                {
                    keyLabel.text = TimerManager.GetTimeString(diffTime);
                }
                else
                {
                    // With no timer running, a life of exactly 5 shows "MAX" and any other count
                    // shows as, for example, "x 3".
                    if(UserManager.instance.myUser.life == 5)
                        keyLabel.text = "MAX";
                    else
                        keyLabel.text = "x " + UserManager.instance.myUser.life;
                }
                keyGauge.SetCount(UserManager.instance.myUser.life);
            }

            switch (GamesMain.mode)
            { 
                case GAME_MODE.SURVIVOR:
                    {
                        int diffTime = TimerManager.instance.UpdateSurvivorChargeTimer();
                        if (diffTime > 0)
                        {
                            chargeLifeLabel.text = TimerManager.GetTimeString(diffTime);
                        }
                        else
                        {
                            chargeLifeLabel.text = "-";
                        }

                        lifeLabel.text = string.Format("{0}/{1}", UserManager.instance.myUser.survivor_life, UserManager.instance.myUser.max_survivor_life);
                    }
                    break;
                case GAME_MODE.PVP:
                    {
                        int diffTime = TimerManager.instance.UpdatePVPChargeTimer();
                        if (diffTime > 0)
                        {
                            chargeLifeLabel.text = TimerManager.GetTimeString(diffTime);
                        }
                        else
                        {
                            chargeLifeLabel.text = "-";
                        }
                        lifeLabel.text = string.Format("{0}/{1}", UserManager.instance.myUser.pvp_life, UserManager.instance.myUser.max_pvp_life);
                    }
                    break;
                // Boss mode has no charge timer to refresh here, only the honor total, which
                // onSuccessChangeHonor can change.
                case GAME_MODE.BOSS:
                    {
                        winLabel.text = string.Format("{0:#,###0}", UserManager.instance.myUser.honor);
                    }
                    break;
                case GAME_MODE.PVPNEWBIE:
                    {
                        {
                            int diffTime = TimerManager.instance.UpdateNewbiePVPChargeTimer();
                            if (diffTime > 0)
                            {
                                chargeLifeLabel.text = TimerManager.GetTimeString(diffTime);
                            }
                            else
                            {
                                chargeLifeLabel.text = "-";
                            }
                            lifeLabel.text = string.Format("{0}/{1}", UserManager.instance.myUser.newbiepvp_life, UserManager.instance.myUser.max_newbiepvp_life);
                        }
                    }
                    break;
            }

            

            yield return new WaitForSeconds(second);
        }
    }

    /// <summary>
    /// Handles the player's own rank reply for every mode. It scans for the "myrank" and "pvp_info"
    /// properties and hands the same reader to a sub-parser that consumes tokens up to the end of
    /// that object.
    /// </summary>
    void onSuccessMyData(string text)
    {
        JsonReader reader = new JsonReader(text);

        while (reader.Read())
        {
            if ("PropertyName" != reader.Token.ToString())
                continue;
            
            if (JsonUtil.IsPropertyName(reader, "myrank"))
            {
                LoadMyRank(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "pvp_info"))
            {
                LoadPVPInfo(reader);
            }
        }
    }

    /// <summary>
    /// Handles a ranking list reply. LoadRankList runs while requestState_ still holds the request
    /// kind, because it picks the scroll position from it; the reset to 0 afterwards reopens
    /// paging.
    /// </summary>
    void onSuccess(string text)
    {
        JsonReader reader = new JsonReader(text);

        while (reader.Read())
        {
            if ("PropertyName" != reader.Token.ToString())
                continue; 
            
            if (JsonUtil.IsPropertyName(reader, "ranklist"))
            {
                LoadRankList(reader);
            }
        }

        requestState_ = 0;

        // Once the list is shown, the tutorial for the current mode opens if that tutorial is not
        // complete. Both PVP variants check the same PVP tutorial step.
        switch(mode)
        {
            case GAME_MODE.SURVIVOR:
                if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.SURVIVOR))
                    TutorialUI.Show(1900, this.gameObject);
                break;
            case GAME_MODE.PVP:
                if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.PVP))
                    TutorialUI.Show(1799, this.gameObject);
                break;
            case GAME_MODE.BOSS:
                if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.BOSS))
                    TutorialUI.Show(2220, this.gameObject);
                break;
            case GAME_MODE.PVPNEWBIE:
                if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.PVP))
                    TutorialUI.Show(1799, this.gameObject);
                break;
        }
    }

    /// <summary>
    /// Builds one UserRankData per JSON object until the array ends, noting the index of the
    /// player's own entry. It sends the list to the rank list object, then scrolls by request kind:
    /// to 1 for a previous page, to the player's spot for "around me", and not at all for a next
    /// page.
    /// </summary>
    void LoadRankList(JsonReader reader)
    {
        List<object> rankList = new List<object>();

        int findMeIndex = 0;

        // Created before the loop, so properties that arrive before the first ObjectStart still
        // land in an object.
        UserRankData item = new UserRankData();
        while (reader.Read())
        {
            if ("ArrayEnd" == reader.Token.ToString())
            {
                break;
            }
            else if ("ObjectStart" == reader.Token.ToString())
            {
                item = new UserRankData();
            }
            else if ("ObjectEnd" == reader.Token.ToString())
            {
                // The player's own entry is never marked as blocked. Other entries from blocked
                // users get block_info set false on top of whatever the reply said.
                if(UserManager.instance.IsMyUsn(item.usn))
                {
                    findMeIndex = rankList.Count;
                }
                else if(UserManager.instance.isBlockedUser(item.usn))
                {
                    item.block_info = false;
                }

                rankList.Add(item);
            }
            else if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "rank"))
                {
                    item.rank = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "nick"))
                {
                    item.nick = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "score"))
                {
                    item.score = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "rating"))
                {
                    // "rating" fills the same score field as "score", so PVP lists show ratings in
                    // the score column.
                    item.score = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "usn"))
                {
                    item.usn = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "ctype"))
                {
                    item.character = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "img_url"))
                {
                    item.img_url = JsonUtil.GetValue(reader).Replace("\\", "");
                }
                else if (JsonUtil.IsPropertyName(reader, "block_info"))
                {
                    item.block_info = JsonUtil.GetValueBoolean(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "page"))
                {
                    // The server's page number overrides the locally changed cur_page_, so later
                    // paging continues from what the server returned.
                    cur_page_ = JsonUtil.GetValueInt(reader);
                }
            }
        }

        this.rankList.SendMessage("UpdateList", rankList);

        if (1 == requestState_)
        {
            this.rankList.SendMessage("ScrollTo", 1f);
        }
        else if (3 == requestState_)
        {
            float percent = 0;
            // Scroll position is the player's index over the last index. Index 4 in 11 rows gives
            // 4/10 = 0.4. Lists with fewer than two rows scroll to 0, which avoids dividing by
            // zero.
            if (2 <= rankList.Count)
            {
                percent = (float)findMeIndex / (float)(rankList.Count - 1);
            }
            this.rankList.SendMessage("ScrollTo", percent);
        }
    }

    /// <summary>
    /// Set by LoadMyRank and read back with GetValue. UpdateList uses rank_ to decide on an "around
    /// me" request, and the friends list uses score_ for the player's own row.
    /// </summary>
    A.SAEAStandardDataContainer<int> rank_ = new A.SAEAStandardDataContainer<int>();
    A.SAEAStandardDataContainer<int> score_ = new A.SAEAStandardDataContainer<int>();

    /// <summary>
    /// Reads the flat myrank object up to its first ObjectEnd, updating the score, play count and
    /// rank labels. It records the previous rank and play count and whether any reward flag is
    /// false. It finishes by setting update_, so the ranking list loads on the next frame.
    /// </summary>
    void LoadMyRank(JsonReader reader)
    {
        bool isReserved = false;

        int playerCount = 0;
        while (reader.Read())
        {
            if ("ObjectEnd" == reader.Token.ToString())
            {
                break;
            }
            else if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "rank"))
                {
                    rank_.SetValue(JsonUtil.GetValueInt(reader));
                }
                else if (JsonUtil.IsPropertyName(reader, "score"))
                {
                    score_.SetValue(JsonUtil.GetValueInt(reader));
                    scoreLabel.text = string.Format("{0:#,###0}", score_.GetValue());
                }
                else if (JsonUtil.IsPropertyName(reader, "rating"))
                {
                    int score = JsonUtil.GetValueInt(reader);
                    score_.SetValue(score);
                    scoreLabel.text = string.Format("{0:#,###0}", score);

                    // The rating goes into one of two shared values, chosen by isPVPNewbie.
                    if(!UserManager.instance.isPVPNewbie)
                        SharedData.myRating = score;
                    else
                        SharedData.myNewbieRating = score;
                }
                else if (JsonUtil.IsPropertyName(reader, "play_cnt"))
                {
                    playCountLabel.text = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "prev_rank"))
                {
                    prev_rank_ = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "prev_play_cnt"))
                {
                    prev_play_cnt_ = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "user_cnt"))
                {
                    playerCount = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "reward_playcnt_yn"))
                {
                    // Any of the three reward flags being false marks a reward as pending, and a
                    // later true flag does not clear it.
                    if (false == JsonUtil.GetValueBoolean(reader))
                    {
                        isReserved = true;
                    }
                }
                else if (JsonUtil.IsPropertyName(reader, "reward_rank_yn"))
                {
                    if (false == JsonUtil.GetValueBoolean(reader))
                    {
                        isReserved = true;
                    }
                }
                else if (JsonUtil.IsPropertyName(reader, "reward_yn"))
                {
                    if (false == JsonUtil.GetValueBoolean(reader))
                    {
                        isReserved = true;
                    }
                }
            }
        }

        int rank = rank_.GetValue();
        // With no rank or no player count the label shows "-" and the top rank tab is checked.
        // Otherwise the share is rounded, e.g. rank 10 of 300 players gives 3.33, which shows as
        // "(3%)".
        if (0 == rank || 0 == playerCount)
        {
            rankStaticLabel.text = Localization.Localize("LOBBY36");
            rankLabel.text = "-";
            topRankCheckbox.isChecked = true;
        }
        else
        {
            rankStaticLabel.text = Localization.Localize("LOBBY36") + " (" + Mathf.Round(rank * 100f / playerCount) + "%)";
            rankLabel.text = string.Format("{0:#,###0}", rank);
        }

        Vector2 size = CommonUtil.CalculatePrintedSize(rankStaticLabel);
        // Places the rank value left of the static caption: the caption's x minus its printed
        // width minus a 9-unit gap, so it follows the caption's length in each language.
        CommonUtil.SetLocalPositionX(rankLabel.gameObject, rankStaticLabel.transform.localPosition.x - size.x - 9);

        // The button appears only when a reward is pending and the player had a previous rank or
        // play count above zero.
        rewardButton.gameObject.SetActive(isReserved && (0 < prev_rank_ || 0 < prev_play_cnt_));
        
        update_ = true;
    }

    /// <summary>
    /// Reads the pvp_info object up to its first ObjectEnd, copying win count and win streak text
    /// as given by the server.
    /// </summary>
    void LoadPVPInfo(JsonReader reader)
    {
        while (reader.Read())
        {
            if ("ObjectEnd" == reader.Token.ToString())
            {
                break;
            }
            else if ("PropertyName" == reader.Token.ToString())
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

    /// <summary>
    /// Builds the reward claim request for the current mode. The reply goes to onSuccessReward.
    /// </summary>
    void ClickReward()
    {
        string szApiUrl = string.Empty;
        switch(mode)
        {
            case GAME_MODE.SURVIVOR:
                szApiUrl = "getsurvivalreward?sid=" + UserManager.instance.myUser.sid;
                break;
            case GAME_MODE.PVP:
                szApiUrl = "getpvpreward?sid=" + UserManager.instance.myUser.sid;
                break;
            case GAME_MODE.BOSS:
                szApiUrl = "getbossreward?sid=" + UserManager.instance.myUser.sid;
                break;
            case GAME_MODE.PVPNEWBIE:
                szApiUrl = "getpvpnewbiereward?sid=" + UserManager.instance.myUser.sid;
                break;
        }
        WWWUtil.instance.Get(szApiUrl, this.gameObject, "onSuccessReward", "LoadTitle");
    }

    void ShowRewardList()
    {

        // Activated before the lookup, because GetComponentInChildren by default skips components
        // on inactive objects.
        rewardList.SetActive(true);

        GamesReward gameRewardList = rewardList.GetComponentInChildren<GamesReward>();
        gameRewardList.SetGamesReward(mode);
    }

    /// <summary>
    /// The button is hidden before the panel is shown. The raw reply, previous rank and play count
    /// are passed on for the panel to display.
    /// </summary>
    void onSuccessReward(string text)
    {
        rewardButton.gameObject.SetActive(false);

        rewardResultPanel.Show(text, prev_rank_, prev_play_cnt_, mode);
    }

    /// <summary>
    /// Callback from TutorialUI. The listed steps leave this screen for the Ready scene.
    /// </summary>
    void OnStepEnd(TutorialData data)
    {
        switch (data.step)
        {
            case 1805:
            case 1905:
            case 2227:
                LobbySceneBase.instance.SwitchScene(LobbyScene.Ready, false);
                break;
        }
    }

    void ToggleRanking(bool isActive)
    {
        // Post-decrement, so with ignoreCnt_ starting at 2 the first two calls only count down (2
        // to 1, then 1 to 0). Each later call sets update_.
        if (0 < ignoreCnt_--) return;

        update_ = true;
    }

    /// <summary>
    /// Chooses the list source from the checkboxes: "around me" or page 1 of the total ranking from
    /// the server, or the friends list built locally. An "around me" request goes from
    /// "getpvpranklist" to "getpvpranklistaroundme?sid=...".
    /// </summary>
    void UpdateList()
    {
        rankList.SendMessage("ClearList");

        if (totalRankCheckbox.isChecked)
        {
            if (myRankCheckbox.isChecked)
            {
                // An unranked player (rank 0) cannot ask for "around me". The list stays empty and
                // only the mode tutorial check runs.
                if (0 < rank_.GetValue())
                {
                    requestState_ = 3;

                    string szApiUrl = packetName + "aroundme?sid=" + UserManager.instance.myUser.sid;

                    WWWUtil.instance.Get(szApiUrl, this.gameObject, "onSuccess", "LoadTitle");
                }
                else
                {
                    rankList.SendMessage("ClearList");

                    switch (mode)
                    {
                        case GAME_MODE.SURVIVOR:
                            if (!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.SURVIVOR))
                                TutorialUI.Show(1900, this.gameObject);
                            break;
                        case GAME_MODE.PVP:
                            if (!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.PVP))
                                TutorialUI.Show(1799, this.gameObject);
                            break;
                        case GAME_MODE.BOSS:
                            if (!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.BOSS))
                                TutorialUI.Show(2220, this.gameObject);
                            break;
                        case GAME_MODE.PVPNEWBIE:
                            if (!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.PVP))
                                TutorialUI.Show(1799, this.gameObject);
                            break;
                    }
                }
            }
            else
            {
                // Switching to the top ranking always restarts at page 1.
                cur_page_ = 1;

                string szApiUrl = packetName + "?sid=" + UserManager.instance.myUser.sid;
                szApiUrl = szApiUrl + "&page=" + cur_page_;
                WWWUtil.instance.Get(szApiUrl, this.gameObject, "onSuccess", "LoadTitle");
            }
        }
        else //friends
        {
            LoadFriendsRankList();
        }
    }

    /// <summary>
    /// Builds the friends ranking without a server call. It adds each accepted friend's score for
    /// the current mode plus the player's own score_, sorts by score descending, and assigns shared
    /// places. It scrolls to the player only when the my rank tab is checked.
    /// </summary>
    void LoadFriendsRankList()
    {
        List<object> rankList = new List<object>();

        UserRankData item;

        int findMeIndex = 0;
        UserData[] friends = UserManager.instance.GetFriendList();
        foreach (var friend in friends)
        {
            // Friends flagged by isKakaoFriend are always included. Other friends only when
            // buddystate is ISFRIEND.
            if (!friend.isKakaoFriend)
            {
                if (friend.buddystate != FRIEND_STATE.ISFRIEND)
                {
                    continue;
                }
            }

            item = new UserRankData();
            item.rank = 0;
            item.nick = friend.nick;
            switch(mode)
            {
                case GAME_MODE.SURVIVOR:
                    item.score = friend.score;
                    break;
                case GAME_MODE.PVP:
                    item.score = friend.rating;
                    break;
                case GAME_MODE.BOSS:
                    item.score = friend.boss_score;
                    break;

                case GAME_MODE.PVPNEWBIE:
                    item.score = friend.rating;
                    break;
            }
            item.usn = (int)friend.usn;
            item.character = friend.character;	
            item.img_url = friend.kakaoUserData.profile_image_url;
            rankList.Add(item);
        }

        item = new UserRankData();
        item.nick = UserManager.instance.myUser.nick;
        item.score = score_.GetValue();
        item.usn = (int)UserManager.instance.myUser.usn;
        // The player's row is appended last and then sorted with the friends, so its final index
        // is found after sorting.
        item.character = UserManager.instance.GetSelectedCharacter(1);	
        item.img_url = UserManager.instance.myUser.kakaoUserData.profile_image_url;
        rankList.Add(item);

        rankList.Sort(SortFunction);


        // Equal scores share a place and the next score skips ahead. Scores 500, 500, 300 get
        // places 1, 1, 3: place moves 0 to 1, count grows to 2 on the tie, then place moves 1+2 =
        // 3.
        int place = 0;
        int count = 1;
        int sameRank = -1;
        for (int n = 0; n < rankList.Count; ++n)
        {
            item = (UserRankData)rankList[n];

            if (item.score != sameRank)
            {
                place += count;
                sameRank = item.score;
                count = 1;
            }
            else
            {
                count += 1;
            }

            item.rank = place;

            if (UserManager.instance.IsMyUsn(item.usn))
            {
                findMeIndex = n;
            }
        }

        this.rankList.SendMessage("UpdateList", rankList);

        if (myRankCheckbox.isChecked)
        {
            float percent = 0;
            if (2 <= rankList.Count)
            {
                percent = (float)findMeIndex / (float)(rankList.Count - 1);
            }
            this.rankList.SendMessage("ScrollTo", percent);
        }
    }

    /// <summary>
    /// Orders higher scores first and returns 0 on ties. List.Sort is not stable, so tied rows may
    /// appear in any order, though the rank loop still gives them one place.
    /// </summary>
    static int SortFunction(object o1, object o2)
    {
        UserRankData a = (UserRankData)o1;
        UserRankData b = (UserRankData)o2;

        if(a.score > b.score)
            return -1;

        if(a.score < b.score)
            return 1;

        return 0;
    }

    

    /// <summary>
    /// Runs only past page 1, with no list request in flight and the total ranking shown.
    /// requestState_ 1 makes the reply scroll to the end of the earlier page.
    /// </summary>
    public void SendRequestPrevPage()
    {
        if (cur_page_ <= 1) return;

        if (requestState_ != 0) return;

        if (!totalRankCheckbox.isChecked) return;

        requestState_ = 1;

        cur_page_--;

        string szApiUrl = packetName + "?sid=" + UserManager.instance.myUser.sid;
        szApiUrl = szApiUrl + "&page=" + cur_page_;
        WWWUtil.instance.Get(szApiUrl, this.gameObject, "onSuccess", "LoadTitle");
    }

    /// <summary>
    /// Has no upper page limit here. The reply's "page" value resets cur_page_ to what the server
    /// actually returned.
    /// </summary>
    public void SendRequestNextPage()
    {
        if (requestState_ != 0) return;

        if (!totalRankCheckbox.isChecked) return;

        requestState_ = 2;

        cur_page_++;

        string szApiUrl = packetName + "?sid=" + UserManager.instance.myUser.sid;
        szApiUrl = szApiUrl + "&page=" + cur_page_;
        WWWUtil.instance.Get(szApiUrl, this.gameObject, "onSuccess", "LoadTitle");
    }

    int ignoreCnt_ = 2;

    /// <summary>
    /// Downloads the player's profile image once. An invalid URL ends the coroutine without setting
    /// profileLoaded_, so a later list refresh tries again.
    /// </summary>
    IEnumerator LoadProfileImage()
    {
        string url = UserManager.instance.myUser.kakaoUserData.profile_image_url;
        if (!ImageCacheLoader.IsValidURL(url))
        {
            yield break;
        }

        WWW www = new WWW(url);
        yield return www;

        profileTexture.mainTexture = www.texture;

        profileLoaded_ = true;
    }

    /// <summary>
    /// A non-empty notice blocks the mode and returns to the previous scene on OK. Otherwise the
    /// player's rank is requested for the variant chosen by isPVPNewbie.
    /// </summary>
    void onServerInfo(string text)
    {
        // The server info is stored first so that pvp_notice reflects this reply before it is
        // checked.
        ServerInfo.UpdatePVPInfo(text);

        if (string.IsNullOrEmpty(ServerInfo.pvp_notice) && !UserManager.instance.isPVPNewbie)
        {
            string szApiUrl = "getpvprank?sid=" + UserManager.instance.myUser.sid;

            WWWUtil.instance.Get(szApiUrl, this.gameObject, "onSuccessMyData", "LoadTitle");
        }
        else if (string.IsNullOrEmpty(ServerInfo.pvp_notice) && UserManager.instance.isPVPNewbie)
        {
            string szApiUrl = "getpvpnewbierank?sid=" + UserManager.instance.myUser.sid;

            WWWUtil.instance.Get(szApiUrl, this.gameObject, "onSuccessMyData", "LoadTitle");
        }
        else
        {
            PopupUI.instance.ShowOk(ServerInfo.pvp_notice, this.gameObject, "MoveToPrev");
        }
    }

    /// <summary>
    /// OK handler for the notice popup shown by onServerInfo.
    /// </summary>
    void MoveToPrev()
    {
        LobbySceneBase.instance.SwitchToPrevScene();
    }

    /// <summary>
    /// Reads the honor change reply. "msg_type" shows a reward popup of that type, and "honor_pnt"
    /// replaces the stored honor, which UpdateTime shows within a second in boss mode.
    /// </summary>
    void onSuccessChangeHonor(string text)
    {
        JsonReader reader = new JsonReader(text);

        while (reader.Read())
        {
            if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "msg_type"))
                {
                    int type = JsonUtil.GetValueInt(reader);

                    RewardItemUI.ShowItemId((REWARD_TYPE)type, 0, Localization.Localize("REWARDNAME7"), null, string.Empty);
                }
                else if (JsonUtil.IsPropertyName(reader, "honor_pnt"))
                {
                    UserManager.instance.myUser.honor = JsonUtil.GetValueInt(reader);
                }
            }
        }
    }

    /// <summary>
    /// Switches to the Games scene and then announces PVP through the event manager, so
    /// OnSelectMode on a registered listener runs SetModeData.
    /// </summary>
    void ClickPVP()
    {
        if (null != LobbySceneBase.instance)
        {
            LobbySceneBase.instance.SwitchScene(LobbyScene.Games, false);
        }

        CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_GAME_MODE);
        // Cleared before dispatch so that onServerInfo requests the regular PVP rank, not the
        // newbie one.
        UserManager.instance.isPVPNewbie = false;
        evt.arguments.Add("param", GAME_MODE.PVP);
        SingletonMono<EventManager>.Instance.dispatchEvent(evt);
    }
}
