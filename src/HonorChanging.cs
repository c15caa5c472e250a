/*
 * Exchanges honor points for stars. One of four buttons picks an item and, if the user has enough
 * honor, opens a confirm popup that Update fills once. PopupOk then sends the exchange request
 * with the chosen index.
 */
using UnityEngine;
using LitJson;

public class HonorChanging : MonoBehaviour {
    public UILabel starLabel;
    public UILabel honorLabel;
    public UILabel changingHonorLabel;
    public UIPanel popupPanel;
    public GameObject main;

    /// <summary>
    /// Honor cost per item, indexed by item number minus one.
    /// </summary>
    int[] honorNum = { 0, 300000, 500000, 800000 };
    bool popup_update_;

    int sendId;
    int star;

    void OnEnable() {
        honorLabel.text = string.Format("{0:#,###0}", UserManager.instance.myUser.honor);
        sendId = 0;
        // Re-arms the one-time popup fill each time the panel opens.
        popup_update_ = true;
    }

    void Update() {
        if (sendId == 0) {
            return;
        }

        if (popup_update_ == false) {
            return;
        }

        // Item n gives n + 2 stars, so item 3 shows 5 stars at a cost of 500000 honor.
        star = 3 + (sendId - 1);
        starLabel.text = star.ToString();
        changingHonorLabel.text = honorNum[sendId - 1].ToString();
        popup_update_ = false;
    }

    void PopupOk() {
        string url = "exchangehonorpnt?sid=" + UserManager.instance.myUser.sid;
        url += "&goods_index=" + sendId.ToString();
        WWWUtil.instance.Get(url, main, "onSuccessChangeHonor", "LoadTitle");
    }

    void SetSendId_1() {
        CheckData(1);
    }
    void SetSendId_2() {
        CheckData(2);
    }
    void SetSendId_3() {
        CheckData(3);
    }
    void SetSendId_4() {
        CheckData(4);
    }
    void CheckData(int id) {
        if (honorNum[id - 1] <= UserManager.instance.myUser.honor) {
            popupPanel.gameObject.SetActive(true);
            sendId = id;
        }
        else {
            // Without enough honor, the panel hides, an error shows, and the choice is cleared.
            gameObject.SetActive(false);
            PopupUI.instance.ShowOk(Localization.Localize("ERROR34"), null, string.Empty);
            sendId = 0;
        }
    }
}
