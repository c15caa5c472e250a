/*
 * Shows one friend in the picker. SetData stores the UserData and UpdateUI fills the labels, then
 * onSelectFriend sets the buttons from SharedData.friendUsn and the pickup timer. While that timer
 * runs, TimerRoutine ticks it each second and calls onSelectFriend again once it reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendListSlot : MonoBehaviour
{
    public UISprite sprite;
    public UISprite selectedSprite;

    public UISysFontLabel nameLabel;
    public UILabel levelLabel;
    public UIImageGauge gradeGauge;
    public UIButton useButton;
    public UIButton unuseButton;
    public GameObject timerObject;
    public UILabel timeLabel;

    public UserData userData_ = null;

	void Start() {
	}

    void SetData(UserData userData)
    {
        userData_ = userData;
        UpdateUI();
    }

    void OnVisible(bool bVisible)
    {
        if (bVisible) {
            UpdateUI();
        }
    }
    
    void UpdateUI()
    {
        string nick = string.Empty;
        // Flagged entries show the name compacted with 7 passed to CompactNickname, followed by
        // the nick in brackets.
        if (userData_.isKakaoFriend) {
            nick = CommonUtil.CompactNickname(userData_.kakaoUserData.name, 7);
            nick += "(" + userData_.nick + ")";
        }
        else {
            nick = userData_.nick;
        }

        nameLabel.Text = nick;
        levelLabel.text = "[EEAC4D]LV" + userData_.level + " [-]" + A.CharacterTable.GetName(userData_.character);

        gradeGauge.SetCount(A.CharacterTable.GetGrade(userData_.character));
        sprite.spriteName = userData_.character.ToString();
            
        onSelectFriend();
    }

    void ClickUse()
    {
        // The parent FriendList stores this usn; ClickUnuse sends -1 instead.
        transform.parent.SendMessage("SelectFriend", userData_.usn, SendMessageOptions.DontRequireReceiver);
    }

    void ClickUnuse()
    {
        transform.parent.SendMessage("SelectFriend", -1, SendMessageOptions.DontRequireReceiver);
    }

    void onSelectFriend()
    {
        // A ready friend shows use or unuse and the selected mark depending on whether its usn is
        // the selected one; a friend still waiting hides both buttons and shows the countdown.
        if (data.pickup_timer.remainTime <= 0) {
            useButton.gameObject.SetActive(userData_.usn != SharedData.friendUsn);
            unuseButton.gameObject.SetActive(userData_.usn == SharedData.friendUsn);
            selectedSprite.gameObject.SetActive(userData_.usn == SharedData.friendUsn);
            timerObject.SetActive(false);
            // Stopping by name ends a TimerRoutine started by an earlier call.
            StopCoroutine ("TimerRoutine");
           }
        else {
            useButton.gameObject.SetActive(false);
            unuseButton.gameObject.SetActive(false);
            timerObject.SetActive(true);
            StartCoroutine("TimerRoutine");
        }
    }

    IEnumerator TimerRoutine ()
    {
        while (true) {
            data.pickup_timer.Elapse();
            timeLabel.text = TimerManager.GetShortKoreanTimeString((int)data.pickup_timer.remainTime);

            if (data.pickup_timer.remainTime <= 0) {
                onSelectFriend();
                yield break;
            }
            else {
                yield return new WaitForSeconds(1.0f);
            }
        }
    }

    public UserData data {
        get {
            return userData_;
        }
    }
}
