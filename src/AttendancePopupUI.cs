/*
 * Shows the attendance popup once for each new attendance, then runs one follow-up lobby action
 * picked by the caller's code. The instance property reuses a copy already in the scene or
 * instantiates the prefab, and leaves it inactive until Show. Show stores the follow-up code. When
 * no attendance is pending it runs that action at once; otherwise it turns on the popup after
 * switching off collision on the other UI cameras. Hide restores those cameras, deactivates the
 * popup and runs the follow-up.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttendancePopupUI : MonoBehaviour {

    static AttendancePopupUI instance_ = null;
    public static AttendancePopupUI instance
    {
        get
        {
            // This runs on first access only, and the popup starts inactive whether it was found
            // or created, so nothing shows before Show.
            if(null == instance_)
            {
                instance_ = FindObjectOfType(typeof(AttendancePopupUI)) as AttendancePopupUI;
                if(null == instance_)
                {
                    GameObject prefab = AssetBundleLoader.Load("ui/AttendancePopupUI.prefab", typeof(GameObject)) as GameObject;
                    GameObject newObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                    instance_ = newObj.GetComponent<AttendancePopupUI>();
                }
                instance_.gameObject.SetActive(false);
            }
            return instance_;
        }
    }

    public UICamera rootCamera = null;
    private List<UICamera> cameraList_ = new List<UICamera>();
    /// <summary>
    /// Follow-up code read by OnClose: 0 opens the tutorial, 1 the reward panel, 2 the max level
    /// popup, and any other value the review event.
    /// </summary>
    private int onHideAction_ = 0;
    
    void Start()
    {
    }

    public void Show(int onHideAction)
    {
        onHideAction_ = onHideAction;
        // With nothing new to show, the popup is skipped and the follow-up action runs at once.
        if( 0 == UserManager.instance.myUser.attendance_new )
        {
            OnClose();
            return;
        }
        EnableCollision(false);
        gameObject.SetActive(true);
        // Clearing the flag makes the popup appear only once for each time the user's flag is set.
        UserManager.instance.myUser.attendance_new = 0;
    }

    void Hide()
    {
        EnableCollision(true);
        gameObject.SetActive(false);
        OnClose();
    }

    void OnClose()
    {
        if( onHideAction_ == 0 )
        {
            TutorialUI.Show(100, LobbyMain.instance.gameObject);
        }
        else if( onHideAction_ == 1 )
        {
            LobbyMain.instance.ShowRewardPanel();
        }
        else if( onHideAction_ == 2 )
        {
            MaxLevelPopupUI.instance.Show();
        }
        else
        {
            PopupUI.instance.ShowReviewEvent(LobbyMain.instance.gameObject, "MoveToReview", string.Empty);
        }
    }

    void EnableCollision(bool enable)
    {
        if( enable == false )
        {
            // Only cameras this call switches off are recorded, so re-enabling leaves rootCamera
            // and cameras that were already off untouched.
            cameraList_.Clear();

            UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
            foreach(UICamera camera in cameras)
            {
                if(camera == rootCamera)
                {
                    continue;
                }
                if(camera.IsCollisionEnabled())
                {
                    camera.EnableCollision(false);
                    cameraList_.Add(camera);
                }
            }
            return;
        }

        foreach(UICamera camera in cameraList_)
        {
            // A camera destroyed since it was recorded compares equal to null in Unity and is
            // skipped.
            if(null != camera)
            {
                camera.EnableCollision(true);
            }
        }
    }
}
