using UnityEngine;
using System.Collections;
using LitJson;
using System.Text;

public class LevelResultUIPanel : MonoBehaviour
{
    public UILabel bestScoreLabel;
    public UILabel roundLabel;
    public UILabel scoreLabel;
    public UILabel playCountLabel;
    public UILabel coinLabel;
    public UISprite coinSprite;
    public UITexture bestTexture;
    public UIPanel panelObject;
    public UIPanel stageClearPanel;
    public StageResultRewardMain stageRewardPanel;
    public BossLevelResultPanel bossResultPanel;
    public UICamera _HUDCamera;

    int prevStage_;


    /// <summary>
    /// Starts hidden, so Start and the result sequence only run once something activates this
    /// panel.
    /// </summary>
    private void Awake()
    {
        this.gameObject.SetActive(false);
        stageClearPanel.gameObject.SetActive(false);
        panelObject.gameObject.SetActive(false);
        bestTexture.gameObject.SetActive(false);
        stageClearPanel.gameObject.SetActive(false);
        stageRewardPanel.gameObject.SetActive(false);
        bossResultPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Freezes score tracking and blocks HUD input so the finished level can't be touched behind
    /// the result screen.
    /// </summary>
    void Start()
    {
        LevelScoreData.instance.enabled = false;
        TutorialUI.HideDesc();
        ChatUI.ShowList(false);
        _HUDCamera.EnableCollision(false);

        StartCoroutine("WaitRoutine");

    }

    /// <summary>
    /// The first 2 s wait runs at whatever time scale the level left. The scale is reset to 1
    /// before the banner, so the 4.5 s wait is true length.
    /// </summary>
    IEnumerator WaitRoutine()
    {
        VibrationManager.Vibrate();
        AudioManager.StopBGM();
        yield return new WaitForSeconds(2.0f);

        Time.timeScale = 1.0f;
        ShowClearPanel(stageClearPanel);

        yield return new WaitForSeconds(4.5f);
        // The tutorial shows fixed reward data and never reports the result to the server.
        if (true == SharedData.IsTutorial())
        {
            AudioManager.PlaySFX("reward");
            stageRewardPanel.TutorialSetData(1006);
            yield break;
        }
        
        SendGameOver();
    }

    /// <summary>
    /// Builds the report query. Boss mode uses bossend, a cleared level uses gameover, and anything
    /// else uses gameoverfailed, each followed by the shared sid, gamekey, coin and count fields.
    /// </summary>
    void SendGameOver()
    {
        StringBuilder sb = new StringBuilder(100);
        sb.Append((GameMode.Boss == SharedData.GetGameMode()) ?  "bossend?sid=" : LevelScoreData.instance.isCleared == true ? "gameover?sid=" : "gameoverfailed?sid=").Append(UserManager.instance.myUser.sid)
                    .Append("&gamekey=").Append(SharedData.gameKey)
                    .Append("&coin=").Append(LevelScoreData.instance.coin)
                    .Append("&chestopencnt=").Append(LevelScoreData.instance.chestOpenCount)
                    .Append("&tagcnt=").Append(LevelScoreData.instance.tagCount);

        if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell)
        {
            sb.Append("&exp=").Append(SharedData.stageExp);
            sb.Append("&autoplay=").Append(LevelScoreData.instance.autoPlayUsed == true ? "1" : "0");
            sb.Append("&halloween=").Append(LevelScoreData.instance.eventMobKillCount);
            // Clear time is only sent for a cleared level.
            if (LevelScoreData.instance.isCleared == true)
                sb.Append("&cleartime=").Append(LevelScoreData.instance.elapsedTime);
        }
        else if (SharedData.GetGameMode() == GameMode.Survivor)
        {
            // Points are base plus bonus, e.g. 1200 + 300 sends 1500.
            sb.Append("&points=").Append(LevelScoreData.instance.baseScore + LevelScoreData.instance.bonusScore);
            sb.Append("&round=").Append(LevelRoundData.instance.GetCurrentRound());
        }
        else if (GameMode.Boss == SharedData.GetGameMode())
        {
            sb.Append("&points=").Append(LevelScoreData.instance.baseScore + LevelScoreData.instance.bonusScore);
        }

        // The reply handler is passed by name, so OnSuccess must keep that exact name.
        WWWUtil.instance.Get(sb.ToString(), this.gameObject, "OnSuccess", "LoadTitle");
    }

    /// <summary>
    /// Every mode other than Survivor and Boss, PvP included, is parsed as a stage result.
    /// </summary>
    void OnSuccess(string text)
    {

        if (SharedData.GetGameMode() == GameMode.Survivor)
        {
            AudioManager.PlaySFX("reward");
            SetSurvivorResult(text);
        }
        else if (GameMode.Boss == SharedData.GetGameMode())
        {
            AudioManager.PlaySFX("reward");
            SetBossResult(text);
        }
        else
        {
            SetStageResult(text);
        }
    }

    /// <summary>
    /// Reads the reply as a flat token stream. Each known property consumes its value, and every
    /// other token is passed over.
    /// </summary>
    private void SetStageResult(string text)
    {
        // Called before any account field is overwritten by the reply.
        StageResult.instance.SavePrevExp();

            long now = 0;
            long lifecharge = 0;
            int addcoin = 0;

            JsonReader reader = new JsonReader(text);

        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "life"))
            {
                UserManager.instance.myUser.life = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "coin"))
            {
                UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "cash"))
            {
                UserManager.instance.myUser.cash = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "addcoin"))
            {
                addcoin = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "now"))
            {
                now = JsonUtil.GetValueLong(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "lifecharge"))
            {
                lifecharge = JsonUtil.GetValueLong(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "unread_msg_cnt"))
            {
                UserManager.instance.myUser.unread_msg = JsonUtil.GetValueInt(reader);
                continue;
            }

            // updatecharacter is an array of objects. Each ObjectEnd commits the csn and exp read
            // so far, so a missing field keeps the previous object's value.
            if (JsonUtil.IsPropertyName(reader, "updatecharacter"))
            {
                int csn = 0; int expOffset = 0;
                while (reader.Read())
                {
                    if ("ArrayEnd" == reader.Token.ToString())
                    {
                        break;
                    }
                    else if ("ObjectEnd" == reader.Token.ToString())
                    {
                        UserManager.instance.UpdateCharacterData(csn, expOffset);
                    }
                    else if ("PropertyName" == reader.Token.ToString())
                    {
                        if (JsonUtil.IsPropertyName(reader, "csn"))
                            csn = JsonUtil.GetValueInt(reader);
                        else if (JsonUtil.IsPropertyName(reader, "exp"))
                            expOffset = JsonUtil.GetValueInt(reader);
                    }
                }
                continue;
            }

            if(JsonUtil.IsPropertyName(reader, "mission_list"))
            {
                MissionManager.UpdateMissionList(reader, true, true);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "dropitemlist"))
            {
                stageRewardPanel.SetData(reader);
                continue;
            }

            if(JsonUtil.IsPropertyName(reader, "maxlv_list"))
            {
                A.CharacterTable.SetMaxLvOpenList(reader);
            }


        }


        // Applied after the loop because now and lifecharge may arrive in any order.
        TimerManager.instance.SetupLifeChargeTimer(now, lifecharge);

        if (LevelScoreData.instance.isCleared)
        {
            UnlockNextStage();
        }
        else
        {
            // A failed level keeps the stored stage and shows the result with an empty reward list.
            prevStage_ = UserManager.instance.myUser.stage;
            StageResult.instance.Show(new System.Collections.Generic.List<StageResultRewardData>());
        }
        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
        NMLog.GameEnd(addcoin, 1);

    }

    /// <summary>
    /// Keeps the stage from before this clear, so the click handlers can tell whether progress
    /// advanced. Event stages never raise the stored stage.
    /// </summary>
    void UnlockNextStage()
    {
        prevStage_ = UserManager.instance.myUser.stage;
        if (SharedData.stageIndex > UserManager.instance.myUser.stage)
        {
            if (!SharedData.IsEventStage())
            {
                UserManager.instance.myUser.stage = SharedData.stageIndex;
            }

            // The final stage of a theme above 10000 announces the next theme, except for Hero. A
            // next theme of Unknown or Nature is not announced.
            if(SharedData.stageIndex > 10000 && CommonUtil.IsFinalStageInTheme(SharedData.stageIndex, CommonUtil.GetStageTheme(SharedData.stageIndex)) && CommonUtil.GetStageTheme(SharedData.stageIndex) != StageTheme.Hero)
            {
                StageTheme theme = CommonUtil.GetNextStageTheme(SharedData.stageIndex);
                if(theme != StageTheme.Unknown && theme != StageTheme.Nature)
                {
                    SharedData.unlockedStageTheme = theme;
                    SharedData.clearRewardNoticeType = ClearRewardNoticeType.Reward;
                }
            }
            else
            {
                if (CheckClearReward())
                {
                    SharedData.clearRewardNoticeType = ClearRewardNoticeType.Notify;
                }
            }
        }
    }

    /// <summary>
    /// Stages 1, 5 and 10 of a theme carry a clear reward. Hero never does, and Nature only does at
    /// stage 10.
    /// </summary>
    bool CheckClearReward()
    {
        int stageNum = CommonUtil.GetStageNum(SharedData.stageIndex);
        StageTheme prevTheme = CommonUtil.GetStageTheme(SharedData.stageIndex);

        if (prevTheme == StageTheme.Hero)
            return false;

        if (prevTheme == StageTheme.Nature)
        {
            if (stageNum == 1 || stageNum == 5)
                return false;
        }

        if (stageNum == 1 || stageNum == 5 || stageNum == 10)
            return true;

        return false;

    }

    void SetSurvivorResult(string text)
    {
        panelObject.gameObject.SetActive(true);

        JsonReader reader = new JsonReader(text);

        bool recordBroken = false;

        int points = 0, addcoin = 0, playcount = 0;

        while (reader.Read())
        {
            // The scoreboard array is skipped by reading up to its ArrayEnd.
            if (JsonUtil.IsPropertyName(reader, "scoreboard"))
            {
                while (reader.Read())
                {
                    if ("ArrayEnd" == reader.Token.ToString())
                        break;
                }
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "record-broken?"))
            {
                recordBroken = JsonUtil.GetValueBoolean(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "points"))
            {
                points = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "coin"))
            {
                UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "cash"))
            {
                UserManager.instance.myUser.cash = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "addcoin"))
            {
                addcoin = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "play_cnt"))
            {
                playcount = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "unread_msg_cnt"))
            {
                UserManager.instance.myUser.unread_msg = JsonUtil.GetValueInt(reader);
                continue;
            }

            if(JsonUtil.IsPropertyName(reader, "mission_list"))
            {
                MissionManager.UpdateMissionList(reader, true, true);
            }
        }

        // The best score only changes when the server flags a new record.
        if (recordBroken)
        {
            UserManager.instance.myUser.bestscore = points;
            AudioManager.PlaySFX("record_best", 2.5f);
            bestTexture.gameObject.SetActive(true);
        }

        // The "#,###0" format gives 12345 as "12,345" and 0 as "0".
        bestScoreLabel.text = string.Format("{0:#,###0}", UserManager.instance.myUser.bestscore);
        roundLabel.text = LevelRoundData.instance.GetCurrentRound().ToString();
        scoreLabel.text = string.Format("{0:#,###0}", points);
        playCountLabel.text = playcount.ToString();
        coinLabel.text = string.Format("{0:#,###0}", addcoin);

		// Places the coin icon 20 units left of the label's printed width. With the label at x 300
		// and 80 wide, the icon goes to 200.
		Vector2 v2=CommonUtil.CalculatePrintedSize(coinLabel);
		Vector3 v3=coinSprite.transform.localPosition;
		v3.x=coinLabel.transform.localPosition.x-v2.x-20.0f;
		coinSprite.transform.localPosition=v3;

        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Survivor;
        NMLog.GameEnd(addcoin, 1);
    }

    void SetBossResult(string text)
    {
        bossResultPanel.gameObject.SetActive(true);
        UserManager.instance.ParseRewardInfoList(text); // the totals it carries: the honor the raid added

        JsonReader reader = new JsonReader(text);

        int playcount = 0, points = 0;
        int totalpoint = 0;
        float totalPlayTime = 0;

        while (reader.Read())
        {
            // now is matched and ignored. Its value token is then passed over by the loop.
            if (JsonUtil.IsPropertyName(reader, "now"))
            {
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "unread_msg_cnt"))
            {
                UserManager.instance.myUser.unread_msg = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "play_cnt"))
            {
                playcount = JsonUtil.GetValueInt(reader);
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "points"))
            {
                points = JsonUtil.GetValueInt(reader);
                continue;
            }
        }

        // The game point shown is the local base score without bonus, while the total comes from
        // the server.
        totalpoint = LevelScoreData.instance.baseScore;
        totalPlayTime = ((LevelManager_Boss)LevelManager.instance).ElapsedPlayTime;
        // For example, 125.7 s shows as 02:05.
        int minute = (int)(totalPlayTime / 60.0f);
        int second = (int)(totalPlayTime % 60.0f);

        bossResultPanel._gamePoint.text = totalpoint.ToString();
        bossResultPanel._playTime.text = string.Format("{0:00}:{1:00}", minute, second);
        bossResultPanel._totalPlayCount.text = playcount.ToString();
        bossResultPanel._totalPoint.text = points.ToString();

        NMLog.GameEnd(0, 1);
    }

    /// <summary>
    /// When this clear raised the stored stage on a reward milestone, the player goes to the plain
    /// dungeon screen instead of a replay.
    /// </summary>
    void ClickReplay()
    {
        if (prevStage_ != UserManager.instance.myUser.stage)
        {
            if (CheckClearReward())
            {
                SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
                ExitGame();
                return;
            }
        }
        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon_Replay;
        ExitGame();
    }

    /// <summary>
    /// A cleared level goes to the next stage unless the clear raised progress on a theme's final
    /// stage or a reward milestone. A failed level goes back one.
    /// </summary>
    void ClickNext()
    {
        if (LevelScoreData.instance.isCleared)
        {
            int stageIndex = SharedData.stageIndex;
            if (prevStage_ != UserManager.instance.myUser.stage)
            {
                if (CommonUtil.IsFinalStageInTheme(stageIndex, CommonUtil.GetStageTheme(stageIndex)))
                {
                    SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
                    ExitGame();
                    return;
                }
            }
            if (prevStage_ != UserManager.instance.myUser.stage)
            {
                if (CheckClearReward())
                {
                    SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
                    ExitGame();
                    return;
                }
            }
            SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon_Next;
        }
        else
        {
            SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon_Prev;
        }

        ExitGame();
    }

    void ClickManage()
    {
        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Manage;
        ExitGame();
    }

    void ClickShop()
    {
        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Shop;
        ExitGame();
    }

    /// <summary>
    /// The checks run in order, and the first match wins. In Boss mode the lobby choice always
    /// becomes Boss, whichever button was pressed.
    /// </summary>
    void ExitGame()
    {
        // This popup resumes through MoveToSurvivor or LocalUser by name. Those methods must keep
        // their names.
        if (LevelScoreData.instance.isCleared && UserManager.instance.CheckCharacter(1) == false && prevStage_ == 10109 && UserManager.instance.myUser.stage == 10110)
        {
            PopupUI.instance.ShowSurvivorEvent(this.gameObject, "MoveToSurvivor", "LocalUser");
            return;
        }

        // The LOBBY35 popup continues to LocalUser once it is dismissed.
        if (SharedData.GetGameMode() == GameMode.Survivor && UserManager.instance.CheckCharacter(1) == false && LevelRoundData.instance.GetCurrentRound() >= 6)
        {
            panelObject.gameObject.SetActive(false);
            PopupUI.instance.ShowOk(Localization.Localize("LOBBY35"), this.gameObject, "LocalUser");
        }else if(GameMode.Boss == SharedData.GetGameMode())
        {
            MoveToBoss();
        }
        else
            LocalUser();
    }

    void MoveToSurvivor()
    {
        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Survivor;
        LocalUser();
    }

    void MoveToBoss()
    {
        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Boss;
        LocalUser();
    }

    void MoveToReview()
    {
        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Survivor;
        LocalUser();
    }

    /// <summary>
    /// Starts the return chain: local user, then friends, then sample friends, then the mission
    /// list, then the event reward in Survivor only, then fade out.
    /// </summary>
    void LocalUser()
    {
        ProgressUI.instance.Show();
        AndroidManager.instance.KakaoLocalUser(false, this.gameObject);
    }

    void onLocalUserComplete(string result)
    {
        UserManager.instance.ParseLocalUser(new JsonReader(result), false);
    }

    /// <summary>
    /// An error still moves on to the sample friend list, so the chain never stops here.
    /// </summary>
    void onLocalUserError(string result)
    {
        UserManager.instance.RequestGetFriendsList(this.gameObject, "onSuccessFriendList");
    }

    void onFriendsComplete(string result)
    {
        UserManager.instance.ParseFriends(result);
        UserManager.instance.RequestGetFriendsList(this.gameObject, "onSuccessFriendList");
    }

    void onFriendsError(string result)
    {
        UserManager.instance.RequestGetFriendsList(this.gameObject, "onSuccessFriendList");
    }

	void onSuccessFriendList(string text)
    {
        UserManager.instance.ParseFriendList(text);

        string url = "getmissionlist?sid=" + UserManager.instance.myUser.sid;
        WWWUtil.instance.Get(url, this.gameObject, "onSuccessMissionList", "LoadTitle");
    }

    void onSuccessMissionList(string text)
    {
        MissionManager.UpdatePongMissionList(text);
        if(SharedData.GetGameMode() == GameMode.Survivor)
        {
            string url = "geteventreward?sid=" + UserManager.instance.myUser.sid;
            WWWUtil.instance.Get(url, this.gameObject, "onSuccessEventReward", "LoadTitle");
        }
        else
        {
            this.gameObject.SetActive(false);
            LevelUIManager.instance.FadeOut();
        }
    }

    void onSuccessEventReward(string text)
    {
        UserManager.instance.ParseRewardInfoList(text);
        this.gameObject.SetActive(false);
        LevelUIManager.instance.FadeOut();
    }

    /// <summary>
    /// Activation and the title sprite always use stageClearPanel, while the argument only supplies
    /// the tweens.
    /// </summary>
    void ShowClearPanel(UIPanel panel)
    {
        stageClearPanel.gameObject.SetActive(true);
        if (LevelScoreData.instance.isCleared)
        {
            AudioManager.PlaySFX("stage clear");
        }
        else
        {
            // Effect autoplay is turned off on failure.
            CustomEffectComponent cec = GetComponentInChildren<CustomEffectComponent>();
            cec.autoPlay = false;
            AudioManager.PlaySFX("Stage_BGM_Failed");
        }
        // Inactive children are included so a hidden title sprite is still found. Only the first
        // sprite whose name contains "game_clear" is changed.
        UISprite[] uis = stageClearPanel.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite ui in uis)
        {
            if (ui.name.Contains("game_clear"))
            {
                if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell)
                {
                    if (LevelScoreData.instance.isCleared)
                    {
                        ui.spriteName = "tit_end_1";
                    }
                    else
                    {
                        ui.spriteName = "tit_end_3";
                    }
                }
                else if (SharedData.GetGameMode() == GameMode.PvP)
                {
                    if (LevelScoreData.instance.isCleared)
                    {
                        ui.spriteName = "tit_end_4";
                    }
                    else if(LevelManager.instance.GetResult() >= 0|| LevelScoreData.instance.isDrawed)
                    {
                        ui.spriteName = "tit_end_6";
                    }
                    else
                    {
                        ui.spriteName = "tit_end_5";
                    }
                }
                else if (SharedData.GetGameMode() == GameMode.Boss)
                {
                    ui.spriteName = "tit_end_9";
                }
                else
                {
                    ui.spriteName = "tit_end_2";
                }
                // Resizes the sprite to the new image's native size, since the titles differ in
                // size.
                ui.MakePixelPerfect();
                break;
            }
        }

        TweenPosition[] tps = panel.GetComponentsInChildren<TweenPosition>(true);
        foreach (TweenPosition tp in tps)
        {
            if (tp.from.x < 0)
                tp.from.x = -Screen.width - 200.0f;
            else
                tp.from.x = Screen.width + 200.0f;

            if (tp.to.x < 0)
                tp.to.x = -Screen.width - 200.0f;
            else
                tp.to.x = Screen.width + 200.0f;

            tp.Reset();
            tp.Play(true);
        }
    }
}
