/*
 * Holds label references for the boss mode screen's score, life, rank, play count and honor, with
 * no logic of its own.
 */
using UnityEngine;

public class BossModeLabel : MonoBehaviour
{
    public UILabel scoreLabel;
    public UILabel lifeLabel;
    public UILabel chargeLifeLabel;
    public UILabel rankStaticLabel;
    public UILabel rankLabel;
    public UILabel playCountLabel;
    public UILabel honorLabel;
}
