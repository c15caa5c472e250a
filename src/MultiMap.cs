using System.Collections.Generic;

/// <summary>
/// A list of values per key. A missing key reads as an empty list that is not stored.
/// </summary>
public class MultiMap<T>
{
	private Dictionary<object, List<T>> table_ = new Dictionary<object, List<T>>();

	public bool ContainsKey(object key)
	{
		return table_.ContainsKey(key);
	}

	public void Add(object key, T value)
	{
		List<T> list;
		if (!table_.TryGetValue(key, out list))
		{
			list = new List<T>();
			table_.Add(key, list);
		}
		list.Add(value);
	}

	public List<T> this[object key]
	{
		get
		{
			List<T> list;
			if (table_.TryGetValue(key, out list))
				return list;
			return new List<T>();
		}
	}
}
