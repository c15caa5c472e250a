/*
 * Fills listLabel with one line for each matching reward row. The file is parsed again on every
 * SetGamesReward call, because Load keeps nothing between calls.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// The reward list of a game mode: the descriptions of the rows of text/data/gamesRewardList.txt
/// {id, type [REWARD_TYPE], qty [], desc} whose id names that mode.
/// </summary>
public class GamesReward : MonoBehaviour
{
	public UILabel	listLabel;

	public void SetGamesReward(GAME_MODE mode)
	{
		StringBuilder text = new StringBuilder();
		foreach (GamesRewardData data in Load())
		{
			if (data.mode == mode)
			{
				// Each description ends with '\n', the last one too; with no match or no file, the
				// label is set to an empty string.
				text.Append(data.desc).Append('\n');
			}
		}
		listLabel.text = text.ToString();
	}

	private static List<GamesRewardData> Load()
	{
		List<GamesRewardData> list = new List<GamesRewardData>();
		TextAsset file = AssetBundleLoader.Load("text/data/gamesRewardList.txt", typeof(TextAsset)) as TextAsset;
		if (null == file)
		{
			return list;
		}
		GamesRewardData data = null;
		// types and qtys are reused across rows: they are cleared at each object's start and
		// copied out with ToArray at its end, so no two rows share an array.
		List<int> types = new List<int>();
		List<int> qtys = new List<int>();
		List<int> values = null;
		JsonReader reader = new JsonReader(file.text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectStartToken(reader))
			{
				data = new GamesRewardData();
				types.Clear();
				qtys.Clear();
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				data.type = types.ToArray();
				data.qty = qtys.ToArray();
				list.Add(data);
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				// Reset on every property, so only ints that follow "type" or "qty" are collected;
				// scalar values of other properties are taken by GetValue* and never reach the Int
				// branch.
				values = null;
				if (JsonUtil.IsPropertyName(reader, "id"))
					data.id = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "desc"))
					data.desc = JsonUtil.GetValue(reader);
				else if (JsonUtil.IsPropertyName(reader, "type"))
					values = types;
				else if (JsonUtil.IsPropertyName(reader, "qty"))
					values = qtys;
			}
			else if (null != values && reader.Token == JsonToken.Int)
			{
				values.Add((int)reader.Value);
			}
		}
		return list;
	}
}
