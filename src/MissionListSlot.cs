/*
 * Draws one mission row and asks the parent list to claim its reward on click. SetData stores the
 * mission and marks the row stale. The row is drawn when it becomes visible: the status part is
 * redrawn on every OnVisible(true), while the labels and reward display are built only once per
 * assigned mission. The reward display picks one of the rewardObject entries, a sprite scale and a
 * caption from the reward type.
 */
using UnityEngine;

public class MissionListSlot : MonoBehaviour
{
    public UILabel dailyLabel;
    public UILabel titleLabel;
    public UILabel descLabel;
    public UILabel progressLabel;
    public UILabel accomplishLabel;
    public GameObject accomplishObject;
    public GameObject rewardYObject;
    public GameObject[] rewardObject;
    public UISprite rewardSprite;
    public UISprite iconSprite;

    private MissionData data_;
    public MissionData data
    {
        get { return data_; }
        set
        {
            SetData(value);
        }
    }
    private bool isInit_;

    private void SetData(MissionData data)
    {
        // Clearing isInit_ makes the next visible redraw rebuild the labels and reward for the new
        // mission.
        isInit_ = false;
        data_ = data;
    }

    private void OnVisible(bool visible)
    {
        if(visible)
        {
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        // Status runs before the isInit_ check so that claim state and progress refresh on every
        // visibility change, even after the first draw.
        UpdateStatusUI();

        if (isInit_)
            return;

        dailyLabel.text = WrapText(Localization.Localize("MISSION" + data_.daily_type));
        titleLabel.text = WrapText(data_.title);
        descLabel.text = data_.desc;

        if (data_.accomplish_yn)
        {
            accomplishLabel.text = WrapText(Localization.Localize("MISSION5"));
        }
        else
        {
            accomplishLabel.text = string.Empty;
        }

        UpdateRewardUI();

        isInit_ = true;
    }

    private void UpdateStatusUI()
    {
        // The accomplished marker shows only while the reward is unclaimed, and the daily label
        // hides whenever the marker is shown.
        accomplishObject.SetActive((data_.reward_yn == false && data_.accomplish_yn));

        dailyLabel.gameObject.SetActive(accomplishObject.activeSelf == false);

        rewardYObject.SetActive(data_.reward_yn);

        if (data_.accomplish_yn == false && data_.reward_yn == false)
        {
            // Progress shows only for missions neither accomplished nor claimed. The target is
            // cond2, or cond1 when cond2 is zero. For example, cond1 5, cond2 0 and acc_cnt 2 pass
            // 2 and 5 to the MISSION6 format.
            int total = data_.cond2;
            if (total == 0)
                total = data_.cond1;
            progressLabel.text = string.Format(Localization.Localize("MISSION6"), data_.acc_cnt, total);
        }
        else
        {
            progressLabel.text = string.Empty;
        }
    }

    private void UpdateRewardUI()
    {
        // type indexes rewardObject: 0 for coin, 1 for cash and keys, 2 for character and pong or
        // halloween gacha, 3 for equipment gacha, 4 for the halloween character.
        int type = 0;
        float scale = 1.0f;
        string text = string.Empty;
        string spriteName = CommonUtil.GetRewardSpriteName((REWARD_TYPE)data_.reward_type);

        switch ((REWARD_TYPE)data_.reward_type)
        {
        case REWARD_TYPE.COIN:
            type = 0;
            // With comma grouping, 12345 is shown as 12,345; the trailing 0 keeps a zero quantity
            // as 0 instead of empty.
            text = string.Format("{0:#,###0}", data_.reward_qty);
            break;
        case REWARD_TYPE.CASH:
            type = 1;
            text = string.Format("{0:#,###0}", data_.reward_qty);
            break;
        case REWARD_TYPE.KEY:
            type = 1;
            text = string.Format("{0:#,###0}", data_.reward_qty);
            break;
        case REWARD_TYPE.CHARACTER_GACHA1:
        case REWARD_TYPE.CHARACTER_GACHA2:
        case REWARD_TYPE.CHARACTER_GACHA3:
        case REWARD_TYPE.CHARACTER_GACHA4:
        case REWARD_TYPE.CHARACTER_GACHA5:
        case REWARD_TYPE.CHARACTER_GACHA6:
        case REWARD_TYPE.CHARACTER_GACHA24:
        case REWARD_TYPE.CHARACTER_GACHA26:
        case REWARD_TYPE.CHARACTER_GACHA36:
        case REWARD_TYPE.CHARACTER_GACHA12:
        case REWARD_TYPE.CHARACTER_GACHA13:
            type = 2;
            scale = 0.65f;
            text = Localization.Localize("MISSIONREWARDNAME" + data_.reward_type);
            break;
        case REWARD_TYPE.EQUIPMENT_GACHA1:
        case REWARD_TYPE.EQUIPMENT_GACHA2:
        case REWARD_TYPE.EQUIPMENT_GACHA3:
        case REWARD_TYPE.EQUIPMENT_GACHA4:
        case REWARD_TYPE.EQUIPMENT_GACHA5:
        case REWARD_TYPE.EQUIPMENT_GACHA6:
        case REWARD_TYPE.EQUIPMENT_GACHA24:
        case REWARD_TYPE.EQUIPMENT_GACHA26:
        case REWARD_TYPE.EQUIPMENT_GACHA36:
        case REWARD_TYPE.EQUIPMENT_GACHA25:
            type = 3;
            scale = 0.65f;
            text = Localization.Localize("MISSIONREWARDNAME" + data_.reward_type);
            break;
        case REWARD_TYPE.PONG_GACHA:
        case REWARD_TYPE.PONG_CHARACTER:
            type = 2;
            scale = 0.7f;
            text = Localization.Localize("REWARDNAME" + data_.reward_type);
            break;
        case REWARD_TYPE.HALLOWEEN_GACHA:
            type = 2;
            scale = 0.7f;
            text = Localization.Localize("REWARDNAME" + data_.reward_type);
            break;
        case REWARD_TYPE.HALLOWEEN_CHARACTER:
            type = 4;
            scale = 0.7f;
            text = Localization.Localize("REWARDNAME" + data_.reward_type);
            break;
        default:
            // Unlisted reward types return here: no reward object is activated, and the sprite is
            // not set.
            return;
        }

        rewardObject[type].SetActive(true);

        UILabel label = rewardObject[type].GetComponentInChildren<UILabel>();
        if (null != label)
        {
            label.text = text;
        }

        CommonUtil.SetSprite(rewardSprite, spriteName, scale);
    }

    private string WrapText(string text)
    {
        return GetTextColor() + text;
    }

    private string GetTextColor()
    {
        // The color tag is chosen from daily_type, not from the id-derived category; unmatched
        // values leave the label uncolored.
        switch (data_.daily_type)
        {
        case (int)MISSION_CATEGORY.DAILY_MISSION:
            return "[FF5951]";
        case (int)MISSION_CATEGORY.WEEKLY_MISSION:
            return "[D1A0E9]";
        case (int)MISSION_CATEGORY.EVENT_DAILY_MISSION:
            return "[FFA45A]";
        case (int)MISSION_CATEGORY.EVENT_MISSION:
            return "[BAD874]";
        default:
            return string.Empty;
        }
    }

    private void OnClick()
    {
        // Only an accomplished, unclaimed mission sends its id up; the parent MissionList handles
        // SendGetReward and builds the claim request.
        if (data.accomplish_yn && data.reward_yn == false)
        {
            transform.parent.SendMessage("SendGetReward", data.id, SendMessageOptions.DontRequireReceiver);
        }
    }
}
