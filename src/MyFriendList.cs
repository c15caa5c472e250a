/*
 * Drives the friends screen, whose four tabs share one grid on this object, plus a second grid
 * (randomUserList) for random or searched players. OpenTab, reached from InitTab or from the
 * UI_OPEN_FRIEND_TAB event, stores the tab in the static curTab, lays out the panel and grid, and
 * fills the grid from UserManager's friend data. The static curTab is also what MyFriendListSlot
 * reads when drawing its buttons. Network replies come back by callback name:
 * onSuccessInviteCount, onGetRandomBuddy and onSuccessSearchUser. Slots remove themselves by
 * sending "DeleteSlot" up to this object, which keeps slotCount_ and the count labels in step.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public enum FRIEND_TAB
{
    KAKAOFRIEND,
    FRIEND,
    REQUESTED,
    INVITE
}

public class MyFriendList : MonoBehaviour
{
    public UIPanel panel;
    /// <summary>
    /// Static so every MyFriendListSlot reads the open tab through its curTab property; Awake puts
    /// it back to KAKAOFRIEND for each new instance.
    /// </summary>
    public static FRIEND_TAB curTab = FRIEND_TAB.KAKAOFRIEND;

    public GameObject friendPrefab;
    public GameObject kakaoPrefab;
    public GameObject invitePrefab;
    public GameObject gameFriendInvitePrefab;
    public GameObject acceptPrefab;

    public GameObject listPanel;
    public GameObject invitePanel;
    public GameObject acceptPanel;
    public UILabel leftDescLabel;
    public UILabel rightDescLabel;
    public UICustomCheckbox kakaoInviteCheck;
    public UICustomCheckbox inviteCheck;
    public UICustomGrid randomUserList;
    public UIInput inputText;

    /// <summary>
    /// Set in Start so OnEnable does not run InitTab before Start has registered the event listener
    /// and done the first InitTab.
    /// </summary>
    private bool isStarted_ = false;
    /// <summary>
    /// Row count of the FRIEND or REQUESTED list, set by UpdateFriendList(state, prefab) and
    /// lowered by DeleteSlot, and formatted into the left label.
    /// </summary>
    private int slotCount_ = 0;
    /// <summary>
    /// Last raw getrandombuddy reply, replayed by UpdateRequestedList when the tab is reopened
    /// within 3 seconds of the request.
    /// </summary>
    private string randomFriendParam_;
    /// <summary>
    /// Realtime second at which the last getrandombuddy request was sent.
    /// </summary>
    private float timeStamp_;

    private void Awake()
    {
        curTab = FRIEND_TAB.KAKAOFRIEND;
    }

    private void Start()
    {
        // The listener is named by method, so OnSelectTab must keep that name and its
        // CustomEventObj parameter.
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_OPEN_FRIEND_TAB, gameObject, "OnSelectTab");

        isStarted_ = true;

        InitTab();
    }

    private void OnEnable()
    {
        if (!isStarted_)
            return;

        // Both grids are empty only after OnBack or a fresh start, so a re-enabled screen rebuilds
        // itself and otherwise keeps its rows.
        if (GetComponent<UICustomGrid>().GetItemCount() == 0)
        {
            if (randomUserList.GetItemCount() == 0)
                InitTab();
        }
    }

    private void OnBack()
    {
        GetComponent<UICustomGrid>().Clear();
        randomUserList.Clear();
    }

    private void InitTab()
    {
        // Coming from any scene other than Ready, the last tab is shown. From Ready, the screen is
        // chosen by the invite count, which is fetched first when it is still -1.
        if (!LobbySceneBase.IsPrevScene(LobbyScene.Ready))
        {
            OpenTab(curTab);
        }
        else if (UserManager.instance.myUser.invite_cnt == -1)
        {
            string query = "getkakaoinvitecnt?sid=" + UserManager.instance.myUser.sid;
            // The reply goes to onSuccessInviteCount, which stores the count and then calls
            // OpenInviteTab.
            WWWUtil.instance.Get(query, gameObject, "onSuccessInviteCount", "LoadTitle");
        }
        else
        {
            OpenInviteTab();
        }
    }

    private void OpenTab(FRIEND_TAB tab)
    {
        curTab = tab;

        var panel = NGUITools.FindInParents<UIPanel>(this.gameObject);
        var grid = GetComponent<UICustomGrid>();
        // The three list tabs use a 756x306 clip. The grid is placed at (-377, 153), close to the
        // clip's top-left corner (half-width 378, half-height 153).
        panel.transform.localPosition = new Vector3(0f, -62.5f, 0f);
        panel.clipRange = new Vector4(0f, 0f, 756f, 306f);
        grid.transform.localPosition = new Vector3(-377f, 153f, -2f);
        grid.ClearImmediate();
        // Every tab switch empties the random-user grid. Only the REQUESTED tab refills it.
        randomUserList.Clear();

        switch (tab)
        {
            case FRIEND_TAB.KAKAOFRIEND:
                // maxPerLine 0 keeps a single column whose cells span the full 756-wide clip.
                grid.maxPerLine = 0;
                grid.cellWidth = 756f;
                UpdateKakaoFriendList();
                break;

            case FRIEND_TAB.FRIEND:
                grid.maxPerLine = 0;
                grid.cellWidth = 756f;
                UpdateFriendList();
                break;

            case FRIEND_TAB.REQUESTED:
                grid.maxPerLine = 0;
                grid.cellWidth = 756f;
                UpdateRequestedList();
                break;

            case FRIEND_TAB.INVITE:
                // INVITE narrows the clip to 376 wide and moves the panel right by 190. The grid
                // start becomes -188, which is half of 376, with 380-wide cells.
                panel.transform.localPosition = new Vector3(190f, -61f, 0f);
                panel.clipRange = new Vector4(0f, 0f, 376f, 306f);
                grid.transform.localPosition = new Vector3(-188f, 153f, -2f);
                grid.maxPerLine = 1;
                grid.cellWidth = 380f;
                UpdateInviteList();
                break;

            default:
                break;
        }

        // Repositioning and the scroll reset happen after the list is filled so the new rows start
        // at the top. UpdateLabels then shows the panels and text for the tab.
        grid.repositionNow = true;
        grid.ResetScrollPosition();
        UpdateLabels();
    }

    private void OnSelectTab( CustomEventObj evt )
    {
        var arg = evt.arguments[ "param" ];
        // The "param" argument holds a boxed FRIEND_TAB, put there by OpenFriendTab.OpenTab; any
        // other type would make this unboxing cast throw.
        FRIEND_TAB tab = ( FRIEND_TAB )arg;
        OpenTab( tab );
    }

    private void UpdateLabels()
    {
        // Each tab shows exactly one of the three side panels, and the right label appears only on
        // FRIEND.
        listPanel.SetActive( curTab == FRIEND_TAB.KAKAOFRIEND || curTab == FRIEND_TAB.FRIEND);
        invitePanel.SetActive( curTab == FRIEND_TAB.INVITE );
        acceptPanel.SetActive( curTab == FRIEND_TAB.REQUESTED );

        rightDescLabel.gameObject.SetActive( false );

        switch ( curTab )
        {
            case FRIEND_TAB.KAKAOFRIEND:
                leftDescLabel.text = string.Empty;
                break;

            case FRIEND_TAB.FRIEND:
                leftDescLabel.text = string.Format(Localization.Localize("FRIEND16"), slotCount_);
                rightDescLabel.gameObject.SetActive( true );
                break;

            case FRIEND_TAB.REQUESTED:
                leftDescLabel.text = string.Format( Localization.Localize( "FRIEND17" ), slotCount_ );
                break;

            case FRIEND_TAB.INVITE:
                leftDescLabel.text = string.Empty;
                break;
        }
    }

    private void UpdateFriendList( FRIEND_STATE state, GameObject prefab )
    {
        // Builds the FRIEND or REQUESTED list. It takes only game (non-Kakao) friends in the given
        // buddy state, sorts them, and records their count for the label.
        UserData[] userdatas = UserManager.instance.GetFriendList();

        // 정렬하는 법:
        // NEW가 제1정렬 순위
        // 카카오 구분이 제2정렬 순위
        // 이름이 제3정렬 순위
        List< object > list = new List< object >();
        for ( int i = 0; i < userdatas.Length; ++i )
        {
            if ( userdatas[ i ].isKakaoFriend )
                continue;

            if ( userdatas[ i ].buddystate != state )
                continue;

            list.Add( userdatas[ i ] );
        }

        // Sorting before SetDataList fixes the row order shown in the grid.
        list.Sort( SortFunc );
        GetComponent< UICustomGrid >().SetDataList( prefab, list );

        // Set after the grid is filled, so UpdateLabels, called later in OpenTab, shows this
        // count.
        slotCount_ = list.Count;
    }

    /// <summary>
    /// Orders rows in three steps: new entries first, then Kakao friends, then by string.Compare on
    /// nick. A new "Zed" comes before an old "Amy". Two old game friends "Bo" and "Al" are ordered
    /// by name, which puts Al first.
    /// </summary>
    public static int SortFunc( object a_, object b_ )
    {
        var a = a_ as UserData;
        var b = b_ as UserData;

        if ( a.isNew )
        {
            if ( !b.isNew )
                return -1;
        }

        if ( !a.isNew && b.isNew )
            return 1;

        if ( a.isKakaoFriend && !b.isKakaoFriend )
            return -1;

        if ( !a.isKakaoFriend && b.isKakaoFriend )
            return 1;

        return string.Compare(a.nick, b.nick);
    }

    private void UpdateKakaoFriendList()
    {
        // 닉네임이 없는 카카오 친구는 제외
        List< object > list = new List< object >();
        // This list is left unsorted and does not touch slotCount_, because the KAKAOFRIEND label
        // is empty.
        var userList = UserManager.instance.GetFriendList();
        for ( int i = 0; i < userList.Length; ++i )
        {
            if ( !userList[i].isKakaoFriend )
                continue;

            if ( string.IsNullOrEmpty( userList[i].nick ) )
                continue;

            list.Add( userList[i] );
        }

        GetComponent< UICustomGrid >().SetDataList( kakaoPrefab, list );
    }

    private void UpdateFriendList()
    {
        UpdateFriendList( FRIEND_STATE.ISFRIEND, friendPrefab );
    }

    private void UpdateRequestedList()
    {
        // The accept rows fill the main grid. The random-buddy suggestions, cleared here, go to
        // randomUserList.
        UpdateFriendList( FRIEND_STATE.REQUESTED, acceptPrefab );
        randomUserList.Clear();

        // 랜덤친구를 가져오지 못했거나 3초가 지났을 때에만 랜덤 친구를 구하는 네트워크 전송을 함
        float now = Time.realtimeSinceStartup;
        // The 3 seconds are counted from the last request. For example, a request at 10.0 followed
        // by a reopen at 11.5 replays the cached reply, while a reopen at 13.2 sends a new
        // request.
        if ( string.IsNullOrEmpty( randomFriendParam_ ) || now - timeStamp_ >= 3.0f )
        {
            var query = "getrandombuddy?sid=" + UserManager.instance.myUser.sid;
            WWWUtil.instance.Get( query, gameObject, "onGetRandomBuddy", "LoadTitle" );

            timeStamp_ = now;
        }
        else
        {
            // Replays the cached reply through the same parser, so the friend filter is applied
            // again against the current friend list.
            onGetRandomBuddy( randomFriendParam_ );
        }
    }

    /// <summary>
    /// Caches the text first so a quick reopen can replay it. Fields are filled on the object
    /// created at each object start, and the entry is added at object end only when GetFriend(usn)
    /// returns null.
    /// </summary>
    private void onGetRandomBuddy( string text )
    {
        randomFriendParam_ = text;

        UserData userData = null;
        var list = new List< object >();
        var reader = new JsonReader( text );
        while ( reader.Read() )
        {
            // Only tokens inside "buddy_list" are read. The inner loop stops at the first array
            // end, and each object in that array becomes one candidate.
            if ( JsonUtil.IsPropertyName( reader, "buddy_list" ) )
            {
                while ( reader.Read() )
                {
                    if ( JsonUtil.IsArrayEndToken( reader ) )
                        break;

                    if ( JsonUtil.IsObjectStartToken( reader ) )
                    {
                        userData = new UserData();
                    }
                    else if ( JsonUtil.IsObjectEndToken( reader ) )
                    {
                        // Players who are already in the friend list in any state are dropped. New
                        // candidates get an empty KakaoUserData, just as onSuccessSearchUser gives
                        // one.
                        if ( UserManager.instance.GetFriend( userData.usn ) == null )
                        {
                            userData.kakaoUserData = new KakaoUserData();
                            list.Add( userData );
                        }
                    }
                    else if ( JsonUtil.IsPropertyToken( reader ) )
                    {
                        if ( JsonUtil.IsPropertyName( reader, "nick" ) )
                            userData.nick = JsonUtil.GetValue( reader );
                        else if ( JsonUtil.IsPropertyName( reader, "ctype" ) )
                            userData.character = JsonUtil.GetValueInt( reader );
                        else if ( JsonUtil.IsPropertyName( reader, "usn" ) )
                            userData.usn = JsonUtil.GetValueLong( reader );
                    }
                }
            }
        }

        randomUserList.SetDataList( gameFriendInvitePrefab, list );
    }

    private void UpdateInviteList()
    {
        // 수신 거부 친구는 초대 리스트에서 제외함
        var list = new List< object >();
        foreach ( var data in UserManager.instance.oz )
        {
            if ( data.message_blocked )
            {
            }
            else
            {
                list.Add( data );
            }
        }

        GetComponent< UICustomGrid >().SetDataList( invitePrefab, list );
    }

    private GameObject GetListSlot( GameObject prefab )
    {
        // Position and scale are reset after parenting so the new row sits at the grid origin at
        // its normal size, whatever the parent's transform is.
        GameObject slot = Object.Instantiate( prefab ) as GameObject;
        slot.transform.parent = transform;
        slot.transform.localPosition = Vector3.zero;
        slot.transform.localScale = Vector3.one;
        return slot;
    }

    private void DeleteSlot( object obj )
    {
        // Reached by SendMessage from MyFriendListSlot.DeleteSlot with the slot's UserData. The
        // count is lowered and the labels redrawn so the FRIEND16 and FRIEND17 text stays in step
        // with the rows.
        GetComponent< UICustomGrid >().DeleteObject( obj );
        slotCount_--;
        UpdateLabels();
    }

    private void UpdateInviteCountUI()
    {
        // DontRequireReceiver keeps the call from logging an error when nothing on invitePanel
        // handles the message.
        invitePanel.SendMessage( "UpdateInviteCountUI", SendMessageOptions.DontRequireReceiver );
    }

    private void onSuccessInviteCount( string text )
    {
        var reader = new JsonReader( text );
        while ( reader.Read() )
        {
            if ( JsonUtil.IsPropertyName( reader, "cnt" ) )
                UserManager.instance.myUser.invite_cnt = JsonUtil.GetValueInt( reader );
        }

        // The invite tab is opened only after the count has been stored, because OpenInviteTab
        // compares it with 40.
        OpenInviteTab();
    }

    private int GetGameFriendCount()
    {
        // Uses the same filter as the FRIEND tab list: non-Kakao entries whose state is ISFRIEND.
        int count = 0;
        UserData[] userdatas = UserManager.instance.GetFriendList();
        for ( int i = 0; i < userdatas.Length; ++i )
        {
            if ( userdatas[ i ].isKakaoFriend )
                continue;

            if ( userdatas[ i ].buddystate != FRIEND_STATE.ISFRIEND )
                continue;

            count++;
        }

        return count;
    }

    /// <summary>
    /// 게임 로그인을 하고 로비에 들어 올 경우 초대 수에 따라 화면 결정
    /// </summary>
    private void OpenInviteTab()
    {
        // 카카오 초대 횟수가 남아 있거나 게임 친구가 가득 차 있다면 카카오 초대 탭을 보여줌
        if ( UserManager.instance.myUser.invite_cnt < 40
            || GetGameFriendCount() >= 50 )
        {
            // If the checkbox is not yet checked, only its state changes here. If it is already
            // checked, setting it again would change nothing, so the tab is opened directly.
            if ( !kakaoInviteCheck.isChecked )
                kakaoInviteCheck.isChecked = true;
            else
                OpenTab( FRIEND_TAB.INVITE );

            return;
        }

        // Same pattern for the game-friend side, which opens the REQUESTED tab.
        if ( !inviteCheck.isChecked )
            inviteCheck.isChecked = true;
        else
            OpenTab( FRIEND_TAB.REQUESTED );
    }

    private void OnSubmit()
    {
        // Symbols are stripped before the check, so input made only of symbols sends no request.
        // The nick is then URI-escaped for the query string.
        string nick = NGUITools.StripSymbols( inputText.text );
        if ( !string.IsNullOrEmpty( nick ) )
        {
            var query = "searchuser?sid=" + UserManager.instance.myUser.sid;
            query += "&nick=" + CommonUtil.EscapeUriString( nick );
            WWWUtil.instance.Get( query, gameObject, "onSuccessSearchUser", "onFailSearchUser" );
        }
    }

    private void onSuccessSearchUser( string text )
    {
        var userData = new UserData();
        userData.kakaoUserData = new KakaoUserData();

        var list = new List< object >();
        var reader = new JsonReader( text );
        while ( reader.Read() )
        {
            if ( JsonUtil.IsPropertyToken( reader ) )
            {
                if ( JsonUtil.IsPropertyName( reader, "nick" ) )
                    userData.nick = JsonUtil.GetValue( reader );
                else if ( JsonUtil.IsPropertyName( reader, "ctype" ) )
                    userData.character = JsonUtil.GetValueInt( reader );
                else if ( JsonUtil.IsPropertyName( reader, "usn" ) )
                    userData.usn = JsonUtil.GetValueLong( reader );
            }
        }

        // One row is always added, even when the reply has no nick or usn fields. It replaces
        // whatever randomUserList showed before.
        list.Add( userData );
        randomUserList.SetDataList( gameFriendInvitePrefab, list );
        randomUserList.repositionNow = true;
    }

    private void onFailSearchUser( string error )
    {
        // A failed search empties the suggestion grid and leaves nothing from an earlier search.
        randomUserList.Clear();
    }
}
