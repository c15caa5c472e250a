/*
 * Builds three lookup tables the first time any getter runs: equipment rows by id, each equipment
 * id's set id, and set rows by id. Both JSON text assets are walked token by token with JsonUtil.
 * Every getter calls Load first, and Load returns at once when the tables already exist. Nothing
 * here clears or reloads the tables afterwards.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The equipment table: text/data/equipList.txt {id, name, icon, cate1 (1 weapon, else armor),
/// cate2, grade, price, type1, value1, type2, value2, set (0 none)} and text/data/setItemList.txt
/// {id, name, icon, weapons [ids], armors [ids], type1, value1, type2, value2}. Read on first use;
/// unknown ids give null, "" or 0.
/// </summary>
public static class EquipDataManager
{
	/// <summary>
	/// Null until the first Load; its being non-null is the only loaded flag for all three tables.
	/// </summary>
	private static Dictionary<int, EquipData> equips_;
	private static Dictionary<int, int> setIds_;
	private static Dictionary<int, SetAbilData> sets_;

	private static void Load()
	{
		if (null != equips_)
		{
			return;
		}
		// All three tables are made before any reading, so a missing asset leaves empty tables and
		// Load never tries again.
		equips_ = new Dictionary<int, EquipData>();
		setIds_ = new Dictionary<int, int>();
		sets_ = new Dictionary<int, SetAbilData>();

		JsonReader reader = Open("text/data/equipList.txt");
		EquipData data = null;
		// Stored into setIds_ for the row's id when the row's object closes, so "set" has to
		// appear inside the row it belongs to.
		int setId = 0;
		while (null != reader && reader.Read())
		{
			if (JsonUtil.IsObjectStartToken(reader))
			{
				data = new EquipData();
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				// Rows are keyed by id at the object's end; a repeated id keeps the later row.
				equips_[data.id] = data;
				setIds_[data.id] = setId;
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "id"))
					data.id = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "name"))
					data.name = JsonUtil.GetValue(reader);
				else if (JsonUtil.IsPropertyName(reader, "icon"))
					data.icon = JsonUtil.GetValue(reader);
				else if (JsonUtil.IsPropertyName(reader, "cate1"))
					data.cate1 = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "cate2"))
					data.cate2 = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "grade"))
					data.grade = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "price"))
					data.price = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "type1"))
					data.type1 = (EquipAbilityType)JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "value1"))
					data.value1 = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "type2"))
					data.type2 = (EquipAbilityType)JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "value2"))
					data.value2 = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "set"))
					setId = JsonUtil.GetValueInt(reader);
			}
		}

		// Same pattern for the sets; the weapons and armors arrays are filled by pointing ids at
		// the set's own list.
		reader = Open("text/data/setItemList.txt");
		SetAbilData set = null;
		List<int> ids = null;
		while (null != reader && reader.Read())
		{
			if (JsonUtil.IsObjectStartToken(reader))
			{
				set = new SetAbilData();
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				sets_[set.id] = set;
			}
			else if (JsonUtil.IsArrayEndToken(reader))
			{
				// Cleared at each array's end so that no later Int token lands in the list.
				ids = null;
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "id"))
					set.id = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "name"))
					set.name = JsonUtil.GetValue(reader);
				else if (JsonUtil.IsPropertyName(reader, "icon"))
					set.icon = JsonUtil.GetValue(reader);
				else if (JsonUtil.IsPropertyName(reader, "weapons"))
					ids = set.weapons;
				else if (JsonUtil.IsPropertyName(reader, "armors"))
					ids = set.armors;
				else if (JsonUtil.IsPropertyName(reader, "type1"))
					set.type1 = (EquipAbilityType)JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "value1"))
					set.value1 = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "type2"))
					set.type2 = (EquipAbilityType)JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "value2"))
					set.value2 = JsonUtil.GetValueInt(reader);
			}
			else if (null != ids && reader.Token == JsonToken.Int)
			{
				// Array elements reach this loop as bare Int tokens, because the property branch
				// only picks the list and reads nothing: "weapons":[101,102] adds 101, then 102,
				// to set.weapons.
				ids.Add((int)reader.Value);
			}
		}
	}

	/// <summary>
	/// Returns null when the asset is missing; both read loops test for null before reading.
	/// </summary>
	private static JsonReader Open(string path)
	{
		TextAsset file = AssetBundleLoader.Load(path, typeof(TextAsset)) as TextAsset;
		return null == file ? null : new JsonReader(file.text);
	}

	public static EquipData GetEquipData(int itemId)
	{
		Load();
		EquipData data;
		// TryGetValue leaves data null for an unknown id.
		equips_.TryGetValue(itemId, out data);
		return data;
	}

	public static string GetEquipName(int itemId)
	{
		EquipData data = GetEquipData(itemId);
		return null == data ? string.Empty : data.name;
	}

	public static int GetSetId(int itemId)
	{
		Load();
		int setId;
		// An unknown id gives 0, the same value a row with "set" 0 stores.
		setIds_.TryGetValue(itemId, out setId);
		return setId;
	}

	public static SetAbilData GetSetData(int setId)
	{
		Load();
		SetAbilData data;
		sets_.TryGetValue(setId, out data);
		return data;
	}

	public static SetAbilData GetSetDataByEquip(int itemId)
	{
		// An item without a set goes through id 0, so the result is null unless some set row has
		// id 0.
		return GetSetData(GetSetId(itemId));
	}

	/// <summary>
	/// The icons the equipment gacha spins through: the won item's first, then every item's.
	/// </summary>
	public static Texture[] GetRandomIconTextures(int itemId)
	{
		Load();
		List<Texture> list = new List<Texture>();
		// The won item is first and appears again among all items, so the array has equips_.Count
		// + 1 entries. The rest follow dictionary enumeration order, which Dictionary does not
		// promise.
		list.Add(GetEquipData(itemId).iconTexture);
		foreach (EquipData data in equips_.Values)
		{
			list.Add(data.iconTexture);
		}
		return list.ToArray();
	}
}
