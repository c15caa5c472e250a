/*
 * Shows the result of claiming a PvP reward. Show opens the panel and reads the server reply to
 * update the player's coin, cash and honor and to fill up to four reward slots. It then broadcasts
 * UI_UPDATE so that listening screens refresh their labels. LoadReward reads one reward array and
 * fills that array's pair of slots.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PVPRewardResultPanel : MonoBehaviour
{
    public  UILabel                 titleLabel;
    public  UILabel                 rankLabel;
    public  UILabel                 playCountLabel;

    public  PVPRewardItemSlot[]     itemSlots;

    public  void Show(string text, int rank, int playCount, GAME_MODE mode)
    {
        gameObject.SetActive(true);

        titleLabel.text = Localization.Localize("GAMEMODE" + (int)mode);

        // Every slot starts hidden. Only the slots that SetData reaches become active, so slots
        // for missing rewards stay off.
        for (int i = 0; i < itemSlots.Length; ++i)
            itemSlots[i].gameObject.SetActive(false);

        JsonReader reader = new JsonReader(text);
        // Keys are matched anywhere in the reply. LoadReward consumes the rewards1 and rewards2
        // arrays up to their ArrayEnd, and scanning then resumes.
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "coin"))
            {
                UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "cash"))
            {
                UserManager.instance.myUser.cash = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "rewards1"))
            {
                LoadReward(reader, 1);
            }
            else if (JsonUtil.IsPropertyName(reader, "rewards2"))
            {
                LoadReward(reader, 2);
            }
            else if (JsonUtil.IsPropertyName(reader, "honor_pnt"))
            {
                UserManager.instance.myUser.honor = JsonUtil.GetValueInt(reader);
            }
        }

        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));

        rankLabel.text = rank.ToString();
        playCountLabel.text = playCount.ToString();

        AudioManager.PlaySFX("mission_reward");
    }

    /// <summary>
    /// rewardType and rewardCount carry over between objects, so an object without ticket_type or
    /// count reuses the previous entry's value.
    /// </summary>
    void LoadReward(JsonReader reader, int rewardIndex)
    {
        List<KeyValuePair<REWARD_TYPE, int>> listReward = new List<KeyValuePair<REWARD_TYPE, int>>();

        REWARD_TYPE rewardType = REWARD_TYPE.NONE;
        int rewardCount = 0;
        while (reader.Read())
        {
            if (JsonUtil.IsArrayEndToken(reader))
                break;

            // Every completed object is logged and updates the new-item icon, even beyond the two
            // rewards that can be shown.
            if (JsonUtil.IsObjectEndToken(reader))
            {
                listReward.Add(new KeyValuePair<REWARD_TYPE,int>(rewardType, rewardCount));
                CommonUtil.UpdateNewIconByReward(rewardType);
                NMLog.SurvivalReward(rewardType, rewardCount);
            }
            else if (JsonUtil.IsPropertyToken(reader))
            {
                if (JsonUtil.IsPropertyName(reader, "ticket_type"))
                {   // 경품 타입
                    rewardType = (REWARD_TYPE)JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "count"))
                {   // 경품 수량
                    rewardCount = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "add_cash"))
                {   // 경품 캐쉬가 하루 최대 수량을 넘어 섰을 때 들어오는 데이터
                    // These keys overwrite both the type and the count, whichever of them came
                    // first in the object.
                    rewardType = REWARD_TYPE.CASH;
                    rewardCount = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "add_coin"))
                {   // 경품 코인이 하루 최대 수량을 넘어 섰을 때 들어오는 데이터
                    rewardType = REWARD_TYPE.COIN;
                    rewardCount = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "add_honor_pnt"))
                {   // 명예 포인트가 하루 최대 수량을 넘어 섰을 때 들어오는 데이터
                    rewardType = REWARD_TYPE.HONOR;
                    rewardCount = JsonUtil.GetValueInt(reader);
                }
            }
        }

        // Array 1 fills slots 0 and 1, and array 2 fills slots 2 and 3: rewardIndex 2 gives
        // startIndex (2 - 1) * 2 = 2. At most two rewards per array are shown.
        int startIndex = (rewardIndex - 1) * 2;
        for(int i = 0; i < Mathf.Min(2, listReward.Count); ++i)
        {
            itemSlots[startIndex + i].SetData(listReward[i].Key, listReward[i].Value);
        }
    }
}
