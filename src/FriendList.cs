/*
 * Builds the friend picker in a UICustomGrid. UpdateList filters UserManager's friends, fills the
 * grid, flags a sort for the next Update and may start a tutorial. Slots report picks through
 * SelectFriend, which stores the usn in SharedData and broadcasts onSelectFriend so every slot
 * refreshes. OnActivate switches between level and grade ordering, and OnStepEnd replays button
 * actions for tutorial steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendList : MonoBehaviour
{
    public GameObject prefab;
    public UICamera rootCamera;
    public UIButton startButton;

    /// <summary>
    /// The first OnEnable runs before Start, so this keeps the list from being built twice; later
    /// enables rebuild it, since OnDisable clears the grid.
    /// </summary>
    bool isStarted_ = false;
    /// <summary>
    /// Sorting is deferred to the next Update rather than run inside UpdateList.
    /// </summary>
    bool sort_ = false;
    bool isSortByLevel_ = true;
    
    void Start()
    {
        isStarted_ = true;
        UpdateList();
    }

    void OnEnable()
    {
        if (!isStarted_) return;
        UpdateList();
    }

    void OnDisable()
    {
        GetComponent<UIGrid>().Clear();
    }

    void Update()
    {
        if (sort_) {
            sort_ = false;
            Sort();
        }
    }

    void UpdateList()
    {
        int readyUserCount = 0;

        List<System.Object> list = new List<System.Object>();
        UserData[] friend = UserManager.instance.GetFriendList();
        for (int i = 0; i < friend.Length; i++) {
            // Skips empty entries (usn 0), entries neither flagged isKakaoFriend nor in ISFRIEND
            // state, and those failing isRecentLogin.
            if (friend[i].usn == 0) continue;
            if (!friend[i].isKakaoFriend && friend[i].buddystate != FRIEND_STATE.ISFRIEND) continue;
            if (!isRecentLogin(friend[i])) continue;
            list.Add(friend[i]);

            // readyUserCount counts listed friends whose pickup timer has run out; it decides
            // which tutorial, if any, starts below.
            if (friend[i].pickup_timer.remainTime <= 0) {
                readyUserCount ++;
            }
        }
        GetComponent<UICustomGrid>().SetDataList(prefab, list);

        
        sort_ = true;

        // With DUNGEON and AUTOPLAY done: if SUMMON is not done and a friend is ready, the
        // friend-select tutorial starts and autoplay is turned off; if SUMMON is done, MAKEFRIEND
        // is not, and no friend is ready, the make-friend tutorial starts.
        if (UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.DUNGEON)) {
            if (UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.AUTOPLAY)) {
                if (UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.SUMMON) == false) {
                    if (readyUserCount > 0) {
                        TutorialUI.Show((int)TUTORIAL_STEP.FRIEND_SELECT, gameObject);
                        SharedData.autoPlay = false;
                    }
                }
                else if (UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.MAKEFRIEND) == false && readyUserCount == 0) {
                    TutorialUI.Show((int)TUTORIAL_STEP.MAKEFRIEND_TUTORIAL, gameObject);
                }
            }
        }
    }

    bool isRecentLogin(UserData friend) {
        // 3 * 24 * 60 * 60 = 259200 seconds; a friend is kept only when login_timer.remainTime is
        // below that.
        return friend.login_timer.remainTime < 3 * 24 * 60 * 60;    // 60초 * 60분 * 24시간 * 3일 초과한 유저는 삭제.
    }

    void ClickStart()
    {
        rootCamera.gameObject.SetActive(false);
        startButton.SendMessage("SendStartGame");
    }

    void ClickMakeFriend()
    {
        if (UserManager.instance.myUser.isGuest) {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR19"));
            return;	// 게스트는 차단.
        }

        rootCamera.gameObject.SetActive(false);
        LobbySceneBase.instance.SwitchScene(LobbyScene.Friend);
    }

    void OnActivate(bool isActive)
    {
        // Repeated events with the same state are ignored; true orders by level, false by grade.
        if( isSortByLevel_ == isActive ) return;
        isSortByLevel_ = isActive;
        Sort();
    }
    
    void Sort()
    {   
        UICustomGrid grid = GetComponent<UICustomGrid>();
        
        if(!isSortByLevel_)
            grid.Sort(SortByGrade);
        else
            grid.Sort(SortByLevel);
    }
    
    void SelectFriend(long usn)
    {
        SharedData.friendUsn = usn;

        BroadcastMessage("onSelectFriend", SendMessageOptions.DontRequireReceiver );
    }
    
    /// <summary>
    /// Friends whose pickup timer has run out come first, then higher grade, then higher level,
    /// then nick by string.Compare; e.g. two ready grade-5 friends at levels 30 and 20 put the
    /// level-30 one first.
    /// </summary>
    public static int SortByGrade(object a, object b) 
    {
        UserData ap = (UserData)a;
        UserData bp = (UserData)b;
        
        if (ap.pickup_timer.remainTime <= 0) {
            if (bp.pickup_timer.remainTime > 0) return -1;
        }
        if (ap.pickup_timer.remainTime > 0 && bp.pickup_timer.remainTime <= 0) return 1;
        
        int agrade = A.CharacterTable.GetGrade(ap.character);
        int bgrade = A.CharacterTable.GetGrade(bp.character);
        
        if(agrade > bgrade)
            return -1;
        else if(agrade < bgrade)
            return 1;
        else
        {
            if(ap.level > bp.level)
                return -1;
            else if(ap.level < bp.level)
                return 1;
            else
                return string.Compare(ap.nick, bp.nick);
        }
    }
    
    /// <summary>
    /// Same ready-first rule as SortByGrade, but level is compared before grade.
    /// </summary>
    public static int SortByLevel(object a, object b) 
    {
        UserData ap = (UserData)a;
        UserData bp = (UserData)b;
        
        if (ap.pickup_timer.remainTime <= 0) {
            if (bp.pickup_timer.remainTime > 0) return -1;
        }
        if (ap.pickup_timer.remainTime > 0 && bp.pickup_timer.remainTime <= 0) return 1;
        
        int agrade = A.CharacterTable.GetGrade(ap.character);
        int bgrade = A.CharacterTable.GetGrade(bp.character);
        
        if(ap.level > bp.level)
            return -1;
        else if(ap.level < bp.level)
            return 1;
        else
        {
            if(agrade > bgrade)
                return -1;
            else if(agrade < bgrade)
                return 1;
            else
                return string.Compare(ap.nick, bp.nick);
        }
    }

    /// <summary>
    /// Steps replay actions: using the first grid item, starting the game, or marking MAKEFRIEND
    /// complete before opening the friend scene.
    /// </summary>
    void OnStepEnd(TutorialData data)
    {
        switch (data.step) {
            case (int)TUTORIAL_STEP.FRIEND_SELECT_USE:
                GetComponent<UICustomGrid>().GetItem(0).SendMessage("ClickUse");
                break;
            case (int)TUTORIAL_STEP.FRIEND_SELECT_START:
                ClickStart();
                break;
            case (int)TUTORIAL_STEP.MAKEFRIEND_TUTORIAL:
                UserManager.instance.SetTutorial(TUTORIAL_STEP.MAKEFRIEND);
                ClickMakeFriend();
                break;
        }
    }
}
