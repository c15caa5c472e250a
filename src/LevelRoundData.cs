using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

//--------------------------------------------------
// 몬스터 수량 / 재생성 지점 / 재생성 간격
//--------------------------------------------------
public class LevelRoundData : MonoBehaviour
{
	private List<RoundData[]> roundDataList = new List<RoundData[]>();
	private MultiMap<GameObject> mobCache_;
	private List<AI> roundMobList_;
	private List<AI> preloadedMobList_;
	private List<AI> roundMobGroupList;	
	private Hashtable regenTable_ = new Hashtable();
	private Hashtable trigTable_ = new Hashtable();
	private Hashtable gimmickTable_ = new Hashtable();
	/// <summary>
	/// Trigger state per trigger number: -1 armed, 0 fired, 1 disabled. A number is armed only when
	/// first seen, and only Reset removes it, so a trigger that has fired stays fired for later
	/// rounds that reuse its number.
	/// </summary>
	private Dictionary<int, int> trigStateTable_ = new Dictionary<int, int>();
	private A.SAEAStandardDataContainer<int> accumulatedRound_ = new A.SAEAStandardDataContainer<int>(0);
	private A.SAEAStandardDataContainer<int> currentRound_ = new A.SAEAStandardDataContainer<int>(-1);
	private int roundMobCount_;
	private int roundMeteorCount_;
	private int roundMobTotalCount_;
	private int waitKeyMonsterCount_;
	private bool bRegenMob;
	private Dictionary<int, int> waitTrigMasterCount_ = new Dictionary<int, int>();
    private Dictionary<int, int> waitGateKeeperCount_ = new Dictionary<int, int>();
    private Dictionary<int, int> waitSwitchKeeperCount_ = new Dictionary<int, int>();    
    public static LevelRoundData instance;
	public int currentLevel { get { return LevelManager.instance.currentLevel; } }
	
	void Awake()
	{
		// The last Awake to run becomes the shared instance.
		instance = this;
	}
	
	void Reset()
	{
		// Allocates the mob lists that the rest of the class uses, so it has to run before any
		// round. The wait counters, accumulatedRound_ and bRegenMob are left as they are.
		mobCache_ = new MultiMap<GameObject>();
		roundMobList_ = new List<AI>();		
		roundMobGroupList = new List<AI>();		
		preloadedMobList_ = new List<AI>();
		regenTable_.Clear();
		trigTable_.Clear();		
		trigStateTable_.Clear();
		gimmickTable_.Clear();
		currentRound_.SetValue(-1);		
		roundMobCount_ = 0;
		roundMobTotalCount_ = 0;
		GimmickManager.instance.Reset();
	}
	
	/// <summary>
	/// Made when a level has loaded (not in PvP): the round lists are reset, every monster of the level's
	/// rounds is made ahead, hidden, in mobCache_ by mob id (CreateMob takes them from there), and round 0's
	/// first monsters are placed.
	/// </summary>
	public void CreateCache()
	{
		Reset();
		foreach (RoundData roundData in roundDataList[currentLevel])
		{
			foreach (MobRegenData regenData in roundData.regenData)
			{
				if (A.CharacterTable.IsBoxType(regenData.mob)) { continue; };
				GameObject mob = LevelLoader.instance.CreateMob(regenData.mob, regenData.level, null);
				mob.SetActive(false);
				mobCache_.Add(regenData.mob, mob);
			}
		}
		PreloadMobs();
	}
	
	/// <summary>
	/// Reads one "round" value: an array of objects, each of which may hold a "mobs" array and
	/// hazard arrays such as "meteors" or "flame_loop". startLoopCount tracks array nesting so the
	/// loop stops when the round's own array closes. loopCount tracks object nesting, and each
	/// section name sets levelCount to 1, so only objects one level inside an outer object become
	/// records.
	/// </summary>
	RoundData LoadJsonRound(JsonReader reader)
	{
		RoundData roundData = new RoundData();
		roundData.gates = new List<int>();
		roundData.switchs = new List<int>();
		List<List<MobRegenData>> mobRegenListArr = new List<List<MobRegenData>>();
		
		List<MobRegenData> mobRegenDataList = new List<MobRegenData>();
		List<GimmickRegenData> gimmickRegenDataList = new List<GimmickRegenData>();
		int startLoopCount = 0;
		int loopCount = 0;
		int levelCount = 0;

		GimmickType gimmickType = GimmickType.None;
		bool isLoop = false;
		int nonLoopGimmickCount = 0;
		MobRegenData mobRegenData = default(MobRegenData);
		GimmickRegenData gimmickRegenData = default(GimmickRegenData);
		while (reader.Read())
		{
			if (JsonToken.ArrayStart == reader.Token)
			{
				++startLoopCount;
			}
			else if (JsonToken.ArrayEnd == reader.Token)
			{
				if (--startLoopCount == 0)
				{
					break;
				}
			}
			else if (JsonToken.ObjectStart == reader.Token)
			{
				// Only an object opening at depth levelCount starts a record. The post-increment
				// keeps loopCount equal to the current nesting.
				if (levelCount == loopCount++)
				{
					if (GimmickType.None == gimmickType)
					{
						mobRegenData = new MobRegenData();
						// In Survivor mode every mob starts as a first-attacking key mob. A
						// "firstattack" or "keymob" read later in the same object can still turn
						// these off.
						if (GameMode.Survivor == SharedData.GetGameMode())
						{
							mobRegenData.firstAttack = true;
						    mobRegenData.isKeyMob = true;
						}
					}
					else
					{						
						gimmickRegenData = new GimmickRegenData();
						if (!isLoop)
						{
							++nonLoopGimmickCount;
						}
					}
				}
			}
			else if (JsonToken.ObjectEnd == reader.Token)
			{
				if (levelCount == --loopCount)
				{
					if (GimmickType.None == gimmickType)
					{
						mobRegenDataList.Add(mobRegenData);
					}
					else
					{
						gimmickRegenDataList.Add(gimmickRegenData);
					}
				}
				else
				{
					// An outer object closing ends one "mobs" alternative, and its records are set
					// aside in mobRegenListArr.
					if (mobRegenDataList.Count != 0)
					{
						mobRegenListArr.Add(mobRegenDataList);
						mobRegenDataList = new List<MobRegenData>();
					}				
				}
			}
			else if (JsonToken.PropertyName == reader.Token)
			{
				if (JsonUtil.IsPropertyName(reader, "mobs"))
				{
					// A new "mobs" section also closes the previous alternative, so every "mobs"
					// array becomes its own candidate list.
					if (mobRegenDataList.Count != 0)
					{
						mobRegenListArr.Add(mobRegenDataList);
						mobRegenDataList = new List<MobRegenData>();
					}				
					levelCount = 1;
					gimmickType = GimmickType.None;
				}
				else if (JsonUtil.IsPropertyName(reader, "meteors"))
				{
					levelCount = 1;
					gimmickType = GimmickType.Meteor;
					isLoop = false;
				}
				else if (JsonUtil.IsPropertyName(reader, "meteors_loop"))
				{
					levelCount = 1;
					gimmickType = GimmickType.Meteor;
					isLoop = true;
				}
				else if (JsonUtil.IsPropertyName(reader, "slow"))
				{
					levelCount = 1;
					gimmickType = GimmickType.Slow;
					isLoop = false;
				}
				else if (JsonUtil.IsPropertyName(reader, "poison"))
				{
					levelCount = 1;
					gimmickType = GimmickType.Poison;
					isLoop = false;
				}
				else if (JsonUtil.IsPropertyName(reader, "flame"))
				{
					levelCount = 1;
					gimmickType = GimmickType.Flame;
					isLoop = false;
				}
				else if (JsonUtil.IsPropertyName(reader, "flame_loop"))
				{
					levelCount = 1;
					gimmickType = GimmickType.Flame;
					isLoop = true;
				}
				else if (JsonUtil.IsPropertyName(reader, "waterspout"))
				{
					levelCount = 1;
					gimmickType = GimmickType.Waterspout;
					isLoop = false;
				}
				else if (JsonUtil.IsPropertyName(reader, "waterspout_loop"))
				{
					levelCount = 1;
					gimmickType = GimmickType.Waterspout;
					isLoop = true;
				}
				else if (JsonUtil.IsPropertyName(reader, "giftbox"))
				{
					levelCount = 1;
					gimmickType = GimmickType.GiftBox;
					isLoop = false;
				}
				else if (JsonUtil.IsPropertyName(reader, "giftbox_loop"))
				{
					levelCount = 1;
					gimmickType = GimmickType.GiftBox;
					isLoop = true;
				}
				else if (GimmickType.None == gimmickType)
				{		
					if (JsonUtil.IsPropertyName(reader, "point"))
					{
						string str = JsonUtil.GetValue(reader);
						// "point" holds comma-separated groups of dash-separated numbers, e.g.
						// "3-8-9,4" gives [[3,8,9],[4]]. At spawn one group is picked: its first
						// number is the spawn point and the whole group becomes the patrol route.
						string[] pointArrStr = str.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
						List<List<int>> pointArr = new List<List<int>>();
						foreach (string ptstr in pointArrStr)
						{
				        	string[] strNumberArr = ptstr.Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries);
				        	List<int> point = new List<int>();
							foreach (string strNumber in strNumberArr)
							{
								point.Add(System.Convert.ToInt32(strNumber));
							}
							pointArr.Add(point);
						}
						mobRegenData.regenPoint = pointArr;
					}
					else if (JsonUtil.IsPropertyName(reader, "mob"))
					{
						List<int> mobs = CommonUtil.ParseStrToIntList(",", JsonUtil.GetValue(reader));
						// The random pick happens once at load, so every spawn from this record
						// uses the same mob id until the JSON is read again.
						mobRegenData.mob = CommonUtil.GetRandomValue(mobs);
					}
					else if (JsonUtil.IsPropertyName(reader, "level"))
					{
						mobRegenData.level = JsonUtil.GetValueInt(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "delay"))
					{
						mobRegenData.regenDelay = CommonUtil.ParseStrToFloatArray("-", JsonUtil.GetValue(reader));
					}
					else if (JsonUtil.IsPropertyName(reader, "boss"))
					{
						mobRegenData.bossType = JsonUtil.GetValueInt(reader);
					}				
					else if (JsonUtil.IsPropertyName(reader, "keymob"))
					{
						mobRegenData.isKeyMob = JsonUtil.GetValueBoolean(reader);
					}				
					else if (JsonUtil.IsPropertyName(reader, "group"))
					{
						mobRegenData.mobGroup = JsonUtil.GetValueInt(reader);
					}				
					else if (JsonUtil.IsPropertyName(reader, "firstattack"))
					{
						mobRegenData.firstAttack = JsonUtil.GetValueBoolean(reader);
					}				
					else if (JsonUtil.IsPropertyName(reader, "sight"))
					{
						mobRegenData.sight = JsonUtil.GetValueFloat(reader);
					}			
					else if (JsonUtil.IsPropertyName(reader, "coin"))
					{
						mobRegenData.coin = JsonUtil.GetValueInt(reader);
					}							
					else if (JsonUtil.IsPropertyName(reader, "bonus"))
					{
						mobRegenData.bonus = JsonUtil.GetValueInt(reader);
					}				
					else if (JsonUtil.IsPropertyName(reader, "scale"))
					{
						mobRegenData.scale = JsonUtil.GetValueFloat(reader);
					}				
					else if (JsonUtil.IsPropertyName(reader, "trigger"))
					{
						mobRegenData.trigger = JsonUtil.GetValueInt(reader);
					}				
					else if (JsonUtil.IsPropertyName(reader, "patroltime"))
					{
						mobRegenData.patrolInterval = CommonUtil.ParseStrToFloatArray("-", JsonUtil.GetValue(reader));
					}				
					else if (JsonUtil.IsPropertyName(reader, "patroldist"))				
					{
						mobRegenData.patrolDist = JsonUtil.GetValueFloat(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "keeper"))				
					{
						mobRegenData.gateNo = JsonUtil.GetValueInt(reader);		
                        // gates and switchs collect numbers from every "mobs" alternative read,
                        // including ones not chosen at the end. Only duplicates are skipped.
                        if (!roundData.gates.Contains(mobRegenData.gateNo))
                        {
                            roundData.gates.Add(mobRegenData.gateNo);
                        }
					}
					else if (JsonUtil.IsPropertyName(reader, "switch"))
					{
						mobRegenData.switchNo = JsonUtil.GetValueInt(reader);
                        if (!roundData.switchs.Contains(mobRegenData.switchNo))
                        {
                            roundData.switchs.Add(mobRegenData.switchNo);
                        }                        
					}
					else if (JsonUtil.IsPropertyName(reader, "trigmaster"))				
					{
						mobRegenData.trigMaster = JsonUtil.GetValueInt(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "hidehp"))				
					{
						mobRegenData.hideHP = JsonUtil.GetValueBoolean(reader);
					}
				}
				else
				{
					gimmickRegenData.type = gimmickType;
					gimmickRegenData.isLoop = isLoop;
					if (JsonUtil.IsPropertyName(reader, "random"))
					{
						gimmickRegenData.isRandom = JsonUtil.GetValueBoolean(reader);
					}		
					else if (JsonUtil.IsPropertyName(reader, "warning"))
					{
						gimmickRegenData.warningTime = JsonUtil.GetValueFloat(reader);
					}	
					else if (JsonUtil.IsPropertyName(reader, "dist"))
					{
						gimmickRegenData.distance = JsonUtil.GetValueFloat(reader);
					}			
					else if (JsonUtil.IsPropertyName(reader, "delay"))
					{
						gimmickRegenData.regenDelay = CommonUtil.ParseStrToFloatArray("-", JsonUtil.GetValue(reader));
					}
					else if (JsonUtil.IsPropertyName(reader, "point"))
					{		
						gimmickRegenData.startPoint = new List<int>();
						gimmickRegenData.endPoint = new List<int>();		
						string str = JsonUtil.GetValue(reader);
						// "3-7,5" gives startPoint [3,5] and endPoint [7]. endPoint gets an entry
						// only for groups with a second number, so it lines up with startPoint
						// only when every group has one.
						string[] pointArr = str.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
						foreach (string ptstr in pointArr)
						{
				        	string[] strNumberArr = ptstr.Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries);
							int startPoint = System.Convert.ToInt32(strNumberArr[0]);
							gimmickRegenData.startPoint.Add(startPoint);
							if (strNumberArr.Length > 1)
							{
								int endPoint = System.Convert.ToInt32(strNumberArr[1]);
								gimmickRegenData.endPoint.Add(endPoint);
							}
						}
					}
					else if (JsonUtil.IsPropertyName(reader, "interval"))
					{
						gimmickRegenData.intervalTime = CommonUtil.ParseStrToFloatArray("-", JsonUtil.GetValue(reader));
					}					
					else if (JsonUtil.IsPropertyName(reader, "wave"))
					{
						gimmickRegenData.waveCooltime = CommonUtil.ParseStrToFloatArray("-", JsonUtil.GetValue(reader));
					}     
					else if (JsonUtil.IsPropertyName(reader, "count"))
					{
						gimmickRegenData.maxCount = JsonUtil.GetValueInt(reader);
					}				
					else if (JsonUtil.IsPropertyName(reader, "wavecount"))
					{
						gimmickRegenData.waveCount = JsonUtil.GetValueInt(reader);
					}
				}
			}
		}				
		
		List<MobRegenData> finalMobRegenDataList;
		if (mobRegenListArr.Count > 0)
		{
			// One alternative is picked at random on each load. For example, two outer objects
			// with "mobs" give each a 50% chance. If nothing was set aside, whatever is still in
			// mobRegenDataList is used.
			finalMobRegenDataList = mobRegenListArr[Random.Range(0, mobRegenListArr.Count)];
		}
		else
		{
			finalMobRegenDataList = mobRegenDataList;			
		}
		roundData.regenData = finalMobRegenDataList.ToArray();
		roundData.gimmickData = gimmickRegenDataList.ToArray();
		roundData.nonLoopGimmickCount = nonLoopGimmickCount;
		
		return roundData;
	}
	
	public void LoadJson(JsonReader reader)
	{
		List<RoundData> roundDataList = new List<RoundData>();
		while (reader.Read())
		{
			if (JsonToken.ArrayEnd == reader.Token)
			{
				break;
			}
			else if (JsonToken.PropertyName == reader.Token)
			{
				if (JsonUtil.IsPropertyName(reader, "round"))
				{
					roundDataList.Add(LoadJsonRound(reader));
				}
			}
		}	
		// In Survivor mode the list is emptied first, so only the most recently loaded rounds
		// remain.
		if (GameMode.Survivor == SharedData.GetGameMode())
		{
			this.roundDataList.Clear();
		}
		// Each call appends one level's rounds, and roundDataList is indexed by currentLevel, so
		// levels are expected to load in level order.
		this.roundDataList.Add(roundDataList.ToArray());
	}
	
	GameObject CreateMob(MobRegenData regenData, GameObject regenPoint)
	{
		GameObject mob;
		// A mob id missing from the cache is created here without ground snapping or a
		// NavMeshAgent. An empty cache list does get both below.
		if (!mobCache_.ContainsKey(regenData.mob))
		{
			mob = LevelLoader.instance.CreateMob(regenData.mob, regenData.level, regenPoint);
		}
		else
		{
			List<GameObject> lst = mobCache_[regenData.mob];
			if (lst.Count == 0)
			{
				mob = LevelLoader.instance.CreateMob(regenData.mob, regenData.level, regenPoint);
				if (LevelLoader.IsFlyingMob(regenData.mob))
				{
					Vector3 raySrc = regenPoint.transform.position;
					// Flying mobs are placed where a downward ray from height 100 hits the layers
					// in mask 512.
					raySrc.y = 100f;
					RaycastHit hit;
					if (Physics.Raycast(raySrc, Vector3.down, out hit, Mathf.Infinity, 512))
					{
						mob.transform.position = hit.point;
					}
					LevelManager.instance.terrainY_ = hit.point.y;					
				}
				else if (GameMode.Boss != SharedData.GetGameMode() || 0 == regenData.bossType)
				{
					LevelLoader.AttachNavMeshAgent(mob);
				}
			}		
			else
			{
				// Reuse takes the front of the cached list. Removing it there keeps the same
				// object from being handed out twice.
				mob = lst[0];
				mob.SetActive(true);
				mob.transform.position = regenPoint.transform.position;		
				mob.transform.rotation = regenPoint.transform.rotation;
				lst.RemoveAt(0);
				if (LevelLoader.IsFlyingMob(regenData.mob))
				{
					Vector3 raySrc = regenPoint.transform.position;
					raySrc.y = 100f;
					RaycastHit hit;
					if (Physics.Raycast(raySrc, Vector3.down, out hit, Mathf.Infinity, 512))
					{
						mob.transform.position = hit.point;
					}
				}
				else if (GameMode.Boss != SharedData.GetGameMode() || 0 == regenData.bossType)
				{
					LevelLoader.AttachNavMeshAgent(mob);
				}
				if (!A.CharacterTable.IsBoxType(regenData.mob))
				{
					AI ai = mob.GetComponentInChildren<AI>();
					ai.Reset(regenData.level, CharacterType.Monster, regenData.bonus);
				}
			}
		}		
		return mob;
	}
	
	public GameObject CreateBox(GameObject regenPoint)
	{
		return LevelLoader.instance.CreateBox(regenPoint);
	}
	
	public void AddMob(AI ai)
	{
		roundMobList_.Add(ai);
	}
	
	public void DestroyMob(AI ai)
	{
		int inx = roundMobList_.FindIndex(v => ai == v);
		if (inx >= 0)
		{
			roundMobList_.RemoveAt(inx);
		}
		LevelManager.instance.resetMobAIList();
		Destroy(ai.GetRootGameObject());
	}

	void PreloadMobs()
	{
		foreach (MobRegenData regenData in roundDataList[currentLevel][0].regenData)
		{
			// Preloads round 0 only, and only the entries RegenMob skips in that round: no delay,
			// no trigger, not a box. StartMobRegen hands them over to roundMobList_.
			if (null != regenData.regenDelay && 0 != regenData.regenDelay.Length) { continue; };
			if (-1 != regenData.trigger) { continue; };
			if (A.CharacterTable.IsBoxType(regenData.mob)) { continue; };
			int[] points = GetPatrolPoints(regenData.regenPoint);
			GameObject point = GetRegenPoint(points[0]);
			GameObject go = CreateMob(regenData, point);
			AI ai = go.GetComponentInChildren<AI>();
			ai.data.level = regenData.level;
			ai.data.firstAttack = regenData.firstAttack;
			ai.data.sight = regenData.sight;
			ai.data.mobGroup = regenData.mobGroup;
			ai.data.isKeyMob = regenData.isKeyMob;
			ai.data.bossType = regenData.bossType;
			ai.data.coin = regenData.coin;
			ai.data.bonus = regenData.bonus;
			// Multiplies the scale already on the AI data rather than replacing it.
			ai.data.scale *= regenData.scale;
			ai.data.patrolDist = regenData.patrolDist;
			ai.data.patrolInterval = regenData.patrolInterval;
			ai.data.patrolPoints = points;
			ai.data.gateNo = regenData.gateNo;
			ai.data.switchNo = regenData.switchNo;
			ai.data.trigMaster = regenData.trigMaster;
			ai.data.hideHP = regenData.hideHP;
			preloadedMobList_.Add(ai);
		}
	}
	
	IEnumerator RegenRoutine(MobRegenData regenData)
	{
		if (null != regenData.regenDelay && 0 != regenData.regenDelay.Length)
		{
			yield return new WaitForSeconds(CommonUtil.GetRandomValue(regenData.regenDelay));
		}
		else
		{
			yield return null;
		}
		// Triggered spawns go ahead only while their trigger state is 0, so DisableTrigger setting
		// it to 1 during the delay cancels spawns still waiting. Entries without a trigger always
		// pass.
		if (!(-1 != regenData.trigger && (trigStateTable_.ContainsKey(regenData.trigger) && 0 != trigStateTable_[regenData.trigger])))
		{
		if (LevelManager.instance.IsUpdateEnabled() /* 보상 달성 화면에서 게임 종료하였을때 생성하는 것을 방지하기 위함 */)
		{
			int[] patrolPoints = GetPatrolPoints(regenData.regenPoint);
			GameObject point = GetRegenPoint(patrolPoints[0]);
			if (A.CharacterTable.IsBoxType(regenData.mob))
			{
				GameObject box = CreateBox(point);
			}
			else
			{
				GameObject go = CreateMob(regenData, point);
				AI ai = go.GetComponentInChildren<AI>();
				ai.data.level = regenData.level;
				ai.data.firstAttack = regenData.firstAttack;
				ai.data.sight = regenData.sight;
				ai.data.mobGroup = regenData.mobGroup;
				ai.data.isKeyMob = regenData.isKeyMob;
				ai.data.bossType = regenData.bossType;
				ai.data.coin = regenData.coin;
				ai.data.bonus = regenData.bonus;
				ai.data.scale *= regenData.scale;
				ai.data.patrolDist = regenData.patrolDist;
				ai.data.patrolInterval = regenData.patrolInterval;
				ai.data.patrolPoints = patrolPoints;
				ai.data.gateNo = regenData.gateNo;
				ai.data.switchNo = regenData.switchNo;
				ai.data.trigMaster = regenData.trigMaster;
				ai.data.hideHP = regenData.hideHP;
				roundMobList_.Add(ai);
				roundMobCount_++;
			}
			// These counters were raised for the same entry in RegenMob. They drop only when the
			// spawn actually happens, so a skipped spawn keeps its key, gate, switch or
			// trigger-master check false.
			if (-1 != regenData.trigMaster)
			{
				--waitTrigMasterCount_[regenData.trigMaster];
			}
			if (regenData.isKeyMob)
			{
				--waitKeyMonsterCount_;
			}
			if (-1 != regenData.gateNo)
			{
				--waitGateKeeperCount_[regenData.gateNo];
			}
			if (-1 != regenData.switchNo)
			{
				--waitSwitchKeeperCount_[regenData.switchNo];
			}
			// The effect component is added to a spawn point once and reused by later spawns
			// there.
			CustomEffectComponent ce = point.GetComponentInChildren<CustomEffectComponent>();
			if (null == ce)
			{
				ce = point.AddComponent<CustomEffectComponent>();
				ce.prefab = LevelBase.instance.regenEffectPrefab;
			}
			if (null != ce)
			{
				ce.Play();
			}
		}
		}
	}
	
	public GameObject GetRegenPoint(int regenPoint)
	{
		// Built on first use from objects tagged "Respawn", keyed by the number
		// CommonUtil.GetNumberFromString takes from each name. When two points share a number, the
		// one found later wins. Reset clears the table so the next level rescans, and an unknown
		// number returns null.
		if (0 == regenTable_.Count)
		{
			GameObject[] arr = GameObject.FindGameObjectsWithTag("Respawn");
			for (int i = 0; i < arr.Length; ++i)
			{
				string name = arr[i].name;
				int inx = CommonUtil.GetNumberFromString(name);
				regenTable_[inx.ToString()] = arr[i];
			}
		}
		if (regenTable_.ContainsKey(regenPoint.ToString()))
		{
			return regenTable_[regenPoint.ToString()] as GameObject;
		}
		return null;
	}
	
	GameObject GetRegenPoint(List<int> regenPoints)
	{
		int inx = Random.Range(0, regenPoints.Count);
		return GetRegenPoint(regenPoints[inx]);
	}	
	
	GameObject GetRegenPoint(List<List<int>> regenPoints)
	{
		int inx = Random.Range(0, regenPoints.Count);
		return GetRegenPoint(regenPoints[inx][0]);
	}
	
	int[] GetPatrolPoints(List<List<int>> regenPointArrs)
	{
		// Picks one group at random, and callers use its element 0 as the spawn point. An empty
		// list throws.
		int inx = Random.Range(0, regenPointArrs.Count);
		return regenPointArrs[inx].ToArray();
	}
		
	public GameObject GetGimmickPoint(int gimmickPoint)
	{
		if (0 == gimmickTable_.Count)
		{
			GameObject[] arr = GameObject.FindGameObjectsWithTag("Gimmick");
			for (int i = 0; i < arr.Length; ++i)
			{
				string name = arr[i].name;
				int inx = CommonUtil.GetNumberFromString(name);
				gimmickTable_[inx.ToString()] = arr[i];
			}
		}
		if (gimmickTable_.ContainsKey(gimmickPoint.ToString()))
		{
			return gimmickTable_[gimmickPoint.ToString()] as GameObject;
		}
		return null;
	}
	
	public GameObject GetGimmickPoint(List<int> gimmickPoints)
	{
		if (null == gimmickPoints || 0 == gimmickPoints.Count)
		{
			return null;
		}
		int inx = Random.Range(0, gimmickPoints.Count);
		return GetGimmickPoint(gimmickPoints[inx]);
	}
	
	public AI[] GetMobAIList()
	{
		return roundMobList_.ToArray();
	}
	
	public void ClearMobAIList()
	{
		roundMobList_.Clear();
	}
		
	public AI[] GetMobGroupAIList(int mobGroup)
	{
		// Reuses one buffer. A mobGroup of -1 means no group and gives an empty array.
		roundMobGroupList.Clear();
		if (-1 != mobGroup)
		{
			foreach (AI ai in roundMobList_)
			{
				if (ai.data.mobGroup == mobGroup)
				{
					roundMobGroupList.Add(ai);
				}
			}
		}
		return roundMobGroupList.ToArray();
	}
	
	IEnumerator MobRegenRoutine()
	{				
		if (GetTotalRound() > 1)
		{
			yield return new WaitForSeconds(0.5f);
		}
		// The round shown is 1-based and runs on across levels, e.g. accumulated 5 and
		// currentRound_ 0 shows 6.
		LevelUIManager.instance.ShowRoundPanel(accumulatedRound_.GetValue() + currentRound_.GetValue() + 1);
		if (0 != currentRound_.GetValue())
		{
			yield return new WaitForSeconds(1f);	
		}
		else
		{
			LevelScoreData.instance.OnStartRound();
			if (0 == currentLevel)
			{
				yield return new WaitForSeconds(0.5f);					
				LevelUIManager.instance.ShowStartPanel();
				yield return new WaitForSeconds(1.5f);
			}
		}
		// Updates must be enabled before spawning, because RegenRoutine spawns nothing while
		// IsUpdateEnabled is false.
		LevelManager.instance.SetControlEnabled(true);		
		LevelManager.instance.SetUpdateEnabled(true);
		RegenMob();
		RegenGimmick();
	}
	
	public void RegenMob()
	{
		foreach (MobRegenData regenData in roundDataList[currentLevel][currentRound_.GetValue()].regenData)
		{
			// Flying mobs are taken out of the total that IsMobRegenEnded compares against.
			if (LevelLoader.IsFlyingMob(regenData.mob))
			{
				roundMobTotalCount_--;
			}
			// This is the same test as the skip below. Round-0 entries without delay or trigger
			// are preloaded and already alive (boxes aside), so they are not counted as waiting.
			if (!(-1 == regenData.trigger && 0 == currentRound_.GetValue() && (null == regenData.regenDelay || 0 == regenData.regenDelay.Length) && !A.CharacterTable.IsBoxType(regenData.mob)))
			{
				if (-1 != regenData.trigMaster)
				{
					if (!waitTrigMasterCount_.ContainsKey(regenData.trigMaster))
					{
						waitTrigMasterCount_.Add(regenData.trigMaster, 0);
					}
					++waitTrigMasterCount_[regenData.trigMaster];
				}
				if (regenData.isKeyMob)
				{
					++waitKeyMonsterCount_;
				}
				if (-1 != regenData.gateNo)
				{
					if (!waitGateKeeperCount_.ContainsKey(regenData.gateNo))
					{
						waitGateKeeperCount_.Add(regenData.gateNo, 0);
					}
					++waitGateKeeperCount_[regenData.gateNo];
				}
				if (-1 != regenData.switchNo)
				{
					if (!waitSwitchKeeperCount_.ContainsKey(regenData.switchNo))
					{
						waitSwitchKeeperCount_.Add(regenData.switchNo, 0);
					}
					++waitSwitchKeeperCount_[regenData.switchNo];
				}
			}
			if (-1 != regenData.trigger)
			{
				List<MobRegenData> mobRegenDataList;
				if (trigTable_.ContainsKey(regenData.trigger))
				{
					mobRegenDataList = trigTable_[regenData.trigger] as List<MobRegenData>;
				}
				else
				{
					mobRegenDataList = new List<MobRegenData>();
				}
				mobRegenDataList.Add(regenData);
				trigTable_[regenData.trigger] = mobRegenDataList;
				if (!trigStateTable_.ContainsKey(regenData.trigger))
				{
					trigStateTable_.Add(regenData.trigger, -1);
				}
			}			
			else if (0 == currentRound_.GetValue() && (null == regenData.regenDelay || 0 == regenData.regenDelay.Length) && !A.CharacterTable.IsBoxType(regenData.mob))
			{
				continue;				
			}
			else
			{
				// Started by name so that StopCoroutine("RegenRoutine") in StartMobRegen can
				// cancel delays left over from the previous round. A string StopCoroutine stops
				// only coroutines started with that string.
				StartCoroutine("RegenRoutine", regenData);
			}
		}		
		bRegenMob = true;
	}
	
	public void RegenTrigger(int trigNo)
	{
		if (!trigTable_.ContainsKey(trigNo)) { return; }
		if (!trigStateTable_.ContainsKey(trigNo)) { return; }
		if (-1 != trigStateTable_[trigNo]) { return; }
		List<MobRegenData> mobRegenDataList = trigTable_[trigNo] as List<MobRegenData>;
		trigStateTable_[trigNo] = 0;
		foreach (MobRegenData regenData in mobRegenDataList)
		{
			StartCoroutine("RegenRoutine", regenData);
		}
	}
	
	public void DisableTrigger(int trigNo)
	{
		if (!trigTable_.ContainsKey(trigNo)) { return; }
		if (!trigStateTable_.ContainsKey(trigNo)) { return; }
		if (0 != trigStateTable_[trigNo]) { return; }
		trigStateTable_[trigNo] = 1;
	}
	
	public void RegenGimmick()
	{
		if (null != roundDataList[currentLevel][currentRound_.GetValue()].gimmickData)
		{
			foreach (GimmickRegenData gmData in roundDataList[currentLevel][currentRound_.GetValue()].gimmickData)
			{
				GimmickManager.instance.AddGimmickList(gmData);
			}
		}		
	}
	
	public void RegenNonLoopGimmick()
	{
		if (null != roundDataList[currentLevel][currentRound_.GetValue()].gimmickData)
		{
			foreach (GimmickRegenData gmData in roundDataList[currentLevel][currentRound_.GetValue()].gimmickData)
			{
				if (!gmData.isLoop)
				{
					GimmickManager.instance.AddGimmickList(gmData);
				}
			}
		}		
	}
	
	public void StartMobRegen()
	{
		// currentRound_ starts at -1, so the first call moves to round 0. Past the last round
		// nothing more starts.
		currentRound_.SetValue(currentRound_.GetValue() + 1);		
		if (IsFinalRound())
		{
			return;
		}
		roundMobTotalCount_ = roundDataList[currentLevel][currentRound_.GetValue()].regenData.Length;
		roundMeteorCount_ = roundDataList[currentLevel][currentRound_.GetValue()].gimmickData.Length;
		// A round with no mob entries starts neither mobs nor hazards, and roundMobList_ is left
		// as it is.
		if (roundMobTotalCount_ == 0)
		{
			return;
		}		
		// Preloaded mobs become the round's first living mobs and are handed over only once.
		roundMobList_.Clear();
		roundMobList_.AddRange(preloadedMobList_);			
		preloadedMobList_.Clear();
		roundMobCount_ = roundMobList_.Count;
		StopCoroutine("RegenRoutine");		
		StartCoroutine("MobRegenRoutine");
	}
	
	public void NextTheme()
	{		
		StartCoroutine("NextThemeRoutine");
	}
	
	IEnumerator NextThemeRoutine()
	{
		yield return new WaitForSeconds(2);
		// Adds the finished level's rounds to the running total after the 2 s wait and before the
		// level changes.
		accumulatedRound_.SetValue(accumulatedRound_.GetValue() + currentRound_.GetValue());
		LevelManager.instance.NextLevel();
	}
	
	public bool IsMobRegenEnded()
	{
		return roundMobCount_ >= roundMobTotalCount_;
	}
	
	public int GetTotalMeteorCount()
	{
		return roundMeteorCount_;
	}	
	
	public bool IsFirstRound()
	{
		// True only before any round of the first level has started.
		return 0 == accumulatedRound_.GetValue() && -1 == currentRound_.GetValue();
	}
	
	public bool IsFinalRound()
	{
		return (currentRound_.GetValue() >= roundDataList[currentLevel].Length);
	}
	
	public void SkipRound(int skipRound)
	{
		// Both lines treat a level as five rounds. From currentRound_ -1 with skipRound 7,
		// currentRound_ becomes (-1+7+1)%5-1 = 1 and accumulatedRound_ 5, so the next
		// StartMobRegen starts round 2 and shows round 8.
		currentRound_.SetValue((currentRound_.GetValue() + skipRound + 1) % 5 - 1);
		accumulatedRound_.SetValue(skipRound / 5 * 5);
	}
	
	public int GetNonLoopGimmickCount()
	{
		return roundDataList[currentLevel][currentRound_.GetValue()].nonLoopGimmickCount;
	}
	
	public bool IsAllKeyMonsterDead()
	{
		// False until RegenMob has run. After that, key mobs still waiting to spawn count as
		// alive, and mobs in roundMobList_ are checked with IsDead.
		if (!bRegenMob) { return false; }
		if (waitKeyMonsterCount_ > 0) { return false; }
		foreach (AI ai in roundMobList_)
		{
			if (ai.data.isKeyMob)
			{
				if (!ai.IsDead())
				{
					return false;
				}
			}
		}
		return true;
	}
	
	public bool IsAllGateKeeperDead(int gateNo)
	{
		if (!bRegenMob) { return false; }
		// A gate number that was never scheduled skips the waiting check, so only spawned mobs
		// with that number count.
		if (waitGateKeeperCount_.ContainsKey(gateNo))
		{
			if (waitGateKeeperCount_[gateNo] > 0) { return false; }
		}
		foreach (AI ai in roundMobList_)
		{
			if (ai.data.gateNo == gateNo)
			{
				if (!ai.IsDead())
				{
					return false;
				}
			}
		}
		return true;
	}
	
	public bool IsAllSwitchKeeperDead(int switchNo)
	{
		if (!bRegenMob) { return false; }
		if (waitSwitchKeeperCount_.ContainsKey(switchNo))
		{
			if (waitSwitchKeeperCount_[switchNo] > 0) { return false; }
		}
		foreach (AI ai in roundMobList_)
		{
			if (ai.data.switchNo == switchNo)
			{
				if (!ai.IsDead())
				{
					return false;
				}
			}
		}
		return true;
	}
	
	public bool IsAllMonsterDead()
	{
		// Only mobs already spawned are checked, so scheduled ones do not keep this false.
		if (!bRegenMob) { return false; }
		foreach (AI ai in roundMobList_)
		{
			if (!ai.IsDead())
			{
				return false;
			}
		}
		return true;
	}
	
	public bool isAllTrigMasterDead(int trigNo)
	{
		if (!bRegenMob) { return false; }
		if (waitTrigMasterCount_.ContainsKey(trigNo))
		{
			if (waitTrigMasterCount_[trigNo] > 0) { return false; }
		}
		foreach (AI ai in roundMobList_)
		{
			if (ai.data.trigMaster == trigNo)
			{
				if (!ai.IsDead())
				{
					return false;
				}
			}
		}
		return true;
	}
	
	public int GetCurrentRound()
	{
		// Capped at the level's round count, e.g. accumulated 10 with five rounds and
		// currentRound_ 5 gives 15, not 16.
		return accumulatedRound_.GetValue() + Mathf.Min(currentRound_.GetValue() + 1, roundDataList[currentLevel].Length);
	}
	
	public double GetMeteorDamageRate()
	{		
		int round = GetCurrentRound();
		// Integer maths: +20 per full ten rounds and +5 per three rounds within the ten. Round 1
		// gives 10, round 4 gives 15 and round 17 gives 10+20+10 = 40. Round 10 gives 30, since
		// (0-1)/3 truncates to 0.
		return 10 + ((round / 10) * 20) + (((round % 10) - 1) / 3) * 5;
	}
	
	public int GetTotalRound()
	{		
		return roundDataList[currentLevel].Length;
	}
		
	public int[] GetGates()
	{
		// Survivor mode and the time before the first round return null, not an empty array.
		if (GameMode.Survivor == SharedData.GetGameMode())
		{
			return null;
		}
		if (-1 == currentRound_.GetValue())
		{
			return null;
		}
		return roundDataList[currentLevel][currentRound_.GetValue()].gates.ToArray();
	}

	public int[] GetSwitchs()
	{
		if (GameMode.Survivor == SharedData.GetGameMode())
		{
			return null;
		}
		if (-1 == currentRound_.GetValue())
		{
			return null;
		}
		return roundDataList[currentLevel][currentRound_.GetValue()].switchs.ToArray();
	}
}
