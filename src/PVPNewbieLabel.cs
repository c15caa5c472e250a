/*
 * Only holds eight label references set in the Unity inspector; the class has no behavior of its
 * own.
 */
using UnityEngine;

public class PVPNewbieLabel : MonoBehaviour
{
    public  UILabel     chargeLifeLabel;
    public  UILabel     lifeLabel;
    public  UILabel     playCountLabel;
    public  UILabel     rankLabel;
    public  UILabel     rankStaticLabel;
    public  UILabel     scoreLabel;
    public  UILabel     winLabel;
    public  UILabel     winStreakLabel;
}
