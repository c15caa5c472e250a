/*
 * Checks the session with the server each time the app resumes. Install creates a single instance
 * on a new object. A failed check shows an error popup whose OK button calls LoadTitle on this
 * object.
 */
using UnityEngine;

public class TimeoutObject : MonoBehaviour
{
    private const float SESSION_TIMEOUT = 10800.0f;
    private static TimeoutObject instance_ = null;
    private float timeStamp_ = 0.0f;

	void Start ()
    {
	}

    void OnApplicationPause(bool pause)
    {
        // No check is made while the progress UI is visible.
        if(ProgressUI.IsVisible())
        {
            return;
        }
        // The check runs only on resume, not when pausing.
        if(pause == false)
        {
            string url = "checksid?sid=" + UserManager.instance.myUser.sid;
            WWWUtil.instance.Get(url, gameObject, "onSuccess", "onFail");
        }
    }

    void onSuccess(string text)
    {
    }

    void onFail(string error)
    {
        // The error text decides which message is shown: signed out, session expired, or a general
        // error.
        if(error.Contains("signed-out"))
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR18"), gameObject, "LoadTitle");
        }
        else if(error.Contains("session-expired"))
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR2"), gameObject, "LoadTitle");
        }
        else
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR4"), gameObject, "LoadTitle");
        }
    }

    public static void Install()
    {
        // Once an instance exists, later calls return without creating another.
        if(null != instance_)
        {
            return;
        }

        GameObject newObj = new GameObject("TimeoutObject");
        instance_ =  newObj.AddComponent("TimeoutObject") as TimeoutObject;
    }
}
