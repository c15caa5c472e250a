/*
 * Drives the stage result screen. Awake registers the static instance and hides the screen.
 * SavePrevExp must run before Show so the character slots start from the experience held before
 * the stage. Show fills in the time, character slots and rewards and starts the coin count-up. For
 * a cleared stage it also requests the server's clear time, and onSuccess uses the reply to show a
 * new record badge. Failed stages show a random tip instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public class StageResult : MonoBehaviour
{
    public static StageResult instance;

    public UILabel timeLabel;
    public UILabel coinLabel;
    public UITexture newRecordTexture;
    public UISprite expWarning;
    public StageResultCharacterSlot[] characterSlots;
    public StageResultCharacterInfo[] rewardItems;
    public UIButton[] nextStageButton;
    public GameObject successObj;
    public GameObject failObj;
    public UILabel failTipLabel;
    public UITexture failTipTexture;

    public int prevExp1 = 0;
    public int prevExp2 = 0;
    public int prevExp3 = 0;

    private float audioDelay_ = 0;

    void Awake()
    {
        // Set before the object is hidden so other code can reach the screen while it is inactive.
        instance = this;

        gameObject.SetActive(false);
    }

    void Start()
    {
        // Event stages hide both buttons. Normal stages hide index 0 after clearing the final
        // stage and index 1 after failing stage 0.
        if(false == SharedData.IsEventStage())
        {
            if (LevelScoreData.instance.isCleared)
            {
                if (CommonUtil.IsFinalStage(SharedData.stageIndex))
                {
                    nextStageButton[0].gameObject.SetActive(false);
                }
            }
            else
            {
                if (0 == SharedData.stageIndex)
                {
                    nextStageButton[1].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            nextStageButton[0].gameObject.SetActive(false);
            nextStageButton[1].gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Keeps counting down without a floor; PlayLevelupAudio uses it as a cooldown.
        audioDelay_ -= Time.deltaTime;
    }
    
    public void SavePrevExp()
    {
        // Each of slots 1 to 3 is read on its own; an empty slot keeps the value saved before.
        CharacterData data = UserManager.instance.GetSlotCharacterData(1);
        if (null != data)
        {
            prevExp1 = data.exp;
        }

        data = UserManager.instance.GetSlotCharacterData(2);
        if (null != data)
        {
            prevExp2 = data.exp;
        }

        data = UserManager.instance.GetSlotCharacterData(3);
        if (null != data)
        {
            prevExp3 = data.exp;
        }
    }

    public void Show(List<StageResultRewardData> receiveList)
    {
        gameObject.SetActive(true);
        // Rounds to whole seconds, the same rounding onSuccess uses when it compares against the
        // server record.
        int elapsedTimeSec = Mathf.RoundToInt(LevelScoreData.instance.elapsedTime);

        timeLabel.text = TimerManager.GetTimeString(elapsedTimeSec);
        
        // Hell mode and event stages show the experience warning instead of filling the character
        // slots.
        if(GameMode.Hell != SharedData.GetGameMode())
        {
            if(false == SharedData.IsEventStage())
            {
                expWarning.gameObject.SetActive(false);
                characterSlots[0].SetData(UserManager.instance.myUser.csn, prevExp1);
                // When slot 2 is empty, the slot 3 character moves up into the second display
                // slot.
                if(0 != UserManager.instance.myUser.slot2csn)
                {
                    characterSlots[1].SetData(UserManager.instance.myUser.slot2csn, prevExp2);
                    characterSlots[2].SetData(UserManager.instance.myUser.slot3csn, prevExp3);
                }
                else
                {
                    characterSlots[1].SetData(UserManager.instance.myUser.slot3csn, prevExp3);
                }
            }
            else
            {
                expWarning.gameObject.SetActive(true);
            }
        }
        else
        {
            expWarning.gameObject.SetActive(true);
        }

        // reward item
        for (int i = 0; i < rewardItems.Length; ++i)
        {
            rewardItems[i].Hide();
        }

        // receiveList must be no longer than rewardItems, which are indexed directly.
        for (int i = 0; i < receiveList.Count; ++i)
        {
            rewardItems[i].Show(receiveList[i]);
        }

        // A single reward is centred by moving it to x 0.
        if (1 == receiveList.Count)
        {
            CommonUtil.SetLocalPositionX(rewardItems[0].gameObject, 0);
        }

        StartCoroutine("UpdateRoutine");

        if(LevelScoreData.instance.isCleared)
        {
            // Asks the server for its recorded clear time for this stage; onSuccess handles the
            // reply.
            string paramString = "getdungeoncleartime?sid=" + UserManager.instance.myUser.sid;
            paramString += "&stage=" + SharedData.stageIndex;

            WWWUtil.instance.Get(paramString, gameObject, "onSuccess", "LoadTitle");
        }

        successObj.SetActive(LevelScoreData.instance.isCleared);
        failObj.SetActive(false == LevelScoreData.instance.isCleared);

        if(false == LevelScoreData.instance.isCleared)
        {
            UpdateFailTip();
        }
    }

    void UpdateFailTip()
    {
        // The integer Range excludes its maximum, so tips 1 to 4 are possible. The index picks
        // both the tip texture and its matching text.
        int tipIndex = UnityEngine.Random.Range(1, 5);
        CommonUtil.SetTexture(failTipTexture, AssetBundleLoader.Load("ui/localization/etc/FailTip" + tipIndex + ".png", typeof(Texture)) as Texture);
        failTipLabel.text = Localization.Localize("FAILTIP" + tipIndex);
    }

    IEnumerator UpdateRoutine()
    {
        int prevCoin = 0;
        int targetCoin = LevelScoreData.instance.coin;
        float lerpTime = 0f;

        coinLabel.text = "0";
        yield return new WaitForSeconds(0.5f);

        // record sound
        AudioManager.PlaySFX("record_count");

        while (lerpTime < 1f)
        {
            // Advances by half of deltaTime, so after the 0.5 second wait the count from 0 to the
            // coin total takes about 2 seconds.
            lerpTime += Time.deltaTime * 0.5f;
            // Adds digit group separators, e.g. 12345 shows as 12,345.
            coinLabel.text = string.Format("{0:#,###0}", (int)Mathf.Lerp(prevCoin, targetCoin, lerpTime));
            yield return 0;
        }
    }

    // 새로운 기록이 나왔을 때만 출력을 하도록 체크 함수
    void onSuccess(String text)
    {
        // Looks for the myrecord object and compares its sec value with this run's rounded time. A
        // match shows the badge and plays the record sound. It returns after the first sec found,
        // whether or not the values match.
        JsonReader reader = new JsonReader(text);
        while (reader.Read())
        {
            if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "myrecord"))
                {
                    while (reader.Read())
                    {
                        if (true == JsonUtil.IsObjectEndToken(reader))
                        {
                            break;
                        }

                        if (true == JsonUtil.IsPropertyToken(reader))
                        {
                            if (JsonUtil.IsPropertyName(reader, "sec"))
                            {
                                int elapsedTimeSec = Mathf.RoundToInt(LevelScoreData.instance.elapsedTime);

                                int serverTime = JsonUtil.GetValueInt(reader);
                                if (elapsedTimeSec == serverTime)
                                {
                                    newRecordTexture.gameObject.SetActive(true);
                                    AudioManager.PlaySFX("record_best", 2.5f);
                                }

                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    public void PlayLevelupAudio()
    {
        // Calls within 0.5 seconds of the last played sound are ignored, so level-ups that come
        // together play the sound once.
        if (audioDelay_ > 0f) return;

        audioDelay_ = 0.5f;

        AudioManager.PlaySFX("level up");
    }

    void OnStepEnd(TutorialData data)
    {
    }
}
