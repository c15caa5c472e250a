/*
 * Shows or hides a "new" marker for one lobby category. Start subscribes message and history
 * markers to one update event and mission markers to another. OnEnable and SetNewMark refresh the
 * marker right away. MessageUpdate checks the source that matches the category: friend requests,
 * unread messages, mission rewards or history.
 */
using UnityEngine;

public class NewIcon : MonoBehaviour 
{
    public LOBBY_NEW_MARK status;

    public GameObject new_icon;

	void Start ()
    {
        // Friend markers get no event listener here, so they refresh only on enable or through
        // SetNewMark.
        switch(status)
        {
            case LOBBY_NEW_MARK.NEW_MESSAGE:
            case LOBBY_NEW_MARK.NEW_HISTORY:
                bool b = SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_MSG_NEW_UPDATE, gameObject, "MessageUpdate");
                break;

            case LOBBY_NEW_MARK.NEW_MISSION:
                bool c = SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_MISSION_NEW_UPDATE, gameObject, "MissionInit");
                break;
        }
	}

	void OnEnable()
	{
        MessageUpdate();
	}

    void SetNewMark(LOBBY_NEW_MARK type)
    {
        status = type;
        MessageUpdate();
    }

	void MessageUpdate()
	{
        switch(status)
        {
            case LOBBY_NEW_MARK.NEW_FREND:
                new_icon.SetActive(UserManager.instance.hasNewfriendRequest());
                break;

            case LOBBY_NEW_MARK.NEW_MESSAGE:
                int count = UserManager.instance.myUser.unread_msg;
                new_icon.SetActive(count > 0);
                break;

            case LOBBY_NEW_MARK.NEW_MISSION:
                new_icon.SetActive(MissionManager.IsRewardExist());
                break;

            case LOBBY_NEW_MARK.NEW_HISTORY:
                new_icon.SetActive(FeatureSettingManager.instance.isNewHistory());
                break;

            // Any other status leaves the marker as it is.
            default:
                break;
        }
	}

    /// <summary>
    /// Event target for mission updates; it runs the same check as the mission case in
    /// MessageUpdate.
    /// </summary>
    public void MissionInit()
    {
        new_icon.SetActive(MissionManager.IsRewardExist());
    }
}
