/*
 * Holds the label references of a boss level's result panel.
 */
using UnityEngine;

public class BossLevelResultPanel : MonoBehaviour {

    public UILabel _gamePoint;
    public UILabel _playTime;
    public UILabel _totalPlayCount;
    public UILabel _totalPoint;
}
