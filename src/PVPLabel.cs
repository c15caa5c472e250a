/*
 * Holds inspector references to the labels of a PvP status panel and has no behaviour of its own.
 */
using UnityEngine;

public class PVPLabel : MonoBehaviour
{
    public UILabel chargeLifeLabel;
    public UILabel lifeLabel;
    public UILabel playCountLabel;
    public UILabel rankLabel;
    public UILabel rankStaticLabel;
    public UILabel scoreLabel;
    public UILabel winLabel;
    public UILabel winStreakLabel;
}
