/*
 * Shows one message row: the localized description, the sender or reward name, the icons, and a
 * countdown that removes the row when it runs out. Setting data is the only entry point. It
 * redraws the status and sender icons, then builds the text for the message's send type and
 * restarts the countdown coroutine. Clicking the row opens a web page for notices, or opens the
 * character gacha UI for character-ticket rewards. Any other message is reported straight to the
 * parent object as read. Both reading and timing out go to the parent through SendMessage,
 * carrying the message's sn.
 */
using System.Collections;
using UnityEngine;

public class MessageListSlot : MonoBehaviour
{
    public UILabel descLabel;
    public UILabel timeLabel;
    public UISprite iconSprite;
    public UISprite systemIconSprite;
    public UISprite rewardSprite;

    private MessageData data_;
    /// <summary>
    /// Assigning goes through SetData, which stores the value and redraws the row at once; reading
    /// returns the stored value with no side effects.
    /// </summary>
    public MessageData data
    {
        get { return data_; }
        set
        {
            SetData(value);
        }
    }
    private void SetData(MessageData data)
    {
        data_ = data;
        UpdateUI();
    }

    /// <summary>
    /// UpdateStatusUI runs first and sets rewardSprite from the reward type; the LUCKYBOX,
    /// LUCKYBOX_GRADE1 and plain character branches below overwrite that sprite again.
    /// </summary>
    private void UpdateUI()
    {
        UpdateStatusUI();
        UpdateSendUI();

        // The template is chosen by send type; each branch fills its own arguments, and a final
        // Format further down applies data.qty.
        string textFormat = Localization.Localize("MESSAGETYPE" + data.send_type);
        if (data.send_type == (int)MESSAGE_TYPE.ADMIN)
        {
            // Admin messages get two arguments: the sender name from GetName and a localized
            // string keyed by msg_type. The icon takes its sprite name from send_ctype.
            textFormat = string.Format(textFormat, GetName(), Localization.Localize("MESSAGE" + data.msg_type));
            iconSprite.gameObject.SetActive(true);
            iconSprite.spriteName = data.send_ctype.ToString();
        }
        else if (data.send_type == (int)MESSAGE_TYPE.WITHDRAW)
        {
            textFormat = string.Format(textFormat, A.CharacterTable.GetName(data.char_id));
            iconSprite.gameObject.SetActive(false);
        }
        else if (data.send_type == (int)MESSAGE_TYPE.NOTICE)
        {
            iconSprite.gameObject.SetActive(false);
        }
        else if (data.send_type == (int)MESSAGE_TYPE.LUCKYBOX)
        {
            if (data.msg_type == (int)REWARD_TYPE.REWARD_CHARACTER)
            {
                textFormat = string.Format(textFormat, A.CharacterTable.GetName(data.msg_value));
                iconSprite.gameObject.SetActive(true);
                iconSprite.spriteName = data.msg_value.ToString();
            }
            else if (data.msg_type == (int)REWARD_TYPE.REWARD_EQUIP)
            {
                textFormat = string.Format(textFormat, EquipDataManager.GetEquipName(data.msg_value));
                iconSprite.gameObject.SetActive(false);
            }
            else
            {
                textFormat = string.Format(textFormat, Localization.Localize("MESSAGE" + data.msg_type));
                iconSprite.gameObject.SetActive(false);
            }

            CommonUtil.SetSprite(rewardSprite, CommonUtil.GetRewardSpriteName((REWARD_TYPE)data.msg_type), 1.0f);
        }
        else if (data.send_type == (int)MESSAGE_TYPE.LUCKYBOX_GRADE1)
        {
            if (data.msg_type == (int)REWARD_TYPE.REWARD_CHARACTER)
            {
                textFormat = string.Format(textFormat, A.CharacterTable.GetName(data.msg_value));
            }
            else if (data.msg_type == (int)REWARD_TYPE.REWARD_EQUIP)
            {
                textFormat = string.Format(textFormat, EquipDataManager.GetEquipName(data.msg_value));
            }
            iconSprite.gameObject.SetActive(false);

            CommonUtil.SetSprite(rewardSprite, CommonUtil.GetRewardSpriteName((REWARD_TYPE)data.msg_type), 1.0f);
        }
        else if (data.msg_type == (int)REWARD_TYPE.REWARD_CHARACTER)
        {
            textFormat = string.Format(textFormat, A.CharacterTable.GetName(data.msg_value));
            iconSprite.gameObject.SetActive(true);
            iconSprite.spriteName = data.msg_value.ToString();

            CommonUtil.SetSprite(rewardSprite, "ico_send_ch", 1.0f);
        }
        else
        {
            textFormat = string.Format(textFormat, Localization.Localize("MESSAGE" + data.msg_type));
            iconSprite.gameObject.SetActive(false);
        }

        // Branches that never formatted the template (NOTICE, and LUCKYBOX_GRADE1 with neither a
        // character nor an equip reward) still have their placeholders, so a {0} there receives
        // the quantity here.
        descLabel.text = string.Format(textFormat, data.qty);
        timeLabel.text = string.Empty;

        // The coroutine is started by name, so stopping it by the same name first keeps a
        // reassigned row from running two countdown loops.
        StopCoroutine("UpdateTime");
        StartCoroutine("UpdateTime");
    }

    private string GetName()
    {
        // Without a matching friend, or when isKakaoFriend is false, only the sender nickname is
        // shown. Otherwise the friend name is compacted with a limit of 7 and followed by the
        // nickname in parentheses.
        UserData userData = UserManager.instance.GetFriend(data.send_usn);
        if (userData == null || userData.isKakaoFriend == false)
        {
            return data.send_nick;
        }

		return CommonUtil.CompactNickname(userData.kakaoUserData.name, 7) + " (" + data.send_nick + ")";
    }

    private IEnumerator UpdateTime()
    {
        // A remainTime above 604800 skips the loop entirely, so such a message shows no countdown
        // and is never timed out here.
        if (data.timer.remainTime <= 604800)
        {
            while (true)
            {
                // Elapsed time is measured from the stored timestamp. For example, timeStamp 100,
                // remainTime 3600 and a current time of 160 give elapsed 60 and a label built from
                // 3540 seconds.
                float elapsedTime = Time.realtimeSinceStartup - data.timer.timeStamp;
                if (elapsedTime >= data.timer.remainTime)
                {
                    // Once the elapsed time reaches remainTime, the parent is asked to remove this
                    // message and the loop ends.
                    OnTimeOut();
                    yield break;
                }

                timeLabel.text = TimerManager.GetShortKoreanTimeString((int)(data.timer.remainTime - elapsedTime));

                // The label refreshes once per second; each pass recomputes from
                // realtimeSinceStartup, so a skipped frame does not drift the count.
                yield return new WaitForSeconds(1);
            }
        }
    }

    private void UpdateStatusUI()
    {
        string spriteName;

        if (data_.send_type == (int)MESSAGE_TYPE.NOTICE)
        {
            spriteName = "ico_send_box";
        }
        else
        {
            spriteName = CommonUtil.GetRewardSpriteName((REWARD_TYPE)data_.msg_type);
        }
        CommonUtil.SetSprite(rewardSprite, spriteName, 1.0f);

    }

    private void UpdateSendUI()
    {
        string spriteName = "ico_mss";

        // CASH messages use the luckybox icon; every other send type keeps the default.
        if (data.send_type == (int)MESSAGE_TYPE.CASH)
        {
            spriteName = "ico_mss_luckybox";
        }

        CommonUtil.SetSprite(systemIconSprite, spriteName, 1.0f);
    }


    private void OnClickRead()
    {
        if (data.send_type == (int)MESSAGE_TYPE.NOTICE)
        {
            // Notices open a web page whose query carries the current user's id.
            AndroidManager.instance.OpenWeb("http://mobile.publisher.example/event/2013/0828_monster/_html/popup.asp?kakaousn=" + UserManager.instance.myUser.kakaoUserData.userid);
        }
        else
        {
            REWARD_TYPE type = (REWARD_TYPE)data_.msg_type;
            // Character-ticket rewards pass this object and the name "SendRead" to
            // RewardCharacterUI.ShowGacha instead of reporting the read here.
            if (CommonUtil.IsCharacterTicketReward(type))
            {
                RewardCharacterUI.ShowGacha(type, gameObject, "SendRead");
            }
            else
            {
                SendRead();
            }
        }
    }
    private void SendRead()
    {
        // DontRequireReceiver keeps this from logging an error when the parent has no
        // SendReadMessage handler.
        transform.parent.SendMessage("SendReadMessage", data.sn, SendMessageOptions.DontRequireReceiver);
    }

    private void OnTimeOut()
    {
        // Same parent notification pattern as SendRead, with the message sn identifying the row to
        // remove.
        transform.parent.SendMessage("RemoveMessage", data.sn, SendMessageOptions.DontRequireReceiver);
    }


}
