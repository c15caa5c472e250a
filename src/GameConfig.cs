/*
 * Reads the boss-type multipliers into a dictionary on the first access to ins and returns them
 * per boss type. Each row is gathered from its properties and stored when its object closes.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Mob status multipliers by boss type (0 none, 1..3), from text/data/clearScoreRate.txt
/// {boss, hp, atk, def}. A boss type without a row keeps the status unchanged.
/// </summary>
public class GameConfig
{
	private static GameConfig ins_;
	private Dictionary<int, sStatusRate> rates_ = new Dictionary<int, sStatusRate>();

	public static GameConfig ins
	{
		get
		{
			if (null == ins_)
			{
				ins_ = new GameConfig();
				// Load runs inside the same null check as construction, so the file is read once;
				// if the asset is missing, rates_ stays empty for good.
				ins_.Load();
			}
			return ins_;
		}
	}

	private void Load()
	{
		TextAsset file = AssetBundleLoader.Load("text/data/clearScoreRate.txt", typeof(TextAsset)) as TextAsset;
		if (null == file)
		{
			return;
		}
		int boss = 0;
		// sStatusRate is a struct here, since its fields are set directly on the default value, so
		// each store at an object's end saves a copy of the current values.
		sStatusRate rate = default(sStatusRate);
		JsonReader reader = new JsonReader(file.text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				// Keyed by the row's boss value; a repeated boss value keeps the later row.
				rates_[boss] = rate;
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "boss"))
					boss = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "hp"))
					rate.hp = JsonUtil.GetValueFloat(reader);
				else if (JsonUtil.IsPropertyName(reader, "atk"))
					rate.atk = JsonUtil.GetValueFloat(reader);
				else if (JsonUtil.IsPropertyName(reader, "def"))
					rate.def = JsonUtil.GetValueFloat(reader);
			}
		}
	}

	public sStatusRate GetClearScoreData(int bossType, GameMode mode)
	{
		sStatusRate rate;
		if (!rates_.TryGetValue(bossType, out rate))
		{
			// A boss type with no row gets whatever A.DefaultStatusRate.Set writes, not the zeros
			// of a default struct.
			A.DefaultStatusRate.Set(ref rate);
		}
		return rate;
	}
}
