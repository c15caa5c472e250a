/*
 * Click handler that switches the lobby to a set scene, or back to the previous scene when the
 * scene is None, and can refuse guests with an error popup.
 */
using UnityEngine;

public class ClickToSwitchScene : MonoBehaviour {
    
    public LobbyScene scene;
    public bool lockOnGuestMode = false;

    void OnClick()
    {
        if(lockOnGuestMode)
        {
            if (UserManager.instance.myUser.isGuest)
            {
                PopupUI.instance.ShowOk(Localization.Localize("ERROR19"));
                return;
            }
        }

        // None means go back rather than naming a target scene.
        if(LobbyScene.None == scene)
        {
            LobbySceneBase.instance.SwitchToPrevScene();
        }
        else
        {
            LobbySceneBase.instance.SwitchScene(scene);
        }
    }

}
