/*
 * Queues mission ids and shows them one at a time as a sliding banner. Show appends ids and asks
 * for the next one. ShowNext does nothing while the banner is active; otherwise it pops the first
 * id, fills the labels, and activates the banner and restarts its tween. When the tween ends,
 * OnEndTween hides the banner and calls ShowNext again, which drains the queue in order until it
 * is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionAlarmUI : MonoBehaviour
{
    private static MissionAlarmUI instance_;
    public static MissionAlarmUI instance
    {
        get
        {
            // The first access loads the prefab from the asset bundle, instantiates it, and starts
            // it hidden so that ShowNext sees it as idle.
            if (null == instance_)
            {
                GameObject prefab = AssetBundleLoader.Load("ui/MissionAlarmUI.prefab", typeof(GameObject)) as GameObject;
                GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                instance_ = obj.GetComponent<MissionAlarmUI>();
                instance_.gameObject.SetActive(false);
            }
            return instance_;
        }
    }

    public UILabel typeLabel;
    public UILabel descLabel;
    public UILabel titleLabel;
    public UITweener tweener;
    private List<int> mission_list_ = new List<int>();

    private void Awake()
    {
        // Awake also assigns the instance, so an instance placed in a scene takes over without
        // going through the loader.
        instance_ = this;
    }

    public static void Show(List<int> mission_list)
    {
        if (LevelBase.instance != null)
        {
            UIRoot uiRoot = instance.GetComponent<UIRoot>();
            // While a level is running, the banner starts off the left edge. With activeHeight 640
            // and a 1280x720 screen, uiScale is 640/720*0.5 ≈ 0.444, so x ≈ -1280*0.444-0.5 ≈
            // -569.4.
            float uiScale = (float)uiRoot.activeHeight / Screen.height * 0.5f;
            instance.tweener.transform.localPosition = new Vector3(-Screen.width * uiScale - 0.5f, 0, 0);
        }
        instance.mission_list_.AddRange(mission_list);
        ShowNext();
    }

    private static void ShowNext()
    {
        // An active banner means one is still showing; the new ids stay queued until OnEndTween
        // calls back in.
        if (instance.gameObject.activeSelf)
        {
            return;
        }

        if (instance_.mission_list_.Count == 0)
        {
            instance_.gameObject.SetActive(false);
            return;
        }

        int id = instance_.mission_list_[0];
        instance_.mission_list_.RemoveAt(0);
        MissionData data = MissionManager.GetMissionData(id);
        if(data == null)
        {
            // Ids with no entry in the mission table are dropped, and the next one is tried at
            // once.
            ShowNext();
            return;
        }

        string mission_type = Localization.Localize("MISSION" + data.category);
        // The type label and the description share the same category-colored prefix; the
        // description adds the MISSION5 string after the type.
        instance.typeLabel.text = WrapText(mission_type, data);
        instance.descLabel.text = WrapText(mission_type + " " + Localization.Localize("MISSION5"), data);
        instance.titleLabel.text = data.title;

        instance.gameObject.SetActive(true);
        instance.tweener.Reset();
    }

    private static string WrapText(string text, MissionData data)
    {
        return GetTextColor(data) + text;
    }

    private static string GetTextColor(MissionData data)
    {
        // The prefixes are NGUI-style inline color tags keyed by the id-derived category; other
        // categories get no tag and keep the label's own color.
        switch (data.category)
        {
        case (int)MISSION_CATEGORY.DAILY_MISSION:
            return "[FF5951]";
        case (int)MISSION_CATEGORY.WEEKLY_MISSION:
            return "[D37DFF]";
        case (int)MISSION_CATEGORY.EVENT_DAILY_MISSION:
            return "[FFA45A]";
        case (int)MISSION_CATEGORY.EVENT_MISSION:
            return "[BAD874]";
        default:
            return string.Empty;
        }
    }

    private void OnEndTween()
    {
        // Hiding first matters: ShowNext returns early while the banner is active.
        instance_.gameObject.SetActive(false);
        ShowNext();
    }
}
