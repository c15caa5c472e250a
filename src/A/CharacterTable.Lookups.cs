using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The character table, read once from the data files:
	/// characterList.txt {id, name, res (resource key), grade (1..6; 0 = monster or box), atktype,
	/// score, coin, theme, box, tutorial, promotion, pong}; one status file per attack type
	/// {level, hp, atk, def}; levelUpGoldList.txt {level, exp, gold, mobexp}, where exp is the
	/// cumulative exp at which the level starts (level 1: 0) and mobexp the exp a monster of that
	/// level gives;
	/// TB_M_CHAR_SELL_PRICE.txt {grade, price}.
	/// Tables: characters_ id -> CharacterRow, statusLists_ AttackType -> status list (index level - 1),
	/// levels_ level -> LevelRow, sellPrices_ grade -> sell price, maxLevelOpened_ ids whose max level is
	/// opened, extras_ id -> {score, coin, theme}.
	/// Unknown ids give "", 0, false or null.
	/// </summary>
	public sealed partial class CharacterTable
	{
		private const string CHARACTER_LIST = "text/data/characterList.txt";

		private sealed class LevelRow
		{
			public int exp;
			public int gold;
			public float mobExp;
		}

		private List<int> ids_ = new List<int>();
		private List<int> pong_ = new List<int>();
		private int maxLevel_;
		private static GameObject unknownCharacter_;

		private static JsonReader Open(string path)
		{
			TextAsset file = AssetBundleLoader.Load(path, typeof(TextAsset)) as TextAsset;
			if (null == file)
			{
				return null;
			}
			return new JsonReader(file.text);
		}

		private void LoadCharacterList()
		{
			JsonReader reader = Open(CHARACTER_LIST);
			if (null == reader)
			{
				return;
			}
			int id = 0;
			CharacterRow data = null;
			int[] extra = null;
			while (reader.Read())
			{
				if (JsonUtil.IsObjectStartToken(reader))
				{
					data = new CharacterRow();
					extra = new int[3];
				}
				else if (JsonUtil.IsObjectEndToken(reader))
				{
					characters_[id] = data;
					extras_[id] = extra;
					ids_.Add(id);
				}
				else if (JsonUtil.IsPropertyToken(reader))
				{
					if (JsonUtil.IsPropertyName(reader, "id"))
						id = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "name"))
						data.name = JsonUtil.GetValue(reader);
					else if (JsonUtil.IsPropertyName(reader, "res"))
						data.resource = JsonUtil.GetValue(reader);
					else if (JsonUtil.IsPropertyName(reader, "grade"))
						data.grade = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "atktype"))
						data.attackType = (AttackType)JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "score"))
						extra[0] = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "coin"))
						extra[1] = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "theme"))
						extra[2] = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "box"))
						data.box = JsonUtil.GetValueBoolean(reader);
					else if (JsonUtil.IsPropertyName(reader, "tutorial"))
						data.tutorial = JsonUtil.GetValueBoolean(reader);
					else if (JsonUtil.IsPropertyName(reader, "promotion"))
						data.promotion = JsonUtil.GetValueBoolean(reader);
					else if (JsonUtil.IsPropertyName(reader, "pong"))
						data.pong = JsonUtil.GetValueBoolean(reader);
				}
			}
		}

		/// <summary>
		/// One status file: the row of level n lands at index n - 1.
		/// </summary>
		private void LoadStatus(string path, AttackType type)
		{
			List<sStatusData> rows = new List<sStatusData>();
			statusLists_[type] = rows;
			JsonReader reader = Open(path);
			if (null == reader)
			{
				return;
			}
			int level = 0;
			sStatusData row = default(sStatusData);
			while (reader.Read())
			{
				if (JsonUtil.IsObjectEndToken(reader))
				{
					while (rows.Count < level)
					{
						rows.Add(row);
					}
					rows[level - 1] = row;
				}
				else if (JsonUtil.IsPropertyToken(reader))
				{
					if (JsonUtil.IsPropertyName(reader, "level"))
						level = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "hp"))
						row.hp = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "atk"))
						row.atk = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "def"))
						row.def = JsonUtil.GetValueInt(reader);
				}
			}
		}

		/// <summary>
		/// The level list.
		/// </summary>
		private void LoadLevelList(string path)
		{
			JsonReader reader = Open(path);
			if (null == reader)
			{
				return;
			}
			int level = 0;
			LevelRow row = null;
			while (reader.Read())
			{
				if (JsonUtil.IsObjectStartToken(reader))
				{
					row = new LevelRow();
				}
				else if (JsonUtil.IsObjectEndToken(reader))
				{
					levels_[level] = row;
				}
				else if (JsonUtil.IsPropertyToken(reader))
				{
					if (JsonUtil.IsPropertyName(reader, "level"))
						level = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "exp"))
						row.exp = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "gold"))
						row.gold = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "mobexp"))
						row.mobExp = JsonUtil.GetValueFloat(reader);
				}
			}
		}

		/// <summary>
		/// Sell prices by grade.
		/// </summary>
		private void LoadSellPrices(string path)
		{
			JsonReader reader = Open(path);
			if (null == reader)
			{
				return;
			}
			int grade = 0;
			int price = 0;
			while (reader.Read())
			{
				if (JsonUtil.IsObjectEndToken(reader))
				{
					sellPrices_[grade] = price;
				}
				else if (JsonUtil.IsPropertyToken(reader))
				{
					if (JsonUtil.IsPropertyName(reader, "grade"))
						grade = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "price"))
						price = JsonUtil.GetValueInt(reader);
				}
			}
		}

		/// <summary>
		/// After loading: the level cap is the last level of the level list, and the pong gacha
		/// shows the characters marked "pong".
		/// </summary>
		private void FinishLoading()
		{
			foreach (int level in levels_.Keys)
			{
				if (level > maxLevel_)
				{
					maxLevel_ = level;
				}
			}
			foreach (int id in ids_)
			{
				if (((CharacterRow)characters_[id]).pong)
				{
					pong_.Add(id);
				}
			}
		}

		private static CharacterRow Get(int character)
		{
			return instance.characters_[character] as CharacterRow;
		}

		private static int Extra(int character, int index)
		{
			int[] extra = instance.extras_[character] as int[];
			return null == extra ? 0 : extra[index];
		}

		private static LevelRow GetLevelRow(int level)
		{
			return instance.levels_[Mathf.Clamp(level, 1, instance.maxLevel_)] as LevelRow;
		}

		/// <summary>
		/// count ids picked at random from the list, repeats allowed.
		/// </summary>
		private static List<int> Pick(List<int> pool, int count)
		{
			List<int> list = new List<int>();
			for (int i = 0; i < count && pool.Count > 0; ++i)
			{
				list.Add(pool[UnityEngine.Random.Range(0, pool.Count)]);
			}
			return list;
		}

		public static string GetName(int character)
		{
			CharacterRow data = Get(character);
			return null == data ? string.Empty : data.name;
		}

		public static int GetGrade(int character)
		{
			CharacterRow data = Get(character);
			return null == data ? 0 : data.grade;
		}

		/// <summary>
		/// The characters the gacha of grades gacha..maxGrade shows spinning, count entries.
		/// </summary>
		public static List<int> GetGachaCharacters(int gacha, int maxGrade, int count)
		{
			List<int> pool = new List<int>();
			foreach (int id in instance.ids_)
			{
				int grade = GetGrade(id);
				if (grade >= gacha && grade <= maxGrade)
				{
					pool.Add(id);
				}
			}
			return Pick(pool, count);
		}

		public static List<int> GetPongCharacters()
		{
			return Pick(instance.pong_, 20);
		}

		/// <summary>
		/// Marks a newly acquired character for the lobby's history icon.
		/// </summary>
		public static void SetNewHistory(int character, bool isNew)
		{
			FeatureSettingManager.instance.SetNewHistory(character, isNew);
		}

		// The characters of the history that reached their top grade.
		public static HashSet<int> maxGradeHistory = new HashSet<int>();

		public static AttackType GetAttackType(int character)
		{
			CharacterRow data = Get(character);
			return null == data ? AttackType.Defense : data.attackType;
		}

		/// <summary>
		/// The status row of the character's attack type at level (clamped to the table), times
		/// the table's rate. Equipment and enchant are not added.
		/// </summary>
		public static sStatusData GetStatus(int csn, int character, int level, CharacterType type, bool isEnemy)
		{
			sStatusData status = default(sStatusData);
			CharacterRow data = Get(character);
			if (null == data)
			{
				return status;
			}
			List<sStatusData> rows = instance.statusLists_[data.attackType] as List<sStatusData>;
			if (null == rows || rows.Count == 0)
			{
				return status;
			}
			sStatusData row = rows[Mathf.Clamp(level, 1, rows.Count) - 1];
			status.hp = Mathf.RoundToInt(row.hp * instance.statusRate_.hp);
			status.atk = Mathf.RoundToInt(row.atk * instance.statusRate_.atk);
			status.def = Mathf.RoundToInt(row.def * instance.statusRate_.def);
			return status;
		}

		public static int maxLevelCap
		{
			get
			{
				return instance.maxLevel_;
			}
		}

		/// <summary>
		/// The cumulative exp at which level ends, i.e. where the next level starts (level 0 and
		/// below: 0; the cap level: where it starts).
		/// </summary>
		public static int GetCharacterExp(int level)
		{
			if (level < 1)
			{
				return 0;
			}
			LevelRow row = GetLevelRow(level + 1);
			return null == row ? 0 : row.exp;
		}

		public static int GetLevelFromExp(int exp)
		{
			int level = 1;
			while (level < instance.maxLevel_ && exp >= GetCharacterExp(level))
			{
				++level;
			}
			return level;
		}

		public static int GetSellPrice(int character)
		{
			object price = instance.sellPrices_[GetGrade(character)];
			return null == price ? 0 : (int)price;
		}

		public static bool IsMaxPromotionCharacter(int character)
		{
			return instance.maxLevelOpened_.ContainsKey(character);
		}

		/// <summary>
		/// Reads the array of character ids after "maxlv_list" (through its end, or a null
		/// value); it replaces the list.
		/// </summary>
		public static void SetMaxLvOpenList(JsonReader reader)
		{
			instance.maxLevelOpened_.Clear();
			while (reader.Read())
			{
				if (JsonUtil.IsArrayEndToken(reader) || JsonUtil.IsValueNull(reader))
				{
					break;
				}
				if (reader.Token == JsonToken.Int || reader.Token == JsonToken.Long)
				{
					instance.maxLevelOpened_[System.Convert.ToInt32(reader.Value)] = true;
				}
			}
		}

		/// <summary>
		/// The character prefab (not instantiated); null for an unknown id.
		/// </summary>
		public static GameObject GetCharacterImageData(int character)
		{
			CharacterRow data = Get(character);
			if (null == data)
			{
				return null;
			}
			return AssetBundleLoader.Load("ai/" + data.resource + ".prefab", typeof(GameObject)) as GameObject;
		}

		public static string GetNameByCharacterId(int character)
		{
			CharacterRow data = Get(character);
			return null == data ? string.Empty : data.resource;
		}

		public static GameObject LoadPlayerPrefab(int character, Vector3 position, Quaternion rotation)
		{
			return Object.Instantiate(GetCharacterImageData(character), position, rotation) as GameObject;
		}

		/// <summary>
		/// count random playable characters (repeats allowed).
		/// </summary>
		public static List<int> GetCharacterIdList(int count)
		{
			return GetGachaCharacters(1, int.MaxValue, count);
		}

		public static bool IsCharacterInPromotion(int character)
		{
			CharacterRow data = Get(character);
			return null != data && data.promotion;
		}

		public static int GetScore(int character)
		{
			return Extra(character, 0);
		}

		public static int GetCoin(int character)
		{
			return Extra(character, 1);
		}

		/// <summary>
		/// The exp a monster of this level gives.
		/// </summary>
		public static float GetExp(int monsterLevel)
		{
			LevelRow row = GetLevelRow(monsterLevel);
			return null == row ? 0f : row.mobExp;
		}

		public static StageTheme GetOppositeTheme(int character)
		{
			return (StageTheme)Extra(character, 2);
		}

		public static bool IsBoxType(int character)
		{
			CharacterRow data = Get(character);
			return null != data && data.box;
		}

		public static bool IsTutorialMonster(int character)
		{
			CharacterRow data = Get(character);
			return null != data && data.tutorial;
		}

		/// <summary>
		/// Stands for a hitter that is not a character (no AI on it).
		/// </summary>
		public static GameObject unknownCharacter
		{
			get
			{
				if (null == unknownCharacter_)
				{
					unknownCharacter_ = new GameObject("unknownCharacter");
				}
				return unknownCharacter_;
			}
		}
	}
}
