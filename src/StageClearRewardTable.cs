/*
 * Loads a stage-to-reward-character map from a JSON text asset the first time Instance is read,
 * then answers lookups from that map. Load walks the JSON tokens, keeping the latest "stage" and
 * "character" values, and stores the pair whenever an object ends.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The character a stage clear rewards, from text/data/stageClearReward.txt {stage, character};
/// 0 = none.
/// </summary>
public class StageClearRewardTable
{
	private static StageClearRewardTable instance_;
	private Dictionary<int, int> rewards_ = new Dictionary<int, int>();

	public static StageClearRewardTable Instance
	{
		get
		{
			// Load runs only once; if the asset is missing, the map stays empty and every lookup
			// returns 0.
			if (null == instance_)
			{
				instance_ = new StageClearRewardTable();
				instance_.Load();
			}
			return instance_;
		}
	}

	private void Load()
	{
		TextAsset file = AssetBundleLoader.Load("text/data/stageClearReward.txt", typeof(TextAsset)) as TextAsset;
		if (null == file)
		{
			return;
		}
		// These carry over between objects, so an object that lacks "character" is stored with the
		// previous object's value.
		int stage = 0;
		int character = 0;
		JsonReader reader = new JsonReader(file.text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				// A repeated stage overwrites its earlier entry, so the last object for that stage
				// wins.
				rewards_[stage] = character;
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "stage"))
					stage = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "character"))
					character = JsonUtil.GetValueInt(reader);
			}
		}
	}

	public int GetRewardCharacterIdx(int stageIndex)
	{
		int character;
		// A stage with no entry leaves character at its default of 0.
		rewards_.TryGetValue(stageIndex, out character);
		return character;
	}
}
