using System.Collections.Generic;

public partial class MissionManager
{
	/// <summary>
	/// Shows the missions that the replies reported accomplished since the last check, each once.
	/// </summary>
	public static void CheckAlarm()
	{
		List<int> ids = new List<int>();
		foreach (MissionData data in instance.missionTable_.Values)
		{
			if (data.updated)
			{
				data.updated = false;
				ids.Add(data.id);
			}
		}

		if (ids.Count > 0)
			MissionAlarmUI.Show(ids);
	}
}
