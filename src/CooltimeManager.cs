using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the players' running cooldowns by csn, so a hero tagged out keeps cooling down. SkillManager hands its
/// lists over (Set) and reads them back (Get); only this Update counts them down outside PvP, and SkillManager
/// removes the entries that reach 0.
/// </summary>
public class CooltimeManager : MonoBehaviour
{
	public static CooltimeManager instance;

	Dictionary<int, List<SkillTimeData>> skillTable_ = new Dictionary<int, List<SkillTimeData>>();
	Dictionary<int, List<SkillTimeData>> passiveTable_ = new Dictionary<int, List<SkillTimeData>>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void SetMySkillCooltime(int csn, List<SkillTimeData> list)
	{
		skillTable_[csn] = list;
	}

	public void SetMyPassiveSkillCooltime(int csn, List<SkillTimeData> list)
	{
		passiveTable_[csn] = list;
	}

	public List<SkillTimeData> GetMySkillCooltime(int csn)
	{
		return Get(skillTable_, csn);
	}

	public List<SkillTimeData> GetMyPassiveSkillCooltime(int csn)
	{
		return Get(passiveTable_, csn);
	}

	void Update()
	{
		CountDown(skillTable_);
		CountDown(passiveTable_);
	}

	static List<SkillTimeData> Get(Dictionary<int, List<SkillTimeData>> table, int csn)
	{
		List<SkillTimeData> list;
		if (!table.TryGetValue(csn, out list))
			list = new List<SkillTimeData>();
		return list;
	}

	static void CountDown(Dictionary<int, List<SkillTimeData>> table)
	{
		foreach (List<SkillTimeData> list in table.Values)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				SkillTimeData data = list[i];
				data.remainTime -= Time.deltaTime;
				list[i] = data;
			}
		}
	}
}
