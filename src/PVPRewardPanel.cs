/*
 * Switches between two reward views: activating shows the ranking reward and hides the play
 * reward.
 */
using UnityEngine;

public class PVPRewardPanel : MonoBehaviour
{
    public  GameObject  rankingReward;
    public  GameObject  playReward;

    void OnActivate(bool bActivate)
    {
        rankingReward.SetActive(bActivate);
        playReward.SetActive(!bActivate);
    }
}
