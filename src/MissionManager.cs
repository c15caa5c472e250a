/*
 * Keeps the static mission table and applies server replies to it. The instance is created on
 * first use, and the table is loaded from a JSON text asset whenever it is empty. Entries are
 * keyed by id, so GetMissionData returns the shared MissionData objects whose server fields the
 * update methods change in place. Each update method walks a LitJson token stream to one object's
 * ObjectEnd and applies the fields it saw to the mission with that id. SetLoginNewIcon raises the
 * mission-new event once per login_updated cycle.
 */
using System.Collections;
using UnityEngine;

//================================
// 미션매니저
//================================
public partial class MissionManager
{
    /// <summary>
    /// Starts true, and SetLoginNewIcon clears it after announcing a reward; until it is set again,
    /// later lists raise no event.
    /// </summary>
    public static bool login_updated = true;
    private const int MISSION_NEWBIE_DAY = 6;
    private const int MISSION_NEWBIE_WEEK = 1006;

    private static MissionManager instance_;
    private Hashtable missionTable_ = new Hashtable();

    private MissionManager()
    {
    }

    public static MissionManager instance
    {
        get
        {
            // If the text asset fails to load, the table stays empty and every later access tries
            // the load again.
            if (instance_ == null)
                instance_ = new MissionManager();
            if (instance_.missionTable_.Count == 0)
                instance_.LoadMissionData();
            return instance_;
        }
    }

    public static void Reset()
    {
        // Dropping the instance discards every mission's server state; the next access rebuilds
        // the table from the file.
        instance_ = null;
    }

    private void LoadMissionData()
    {
        missionTable_.Clear();
        TextAsset file = AssetBundleLoader.Load("text/data/missionList.txt", typeof(TextAsset)) as TextAsset;
        if (null == file) return;

        MissionData mission = null;

        LitJson.JsonReader reader = new LitJson.JsonReader(file.text);
        // The parser is token-driven: ObjectStart makes a fresh mission, each PropertyName fills
        // one field, and ObjectEnd stores it. Unknown properties are ignored.
        while (reader.Read())
        {
            if ("ObjectStart" == reader.Token.ToString())
            {
                mission = new MissionData();
            }
            else if ("ObjectEnd" == reader.Token.ToString())
            {
                // Hashtable.Add throws on a duplicate key, so the file must not repeat a mission
                // id.
                missionTable_.Add(mission.id, mission);
            }
            else if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "id"))
                {
                    mission.id = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "title"))
                {
                    mission.title = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "description"))
                {
                    mission.desc = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "mission_type"))
                {
                    mission.mission_type = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "daily_type"))
                {
                    mission.daily_type = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "reward_type"))
                {
                    mission.reward_type = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "reward_qty"))
                {
                    mission.reward_qty = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "cond1"))
                {
                    mission.cond1 = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "cond2"))
                {
                    mission.cond2 = JsonUtil.GetValueInt(reader);
                }
            }
        }
    }

    public static MissionData GetMissionData(int id)
    {
        // Unknown ids return null; callers here skip such entries instead of failing.
        if (instance.missionTable_.ContainsKey(id) == false)
            return null;

        return instance.missionTable_[id] as MissionData;
    }

    public static void ReceiveMissionList(string text)
    {
        LitJson.JsonReader reader = new LitJson.JsonReader(text);

        while (reader.Read())
        {
            // States from the list reply are applied with neither the updated flag nor an alarm
            // check, and then the login reward icon is considered.
            if (JsonUtil.IsPropertyName(reader, "missionlist"))
            {
                UpdateMissionList(reader, false, false);
                SetLoginNewIcon();
            }
        }
    }

    public static void UpdatePongMissionList(string text)
    {
        LitJson.JsonReader reader = new LitJson.JsonReader(text);
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "missionlist"))
            {
                int mission_id = 0;
                int accomplish = -1;
                while (reader.Read())
                {
                    if (JsonUtil.IsValueNull(reader))
                    {
                        break;
                    }

                    if ("ArrayEnd" == reader.Token.ToString())
                    {
                        break;
                    }
                    else if ("ObjectEnd" == reader.Token.ToString())
                    {
                        MissionData data = GetMissionData(mission_id);
                        if (data != null)
                        {
                            // Only alarm-only missions not yet accomplished are touched; they
                            // become visible and take the sent accomplish state, and a newly
                            // accomplished one is flagged and logged.
                            if (data.category == (int)MISSION_CATEGORY.ALARM_ONLY && data.accomplish_yn == false)
                            {
                                data.visible = true;
                                if (accomplish != -1)
                                {
                                    data.accomplish_yn = (accomplish == 1);
                                    if (data.accomplish_yn)
                                    {
                                        data.updated = true;
                                        NMLog.MissionComplete(data.id);
                                    }
                                }
                            }
                        }
                    }
                    else if ("ObjectStart" == reader.Token.ToString())
                    {
                        accomplish = -1;
                    }
                    else if ("PropertyName" == reader.Token.ToString())
                    {
                        if (JsonUtil.IsPropertyName(reader, "accomplish_yn"))
                        {
                            accomplish = JsonUtil.GetValueBoolean(reader) ? 1 : 0;
                        }
                        else if (JsonUtil.IsPropertyName(reader, "mission_id"))
                        {
                            mission_id = JsonUtil.GetValueInt(reader);
                        }
                    }
                }
            }
        }
    }

    public static void UpdateMissionList(LitJson.JsonReader reader, bool update = true, bool checkAlarm = true)
    {
        int id = 0;
        // -1 means the field did not appear in the current object, so a partial object changes
        // only what it carries. For example, {"mission_id":12,"reward_yn":true} sets only
        // reward_yn on mission 12.
        int accomplish = -1;
        int reward = -1;
        int acc_cnt = -1;
        while (reader.Read())
        {
            // A null value or the end of the array stops reading, so this consumes exactly the
            // mission array that follows the property name.
            if (JsonUtil.IsValueNull(reader))
            {
                break;
            }

            if ("ArrayEnd" == reader.Token.ToString())
            {
                break;
            }
            else if ("ObjectEnd" == reader.Token.ToString())
            {
                MissionData data = GetMissionData(id);
                if (data != null)
                {
                    // Any mission named by the server becomes visible, even when the object
                    // carries no state fields.
                    data.visible = true;
                    if (accomplish != -1)
                    {
                        data.accomplish_yn = (accomplish == 1);
                        // updated and the completion log are set only when the caller asks for
                        // update and the mission comes back accomplished.
                        if (update && data.accomplish_yn)
                        {
                            data.updated = true;
                            NMLog.MissionComplete(data.id);
                        }
                    }
                    if (reward != -1)
                    {
                        data.reward_yn = (reward == 1);
                    }
                    if (acc_cnt != -1)
                    {
                        data.acc_cnt = acc_cnt;
                    }
                }
            }
            else if ("ObjectStart" == reader.Token.ToString())
            {
                // Resetting the sentinels at each object start keeps one mission's fields from
                // leaking into the next.
                accomplish = -1;
                reward = -1;
                acc_cnt = -1;
            }
            else if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "accomplish_yn"))
                {
                    accomplish = JsonUtil.GetValueBoolean(reader) ? 1 : 0;
                }
                else if (JsonUtil.IsPropertyName(reader, "reward_yn"))
                {
                    reward = JsonUtil.GetValueBoolean(reader) ? 1 : 0;
                }
                else if (JsonUtil.IsPropertyName(reader, "acc_cnt"))
                {
                    acc_cnt = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "mission_id"))
                {
                    id = JsonUtil.GetValueInt(reader);
                }
            }
        }

        // CheckAlarm runs once after the whole array, and only when checkAlarm is true; every
        // caller here passes false.
        if (checkAlarm)
            CheckAlarm();
    }

    public static void SetLoginNewIcon()
    {
        if (login_updated == false)
            return;

        // When no reward exists, the flag stays set, so a later list can still raise the event.
        if (IsRewardExist(-1))
        {
            SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MISSION_NEW_UPDATE));
            login_updated = false;
        }
    }
}
