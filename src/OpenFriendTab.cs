/*
 * A tab button for the friends screen: on click, or on activation when eventMethodName is
 * "OnActivate", it dispatches UI_OPEN_FRIEND_TAB carrying its friendTab, which
 * MyFriendList.OnSelectTab opens. Buttons for FRIEND and REQUESTED also show a new icon that
 * updates on each UI_FRIEND_TAP_NEW event.
 */
using UnityEngine;

public class OpenFriendTab : MonoBehaviour
{
    public FRIEND_TAB friendTab;
    public GameObject new_icon;
    public string eventMethodName = "OnClick";


    private void Start()
    {
        if (friendTab == FRIEND_TAB.FRIEND ||
            friendTab == FRIEND_TAB.REQUESTED)
        {
            // 받은 친구요청 수가 변경될때마다 호출됨
            SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_FRIEND_TAP_NEW, gameObject,
                "NewIconReset");
            //초기 설정
            NewIconReset();
        }
    }

    /// <summary>
    /// 버튼이 활성화되면(화면에 보이면) 호출
    /// </summary>
    /// <param name="isActive"></param>
    private void OnActivate(bool isActive)
    {
        if (!isActive)
            return;

        // A button set to "OnActivate" opens its tab each time it becomes visible, and OnClick
        // then ignores clicks on it.
        if ("OnActivate" == eventMethodName)
        {
            OpenTab();
        }
    }

    /// <summary>
    /// 버튼 클릭시 마다 호출됨
    /// </summary>
    private void OnClick()
    {
        // An empty method name behaves like "OnClick".
        if (eventMethodName.Length == 0 || "OnClick" == eventMethodName)
        {
            OpenTab();
        }
    }

    void NewIconReset()
    {
        switch (friendTab)
        {
            case FRIEND_TAB.FRIEND: //내 친구 체크
                new_icon.SetActive(UserManager.instance.HasNewFriend());
                break;

            case FRIEND_TAB.REQUESTED: // 요청받은 탭 체크
                new_icon.SetActive(UserManager.instance.hasNewfriendRequest());
                break;
        }
    }

    private void OpenTab()
    {
        var eventObj = new CustomEventObj(CustomEventObj.UI_OPEN_FRIEND_TAB);
        // MyFriendList.OnSelectTab reads "param" and casts it back to FRIEND_TAB, so both sides
        // must use this key.
        eventObj.arguments.Add("param", friendTab);
        SingletonMono<EventManager>.Instance.dispatchEvent(eventObj);
    }
}
