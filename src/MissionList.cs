/*
 * Fills the mission tab grid with one row per mission of the selected tab, and claims rewards.
 * Enabling the panel flags a request that Update sends on the next frame. Its reply updates
 * MissionManager, then the rows are rebuilt. The rebuild happens directly or, when event missions
 * exist, after switching to the event tab. Tab changes arrive through OnActivate and redraw only
 * once data has arrived. Reward claims go to the server singly or for the whole tab. Their reply
 * updates the user's totals and the mission states before redrawing.
 */
using System;
using UnityEngine;

public class MissionList : MonoBehaviour
{
    public GameObject prefab;
    public GameObject pongPrefab;

    public UIButton receiveButton;
    public UICustomCheckbox[] checkBoxes;
    public UISprite[] newIcons;

    private bool isRequested_;
    private bool isDataReceived_;

    private void Start()
    {
    }

    private void OnEnable()
    {
        // The request is deferred to Update, so it goes out once per enable rather than from
        // inside the enable callback.
        isRequested_ = true;
    }

    private void OnDisable()
    {
        // Disabling drops all rows and raises the mission-new event so other UI can refresh its
        // indicator.
        GetComponent<UIGrid>().Clear();

        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MISSION_NEW_UPDATE));
    }

    private void Update()
    {
        if (isRequested_)
        {
            SendGetMissionList();
            isRequested_ = false;
        }
    }

    private void SendGetMissionList()
    {
        // Cleared until the reply arrives, so UpdateUI and OnActivate draw nothing from stale data
        // in between.
        isDataReceived_ = false;
        string url = "getmissionlist?sid=" + UserManager.instance.myUser.sid;
        WWWUtil.instance.Get(url, gameObject, "onSuccess", "LoadTitle");
    }

    private void onSuccess(string text)
    {
        isDataReceived_ = true;
        MissionManager.ReceiveMissionList(text);
        // When event missions exist, the fourth checkbox (mission type 4) is checked instead of
        // redrawing here. UpdateUI is called directly only in the else branch.
        if (MissionManager.IsEventMissionExist() && !checkBoxes[3].isChecked)
        {
            checkBoxes[3].isChecked = true;
        }
        else
        {
            UpdateUI();
        }
    }

    private void OnActivate(bool isActive)
    {
        if (isActive == false)
        {
            return;
        }

        if (isDataReceived_ == false)
        {
            return;
        }

        UpdateUI();
    }

    private int GetSelectedMissionType()
    {
        // The first checked box wins and its index is shifted by one. For example, checkBoxes[1]
        // checked gives 2. With none checked, the result is 1.
        for (int i = 0; i < checkBoxes.Length; ++i)
        {
            if (checkBoxes[i].isChecked == true)
                return i + 1;
        }

        return 1;
    }

    private void UpdateUI()
    {
        if (isDataReceived_ == false)
        {
            return;
        }

        GetComponent<UIGrid>().ClearImmediate();
        MissionData[] datalist = MissionManager.GetMissionDataList(GetSelectedMissionType());
        // Sorting puts unclaimed accomplished missions first and claimed ones last, as SortFunc
        // defines.
        Array.Sort(datalist, SortFunc);
        foreach (MissionData data in datalist)
        {
            GameObject obj = Instantiate(prefab) as GameObject;
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            // SetData is reached by SendMessage, which also calls the private SetData on
            // MissionListSlot; the rows are parented here so their SendGetReward messages reach
            // this object.
            obj.SendMessage("SetData", data);
        }

        // The extra pong row is added only on the event tab, only when the timed lobby is Pong,
        // and only when the tab has at least one mission.
        if (UserManager.instance.TimedInfo == LobbyBg.Pong && datalist.Length > 0)
        {
            if (GetSelectedMissionType() == (int)MISSION_CATEGORY.EVENT_MISSION)
            {
                GameObject pongObject = Instantiate(pongPrefab) as GameObject;
                pongObject.transform.parent = transform;
                pongObject.transform.localPosition = Vector3.zero;
                pongObject.transform.localScale = Vector3.one;
            }
        }

        // Rows were all placed at zero; the grid lays them out on its next update, and the scroll
        // panel is reset to the top.
        GetComponent<UIGrid>().repositionNow = true;

        UIDraggablePanel scrollView = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        scrollView.ResetPosition();

        UpdateNewIcons();

        // The weekly tab always shows the reset-time tooltip after drawing.
        if (GetSelectedMissionType() == (int)MISSION_CATEGORY.WEEKLY_MISSION)
        {
            ClickResetTime();
        }
    }

    private void ClickResetTime()
    {
        // The tooltip anchor is offset by -60 on x and +44 on y in the checkbox's parent space,
        // then converted to world space for TooltipUI.
        Vector3 localPos = checkBoxes[1].transform.localPosition;
        localPos.x -= 60;
        localPos.y += 44;
        localPos = checkBoxes[1].transform.parent.TransformPoint(localPos);
        TooltipUI.Show(Localization.Localize("LOBBY28"), string.Empty, localPos.x, localPos.y, 0, TextAnchor.UpperLeft, 3);
    }

    private void UpdateNewIcons()
    {
        int selectedId = GetSelectedMissionType();
        for (int i = 0; i < newIcons.Length; ++i)
        {
            // Each icon shows whether its mission type (index plus one) has a reward to claim. The
            // receive button follows only the icon of the selected tab.
            newIcons[i].gameObject.SetActive(MissionManager.IsRewardExist(i + 1));
            if (i + 1 == selectedId)
            {
                receiveButton.isEnabled = newIcons[i].gameObject.activeSelf;
            }
        }
    }

    public static int SortFunc(MissionData a, MissionData b)
    {
        // Claimed missions sort after unclaimed ones. Among equals, accomplished missions come
        // first, and ties fall back to ascending id. For example, two unclaimed missions with ids
        // 3 and 7, where only 7 is accomplished, sort as 7, 3.
        if (a.reward_yn && !b.reward_yn)
        {
            return 1;
        }
        else if (!a.reward_yn && b.reward_yn)
        {
            return -1;
        }
        if (a.accomplish_yn && !b.accomplish_yn)
        {
            return -1;
        }
        else if (!a.accomplish_yn && b.accomplish_yn)
        {
            return 1;
        }
        if (a.id < b.id)
        {
            return -1;
        }
        else if (a.id > b.id)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    private void SendGetAllRewards()
    {
        string url = "getmissionreward?sid=" + UserManager.instance.myUser.sid;
        MissionData[] datalist = MissionManager.GetMissionDataList(GetSelectedMissionType());
        foreach (MissionData data in datalist)
        {
            // Only accomplished, unclaimed missions are requested. For ids 3 and 7 the query ends
            // "&id=3&id=7"; with none, only the sid is sent.
            if (data.accomplish_yn && !data.reward_yn)
            {
                url += "&id=" + data.id;
            }
        }
        WWWUtil.instance.Get(url, gameObject, "onSuccessReward", "LoadTitle");
    }

    private void SendGetReward(int mission_id)
    {
        string url = "getmissionreward?sid=" + UserManager.instance.myUser.sid;
        url += "&id=" + mission_id;
        WWWUtil.instance.Get(url, gameObject, "onSuccessReward", "LoadTitle");
    }

    /// <summary>
    /// The reward reply carries the user's new totals and the claimed missions (reward_yn), so the
    /// currencies and the rows redraw from it.
    /// </summary>
    private void onSuccessReward(string text)
    {
        LitJson.JsonReader reader = new LitJson.JsonReader(text);
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "coin"))
            {
                UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "cash"))
            {
                UserManager.instance.myUser.cash = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "life"))
            {
                UserManager.instance.myUser.life = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "friendship_pnt"))
            {
                UserManager.instance.myUser.friendship = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "mission_list"))
            {
                // The returned states are applied without setting updated or checking alarms,
                // since this is a claim reply, not new progress.
                MissionManager.UpdateMissionList(reader, false, false);
            }
        }

        // UI_UPDATE lets the currency displays pick up the new totals before the rows are redrawn.
        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
        UpdateUI();
    }
}
