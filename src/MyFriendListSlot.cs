/*
 * Draws one friend row and handles its buttons. SetData stores the UserData and draws the name,
 * login time, picture and new mark. UpdateButton picks which gift buttons or cooldown timer to
 * show from the open tab, read from MyFriendList.curTab, and the send timer. Each click opens a
 * confirm popup or sends a request directly, and WWWUtil returns the server reply to the on*
 * callbacks by name. Those callbacks update the shared UserData and either redraw the buttons or
 * send "DeleteSlot" up to the list, which removes the row.
 */
using System.Collections;
using UnityEngine;

public class MyFriendListSlot : MonoBehaviour
{
    public UISprite sprite;
    public UITexture texture;
    public UISysFontLabel nameLabel;
    public UILabel timeLabel;
    public UIButton visitBtn;
    public UIButton acceptBtn;
    public UIButton sendBtn;
    public UIButton sendAndRecvBtn;
    public UIButton recvBtn;
    public GameObject timeObjectPoint;
    public UISprite newSprite;

    private UserData userData_;
    /// <summary>
    /// Guards OnEnable so buttons are redrawn on re-enable only after Start has run and data has
    /// been set.
    /// </summary>
    private bool isStarted_ = false;

    private void Start()
    {
        isStarted_ = true;
    }

    private void OnEnable()
    {
        if (isStarted_ && userData_ != null)
        {
            UpdateButton();
        }
    }

    private void SetData(UserData userData)
    {
        userData_ = userData;
        UpdateUI();
    }

    private void UpdateUI()
    {
        UpdateButton();

        // 카카오 친구인 경우엔 카카오 친구의 이름을
        // 카카오 친구가 아닌 경우엔 NICK을 보여줌
        if (userData_.isKakaoFriend)
        {
            nameLabel.Text = userData_.kakaoUserData.name + " (" + userData_.nick + ")";
        }
        else
        {
            nameLabel.Text = userData_.nick;
        }

        // The login time is rounded up to whole seconds, so 12.2 becomes 13. An empty time string
        // clears the label.
        string timeText = TimerManager.GetShortKoreanTimeString(Mathf.CeilToInt(userData_.login_timer.remainTime));
        if (!string.IsNullOrEmpty(timeText))
        {
            timeLabel.text = System.String.Format(Localization.Localize("FRIEND11"), timeText);
        }
        else
        {
            timeLabel.text = string.Empty;
        }

        if (userData_.isKakaoFriend)
        {
            // Kakao friends show their profile image, loaded through the image cache and keyed by
            // Kakao user id. Game friends show a sprite named after their character number.
            SingletonMono<ImageCacheLoader>.Instance.LoadImage( userData_.kakaoUserData.profile_image_url,
                                                                texture,
                                                                userData_.kakaoUserData.userid );
        }
        else
            sprite.spriteName = userData_.character.ToString();

        // The mark is shown once: isNew is cleared and SetNewFriend(false) is called the first time
        // the row draws on the FRIEND tab.
        if (curTab == FRIEND_TAB.FRIEND && userData_.isNew)
        {
            newSprite.gameObject.SetActive(true);
            userData_.isNew = false;
            UserManager.instance.SetNewFriend( false );

            // newSprite를 이름 다음으로 붙이기 위함
            if (MyFriendList.curTab == FRIEND_TAB.FRIEND)
            {
                Vector2 namesize = CommonUtil.CalculatePrintedSize(nameLabel);
                Vector3 localpos = newSprite.gameObject.transform.localPosition;
                // padding by magic number..
                localpos.x = nameLabel.transform.localPosition.x + namesize.x + 20.0f;
                newSprite.gameObject.transform.localPosition = localpos;
            }
        }
        else
        {
            newSprite.gameObject.SetActive(false);
        }
    }

    // 버튼 배치
    // 받기, 보내기 불가능 -> 시간표시 보임
    // 받기 불가능, 보내기 가능 -> 보내기만 보임
    // 받기 가능, 보내기 불가능 -> 받기만 보임
    // 받기, 보내기 가능 -> 받기, 보내기 보임
    private void UpdateButton()
    {
        // Every indicator is hidden first, so at most one of send, receive, send-and-receive or
        // the timer ends up visible.
        acceptBtn.gameObject.SetActive(curTab == FRIEND_TAB.REQUESTED);

        if ( null != sendBtn)
        {
            sendBtn.gameObject.SetActive(false);
        }

        if ( null != sendAndRecvBtn )
            sendAndRecvBtn.gameObject.SetActive(false);

        if ( null != recvBtn )
        {
            recvBtn.gameObject.SetActive(false);
        }

        if ( null != timeObjectPoint )
        {
            timeObjectPoint.SetActive(false);
        }

        // 친구, 카카오 친구 탭에서만 포인트를 주고받을 수 있음
        if (curTab == FRIEND_TAB.FRIEND || curTab == FRIEND_TAB.KAKAOFRIEND)
        {
            if ( UserManager.instance.myUser.enabled_gift_cash )
            {
                // Stops any running countdown before choosing again. StopCoroutine with a string
                // stops only coroutines started with the same string, which is why UpdateTimer is
                // started by name.
                StopCoroutine("UpdateTimer");

                if ( IsReceivable() )
                {
                    if ( IsSendable() )
                    {
                        sendAndRecvBtn.gameObject.SetActive( true );
                    }
                    else
                    {
                        recvBtn.gameObject.SetActive(true);
                    }
                }
                else if ( IsSendable() )
                {
                    sendBtn.gameObject.SetActive(true);
                }
                else
                {
                    // Neither action is possible, so the countdown runs until sending is allowed
                    // again.
                    StartCoroutine( "UpdateTimer" );
                }
            }
        }
    }

    private IEnumerator UpdateTimer()
    {
        timeObjectPoint.SetActive( true );
        var label = timeObjectPoint.GetComponentInChildren< UILabel >();
        while ( true )
        {
            // Checked once a second. When the cooldown ends, UpdateButton stops this coroutine and
            // shows the send button, and the break ends the loop.
            if ( IsSendable() )
            {
                UpdateButton();
                break;
            }
            else
            {
                float elapsedTime = userData_.send_timer.remainTime +
                                       ( Time.realtimeSinceStartup - userData_.send_timer.timeStamp );
                // Shows the time left: the cooldown minus elapsed seconds. After 30 elapsed
                // seconds it shows friendpointCooltime - 30.
                label.text = TimerManager.GetVeryShortKoreanTimeString( CommonData.friendpointCooltime - (int)elapsedTime );
                yield return new WaitForSeconds( 1.0f ); // 1초를 대기한다음 해당 루틴을 실행
            }
        }
    }

    private void ClickSend()
    {
        int textKey;
        // Picks the confirm text: FRIEND26 for a Kakao friend who accepts messages, FRIEND28 for
        // one who blocks them, and FRIEND35 for a game friend.
        if ( userData_.isKakaoFriend )
        {
            if ( !userData_.message_blocked )
                textKey = 26;
            else
                textKey = 28;
        }
        else
        {
            textKey = 35;
        }

        // OK calls SendFriendshipPoint by name. The empty string gives cancel no callback.
        PopupUI.instance.ShowOkCancel( string.Format( Localization.Localize( "FRIEND"+textKey ), userData_.nick ),
                                            gameObject, "SendFriendshipPoint", string.Empty );
    }

    private void SendFriendshipPoint()
    {
        var query = "sendfriendshippnt?sid=" + UserManager.instance.myUser.sid;
        query += "&fusn=" + userData_.usn;
        WWWUtil.instance.Get( query, gameObject, "onSuccessSend", string.Empty );
    }

    private void ClickRecvAndSend()
    {
        int textKey;
        if ( !userData_.message_blocked )
            textKey = 26;
        else
            textKey = 28;

        PopupUI.instance.ShowOkCancel( string.Format( Localization.Localize( "FRIEND"+textKey ), userData_.nick ),
                                                    gameObject, "SendGetFriendshipPoint", string.Empty );
    }

    private void SendGetFriendshipPoint()
    {
        var query = "getfriendshippnt?sid=" + UserManager.instance.myUser.sid;
        query += "&fusn=" + userData_.usn;
        // Receive comes first. onSuccessRecvAndSend sends only after the receive succeeds, and a
        // failure goes to onFailRecv with nothing sent.
        WWWUtil.instance.Get( query, gameObject, "onSuccessRecvAndSend", "onFailRecv" );
    }

    private void ClickRecv()
    {
        var query = "getfriendshippnt?sid=" + UserManager.instance.myUser.sid;
        query += "&fusn=" + userData_.usn;
        // No confirm popup here: receiving is sent at once.
        WWWUtil.instance.Get( query, gameObject, "onSuccessRecv", "onFailRecv" );
    }

    private void ClickVisit()
    {
        // The user must be set before the scene switch so the user-info screen opens with this
        // friend.
        UserInfoMain.instance.userData = userData_;
        LobbySceneBase.instance.SwitchScene(LobbyScene.UserInfo, false);
    }

    private void ClickAccept()
    {
        PopupUI.instance.ShowOkCancel( string.Format( Localization.Localize( "FRIEND1" ), userData_.nick ),
                                            gameObject, "SendAccept", string.Empty );
    }

    private void ClickDelete()
    {
        // Delete means removing a friend on FRIEND and refusing a request on REQUESTED. On any
        // other tab the click does nothing.
        switch ( curTab )
        {
            case FRIEND_TAB.FRIEND:
                PopupUI.instance.ShowOkCancel( string.Format( Localization.Localize( "FRIEND12" ), userData_.nick ),
                                                   gameObject, "SendDelete", string.Empty );
                break;

            case FRIEND_TAB.REQUESTED:
                PopupUI.instance.ShowOkCancel( string.Format( Localization.Localize( "FRIEND14" ), userData_.nick ),
                                                    gameObject, "SendRefuse", string.Empty );
                break;
        }
    }

    private void SendAccept()
    {
        var query = "acceptfriend?sid=" + UserManager.instance.myUser.sid;
        query += "&fusn=" + userData_.usn;
        WWWUtil.instance.Get( query, gameObject, "onSuccessAccept", "onFailAccept" );
    }

    private void SendDelete()
    {
        var query = "deletefriend?sid=" + UserManager.instance.myUser.sid;
        query += "&fusn=" + userData_.usn;
        WWWUtil.instance.Get( query, gameObject, "onSuccessDelete", "onFailDelete" );
    }

    private void SendCancel()
    {
        var query = "canceladdfriend?sid=" + UserManager.instance.myUser.sid;
        query += "&fusn=" + userData_.usn;
        // Cancel and refuse reuse onSuccessDelete and have no failure callback.
        WWWUtil.instance.Get( query, gameObject, "onSuccessDelete", string.Empty );
    }

    private void SendRefuse()
    {
        var query = "refusefriend?sid=" + UserManager.instance.myUser.sid;
        query += "&fusn=" + userData_.usn;
        WWWUtil.instance.Get( query, gameObject, "onSuccessDelete", string.Empty );
    }

    private void onSuccessAccept()
    {
        userData_.buddystate = FRIEND_STATE.ISFRIEND;
        // isNew makes the row show the new mark the next time it is drawn on the FRIEND tab. The
        // row itself leaves the REQUESTED list.
        userData_.isNew = true;
        DeleteSlot();

        UserManager.instance.SetNewFriend( true );
    }

    private void onFailAccept( string error )
    {
        // Only these two error codes show a popup. Any other failure is silent.
        if ( "max-friend" == error )
        {
            PopupUI.instance.ShowOk( Localization.Localize( "FRIEND8" ) );
        }
        else if ( "friend-cannot-recv" == error )
        {
            PopupUI.instance.ShowOk( string.Format( Localization.Localize( "FRIEND5" ), userData_.nick ) );
        }
    }

    private void onSuccessDelete()
    {
        // Sets the shared state to NOT before removal so other views of this friend no longer
        // count it as a friend or a request.
        userData_.buddystate = FRIEND_STATE.NOT;
        DeleteSlot();
    }

    private void onFailDelete( string error )
    {
        if ( "delete-count-over" == error )
        {
            PopupUI.instance.ShowOk( Localization.Localize( "FRIEND15" ) );
        }
    }

    private void onSuccessSend( string text )
    {
        // Stays false when the reply has no "block-message?" field, and in that case the Kakao
        // message below is sent.
        bool blocked = false;
        var reader = new LitJson.JsonReader( text );
        while ( reader.Read() )
        {
            if ( JsonUtil.IsPropertyName( reader, "block-message?" ) )
                blocked = JsonUtil.GetValueBoolean( reader );
            else if ( JsonUtil.IsPropertyName( reader, "mission_list" ) )
                MissionManager.UpdateMissionList( reader, true, true ); // 우정 포인트 보내기 완료 미션
        }
           
        userData_.message_blocked = blocked;
        // Starts the cooldown now. With remainTime 1 and timeStamp now+1, IsSendable gets 1 + (t -
        // (now+1)) = t - now. Sent at 100, the elapsed time at 130 is 30.
        userData_.send_timer.remainTime = 1f;
        userData_.send_timer.timeStamp = 1f + Time.realtimeSinceStartup;
        UpdateButton();

        if (!userData_.message_blocked)
        {
            AndroidManager.instance.KakaoSendMessage(userData_,
                string.Format(Localization.Localize("FRIEND24"), UserManager.instance.myUser.kakaoUserData.name),
                GiftManager.instance.gameObject);
        }
        
        AudioManager.PlaySFX( "Heart_send", 0f );

        NMLog.GiftFPoint(userData_.usn);
    }

    /// <summary>
    /// 처음 이용 가이드에서 쓰는 보내기 성공 리플
    /// </summary>
    private void onTutorialSend()
    {
        // Does the same local updates as onSuccessSend, without a server reply, Kakao message or
        // log entry.
        userData_.message_blocked = false;
        userData_.send_timer.remainTime = 1f;
        userData_.send_timer.timeStamp = 1f + Time.realtimeSinceStartup;
        UpdateButton();
        AudioManager.PlaySFX( "Heart_send", 0f );
    }

    private void onSuccessRecv( string text )
    {
        var reader = new LitJson.JsonReader( text );
        while ( reader.Read() )
        {
            if ( JsonUtil.IsPropertyName( reader, "friendship_pnt" ) )
                UserManager.instance.myUser.friendship = JsonUtil.GetValueInt( reader );
        }

        // UI_UPDATE lets other views redraw the new friendship point total.
        SingletonMono<EventManager>.Instance.dispatchEvent( new CustomEventObj( CustomEventObj.UI_UPDATE ) );

        userData_.recv_timer.remainTime = 0;
        UpdateButton();
    }

    private void onSuccessRecvAndSend( string text )
    {
        onSuccessRecv( text );
        SendFriendshipPoint();
    }

    private void onFailRecv( string error )
    {
        if ( "max-today-pnt" == error )
        {
            PopupUI.instance.ShowOk( Localization.Localize( "ERROR23" ) );
        }
    }

    private void DeleteSlot()
    {
        // The parent is the list grid, whose MyFriendList.DeleteSlot removes this row and lowers
        // the count.
        transform.parent.SendMessage( "DeleteSlot", userData_ );
    }

    private bool IsSendable()
    {
        // A remainTime of 0 means no cooldown is running, so the time check is skipped.
        if ( userData_.send_timer.remainTime == 0 )
            return true;

        // Elapsed seconds since the send, given how onSuccessSend sets remainTime and timeStamp.
        // Sending is allowed once this is strictly greater than the cooldown.
        float elapsedTime = userData_.send_timer.remainTime +
                            ( Time.realtimeSinceStartup - userData_.send_timer.timeStamp );
        return elapsedTime > CommonData.friendpointCooltime;
    }

    private bool IsReceivable()
    {
        return false;
    }

    private FRIEND_TAB curTab
    {
        get { return MyFriendList.curTab; }
    }
}
