/*
 * Fills one reward slot: SetData shows it, picks the reward's sprite, and formats a localized text
 * keyed by the reward type's number, inserting the count.
 */
using UnityEngine;

public class PVPRewardItemSlot : MonoBehaviour
{
    public  UISprite    iconSprite;
    public  UILabel     textLabel;

    void Start()
    {
    
    }

    public void SetData(REWARD_TYPE rewardType, int count)
    {
        base.gameObject.SetActive(true);
        string spriteName = CommonUtil.GetRewardSpriteName(rewardType);
        CommonUtil.SetSprite(iconSprite, spriteName);
        textLabel.text = string.Format(Localization.Localize("REWARD" + (int)rewardType), count);
    }
}
