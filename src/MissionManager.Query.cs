using System.Collections.Generic;

public partial class MissionManager
{
	/// <summary>
	/// The visible missions of a category (MISSION_CATEGORY), in no particular order.
	/// </summary>
	public static MissionData[] GetMissionDataList(int category)
	{
		List<MissionData> list = new List<MissionData>();
		foreach (MissionData data in instance.missionTable_.Values)
		{
			if (data.visible && data.category == category)
			{
				list.Add(data);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// True while a visible mission of the category (-1: any) is accomplished and not rewarded.
	/// </summary>
	public static bool IsRewardExist(int category = -1)
	{
		foreach (MissionData data in instance.missionTable_.Values)
		{
			if (data.visible && (category == -1 || data.category == category) && data.accomplish_yn && !data.reward_yn)
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsEventMissionExist()
	{
		return GetMissionDataList((int)MISSION_CATEGORY.EVENT_MISSION).Length > 0;
	}

	/// <summary>
	/// The title of an alarm-only mission newly reported accomplished, once; "" when there is none.
	/// </summary>
	public static string GetAccomplishedPongEventMission()
	{
		foreach (MissionData data in instance.missionTable_.Values)
		{
			if (data.category == (int)MISSION_CATEGORY.ALARM_ONLY && data.accomplish_yn && data.updated)
			{
				data.updated = false;
				return data.title;
			}
		}
		return string.Empty;
	}
}
