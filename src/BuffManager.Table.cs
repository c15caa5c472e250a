using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The second half of BuffManager: buffs run out (Update counts each entry's time down), and entries are read
/// and removed as a whole. Every removal sends OnRemoveBuff, which stops the buff's effect.
/// </summary>
public partial class BuffManager
{
	void Update()
	{
		if (null == bufTable_)
			return;

		removeList_.Clear();
		foreach (DictionaryEntry entry in bufTable_)
		{
			BuffData buffData = (BuffData)entry.Value;
			buffData.time -= Time.deltaTime;
			if (buffData.time <= 0f)
				removeList_.Add((BuffType)entry.Key);
		}
		RemoveList();
	}

	// True when a harmful buff (one IsSelf does not list) is on.
	public bool HasDebuff()
	{
		if (null == bufTable_)
			return false;
		foreach (BuffType type in bufTable_.Keys)
		{
			if (!IsSelf(type))
				return true;
		}
		return false;
	}

	public bool HasBuff()
	{
		if (null == bufTable_)
			return false;
		foreach (BuffType type in bufTable_.Keys)
		{
			if (IsSelf(type))
				return true;
		}
		return false;
	}

	// Removes the harmful buffs (Cleanse, Cancel). Cancel (bCancel) keeps its own entry, which is harmful too.
	public void RemoveBuff(bool bCancel)
	{
		if (null == bufTable_)
			return;

		removeList_.Clear();
		foreach (BuffType type in bufTable_.Keys)
		{
			if (IsSelf(type))
				continue;
			if (bCancel && BuffType.Cancel == type)
				continue;
			removeList_.Add(type);
		}
		RemoveList();
	}

	public void ClearAllBuff()
	{
		if (null == bufTable_)
			return;

		removeList_.Clear();
		foreach (BuffType type in bufTable_.Keys)
			removeList_.Add(type);
		RemoveList();
	}

	public List<BuffData> GetBuffList()
	{
		List<BuffData> list = new List<BuffData>();
		if (null != bufTable_)
		{
			foreach (BuffData buffData in bufTable_.Values)
				list.Add(buffData);
		}
		return list;
	}

	// The buffs that carry over to the hero tagged in.
	public BuffData[] GetMainTainBuff()
	{
		List<BuffData> list = new List<BuffData>();
		foreach (BuffData buffData in GetBuffList())
		{
			if (buffData.maintainTag)
				list.Add(buffData);
		}
		return list.ToArray();
	}

	void RemoveList()
	{
		BuffType[] types = removeList_.ToArray();
		removeList_.Clear();
		foreach (BuffType type in types)
		{
			bufTable_.Remove(type);
			OnRemoveBuff(type);
		}
	}
}
