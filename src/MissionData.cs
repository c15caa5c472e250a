/// <summary>
/// Holds one mission: its table fields loaded from the mission list file, and its server state
/// (accomplish_yn, reward_yn, acc_cnt). It also has two client-side flags and a category derived
/// from the id range.
/// </summary>
public class MissionData
{
    public int id;
    public string title;
    public string desc;

    public int mission_type;
    public int daily_type;
    public int reward_type;
    public int reward_qty;
    public int cond1;
    public int cond2;

    public bool accomplish_yn;
    public bool reward_yn;
    public int acc_cnt;

    // client variable
    public bool visible;
    public bool updated;

    // mission id 분류 기준
    // 일일 : 1~
    // 주간 : 1000~
    // 이벤트 일일 : 10000~
    // 이벤트 : 100000~
    // 알림 전용 : 1000000~
    public int category
    {
        // The first bound the id falls under decides the category. For example, id 1500 passes the
        // 1000 test and is under 10000, giving WEEKLY_MISSION. Any id of 1000000 or more is
        // ALARM_ONLY.
        get
        {
            if (id < 1000)
                return (int)MISSION_CATEGORY.DAILY_MISSION;
            else if (id < 10000)
                return (int)MISSION_CATEGORY.WEEKLY_MISSION;
            else if (id < 100000)
                return (int)MISSION_CATEGORY.EVENT_DAILY_MISSION;
            else if (id < 1000000)
                return (int)MISSION_CATEGORY.EVENT_MISSION;
            return (int)MISSION_CATEGORY.ALARM_ONLY;
        }
    }
}
