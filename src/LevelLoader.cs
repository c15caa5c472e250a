/*
 * Loads level scenes and spawns the characters in them. LoadLevel loads the scene directly in the
 * tutorial; otherwise it waits for asset bundles and continues in onAssetBundleLoaded. A null
 * level name skips loading and spawns into the current scene. After the scene is ready, normal
 * modes create the player, optional friend summon, party members and AI for the scene's monsters,
 * while PvP creates both teams at regen points. Completion is reported by sending
 * OnLoadLevelComplete to the listener passed to LoadLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelLoader : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null outside this component's lifetime.
	/// </summary>
	public static LevelLoader instance = null;

	/// <summary>
	/// Assigned by CreatePlayers and read later by SetBuffList.
	/// </summary>
	public GameObject myPlayer = null;

	private GameObject currentScene_ = null;
	private GameObject eventListener_ = null;
	/// <summary>
	/// Parent object for spawned mobs, created lazily by the first CreateMob call.
	/// </summary>
	private GameObject mobBase_ = null;

	/// <summary>
	/// Kept so the asset bundle callback knows which scene to load.
	/// </summary>
	private string levelName_ = null;


	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		instance = null;
	}

	/// <summary>
	/// The listener is stored before any branch, because both the synchronous path and the
	/// coroutine send OnLoadLevelComplete to it.
	/// </summary>
	public void LoadLevel(string levelName, int startPoint, GameObject eventListener) {
		eventListener_ = eventListener;
		levelName_ = levelName;

		if (null != levelName) {
			if (SharedData.IsTutorial()) {
				StartCoroutine("LoadLevelAsync", levelName);
			} else {
				// The manager calls onAssetBundleLoaded on this object by name once loading
				// finishes.
				SingletonMono<AssetBundleManager>.Instance.LoadDynamicAssetBundles(
					levelName, gameObject, "onAssetBundleLoaded");
			}
		} else {
			if (SharedData.GetGameMode() != GameMode.PvP) {
				CreatePlayers();
				CreateMobs();
			} else {
				CreatePlayersForPvP();
			}
			eventListener_.SendMessage("OnLoadLevelComplete");
		}
	}

	/// <summary>
	/// An empty or null error string means success. On failure a popup is shown, and this object is
	/// passed with LoadTitle as its callback.
	/// </summary>
	void onAssetBundleLoaded(string error) {
		if (string.IsNullOrEmpty(error)) {
			StartCoroutine("LoadLevelAsync", levelName_);
		} else {
			PopupUI.instance.ShowOk(Localization.Localize("ERROR4"), gameObject, "LoadTitle");
			return;
		}
	}

	IEnumerator LoadLevelAsync(string levelName) {

		if (null != currentScene_) {
			// Anything held as the current scene is destroyed before the new scene loads.
			Destroy(currentScene_);
			currentScene_ = null;
		}

			AsyncOperation async = Application.LoadLevelAsync(levelName);
			// The coroutine resumes only after the scene load finishes, so spawning below runs in
			// the new scene.
			yield return async;
			// Bundles are unloaded only after the scene has finished loading from them.
			SingletonMono<AssetBundleManager>.Instance.UnloadDynamicAssetBundles();

			if (SharedData.GetGameMode() != GameMode.PvP) {
				CreatePlayers();
				CreateMobs();
			} else {
				CreatePlayersForPvP();
			}
			eventListener_.SendMessage("OnLoadLevelComplete");
	}

	/// <summary>
	/// Builds a controllable character from the table prefab and returns null for characterId -1.
	/// The method adds a collider, an AI child, status, a nav agent and an animation listener, then
	/// restores saved HP.
	/// </summary>
	public GameObject CreatePlayer(int csn, int characterId, int level, 
	                               GameObject startPoint, int partyIndex) {
		if (characterId == -1) {
			return null;
		}

		// The name already carries the "ai/" prefix, so the load paths below become
		// "ai/ai/<name>_AI.prefab" or "ai/ai/<name>_PartyAI.prefab".
		string name = "ai/"+
			A.CharacterTable.GetNameByCharacterId(characterId);
		
		GameObject prefab;
		Vector3 position;

		switch (partyIndex) {
		case Constant.PartyIndex.Locked_Summon:
			// The summon is offset by (-1, 0, -1) from the start point, turned by the inverse
			// start rotation. With identity rotation and a start at (10, 0, 5), it lands at (9, 0,
			// 4).
			position = new Vector3(-1, 0, -1);
			position = Quaternion.Inverse(startPoint.transform.rotation) * position;
			position += startPoint.transform.position;
			break;
		default:
			// Every party index other than the locked summon spawns at the level manager's start
			// point, though the rotation always comes from startPoint.
			position = LevelManager.instance.GetStartPointPosition();
			break;
		}

		GameObject player = 
			A.CharacterTable.LoadPlayerPrefab(characterId, position, 
			                            startPoint.transform.rotation);

		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Character");
		
		CharacterController collider = 
			player.GetComponent<CharacterController>();
		if (null == collider) {
			collider = player.AddComponent<CharacterController>();
		}
		// Height and radius are both half of GetHeight, with the center at that height. For a
		// height of 2, this gives height 1, radius 1 and center y 1. The AI child is not yet added
		// here, so the height comes from an AI already in the prefab or from the mesh bounds.
		collider.height = collider.radius = GetHeight(player) * 0.5f; 
		collider.center = new Vector3(0, collider.height, 0);
		
		// Every non-summon index uses the _AI prefab; the locked summon uses _PartyAI.
		if (partyIndex != Constant.PartyIndex.Locked_Summon) {
			prefab = AssetBundleLoader.Load(
				"ai/"+name+"_AI.prefab", typeof(GameObject)) as GameObject;
		} else {
			prefab = AssetBundleLoader.Load(
				"ai/"+name+"_PartyAI.prefab", typeof(GameObject)) as GameObject;
		}

		GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity)
			as GameObject;
		obj.transform.parent = player.transform;

		AI ai = obj.GetComponentInChildren<AI>();
		ai.partyIndex = partyIndex;
		ai.characterId = characterId;
		ai.csn = csn;

		// Status sits on the AI's object rather than on the character root.
		CharacterStatus status = AttachStatusData(ai.gameObject, csn, characterId, level, CharacterType.Player);
		
		NavMeshAgent navAgent = player.AddComponent<NavMeshAgent>();
		navAgent.height = GetHeight(player);
		// Very large acceleration and turn rates make the agent reach full speed and face its
		// direction almost immediately.
		navAgent.acceleration = 10000000.0f; //10M
		navAgent.angularSpeed = 10000000.0f; //10M

		navAgent.avoidancePriority = 50;
		
		if (partyIndex == Constant.PartyIndex.Player) {
			int hp = SharedData.GetPlayerHP();
			// A stored HP of 0 is treated as nothing saved, so the character starts at max HP.
			if (hp == 0) {
				hp = status.maxhp;
			}
			status.hp = hp;
		} else {
			int hp = SharedData.GetPartyHP(partyIndex);
			if (hp == 0) {
				hp = status.maxhp;
			}
			status.hp = hp;
		}

		// With a friend chosen, the AI gets a one-element array so CreatePlayers can store the
		// summon at the Summon index.
		if (SharedData.friendUsn != -1L) {
			ai.linkedObjects = new GameObject[1];
		}

		AttachAnimationEventListener(player);

		return player;
	}

	/// <summary>
	/// Same build as CreatePlayer, but it spawns exactly on startPoint, always uses the _AI prefab,
	/// and skips HP restore and summon linking.
	/// </summary>
	public GameObject CreatePvPPlayer(int csn, int characterId, int level, 
	                               GameObject startPoint, int partyIndex) {
		if (characterId == -1) {
			return null;
		}
		
		string name = "ai/"+
			A.CharacterTable.GetNameByCharacterId(characterId);
		
		GameObject prefab;
		Vector3 position;
		
		switch (partyIndex) {
		default:
			position = startPoint.transform.position;
			break;
		}
		
		GameObject player = 
			A.CharacterTable.LoadPlayerPrefab(characterId, position, 
			                            startPoint.transform.rotation);
		
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Character");
		
		CharacterController collider = 
			player.GetComponent<CharacterController>();
		if (null == collider) {
			collider = player.AddComponent<CharacterController>();
		}
		collider.height = collider.radius = GetHeight(player) * 0.5f; 
		collider.center = new Vector3(0, collider.height, 0);
		
		prefab = AssetBundleLoader.Load(
			"ai/"+name+"_AI.prefab", typeof(GameObject)) as GameObject;
		
		GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity)
			as GameObject;
		obj.transform.parent = player.transform;
		
		AI ai = obj.GetComponentInChildren<AI>();
		ai.partyIndex = partyIndex;
		ai.characterId = characterId;
		ai.csn = csn;
		
		CharacterStatus status = AttachStatusData(ai.gameObject, csn, characterId, level, CharacterType.Player);
		
		NavMeshAgent navAgent = player.AddComponent<NavMeshAgent>();
		navAgent.height = GetHeight(player);
		navAgent.acceleration = 10000000.0f; //10M
		navAgent.angularSpeed = 10000000.0f; //10M
		
		navAgent.avoidancePriority = 50;
		
		AttachAnimationEventListener(player);
		
		return player;
	}

	/// <summary>
	/// Same build as CreatePvPPlayer, but it tags the character Enemy and passes isEnemy to the
	/// status setup.
	/// </summary>
	public GameObject CreatePvPEnemy(int csn, int characterId, int level, 
	                               GameObject startPoint, int partyIndex) {
		if (characterId == -1) {
			return null;
		}
		
		string name = "ai/"+
			A.CharacterTable.GetNameByCharacterId(characterId);
		
		GameObject prefab;
		Vector3 position;
		
		switch (partyIndex) {
		default:
			position = startPoint.transform.position;
			break;
		}
		
		GameObject player = 
			A.CharacterTable.LoadPlayerPrefab(characterId, position, 
			                            startPoint.transform.rotation);

		player.tag = "Enemy";
		player.layer = LayerMask.NameToLayer("Character");
		
		CharacterController collider = 
			player.GetComponent<CharacterController>();
		if (null == collider) {
			collider = player.AddComponent<CharacterController>();
		}
		collider.height = collider.radius = GetHeight(player) * 0.5f; 
		collider.center = new Vector3(0, collider.height, 0);
		
		prefab = AssetBundleLoader.Load(
			"ai/"+name+"_AI.prefab", typeof(GameObject)) as GameObject;
		
		GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity)
			as GameObject;
		obj.transform.parent = player.transform;
		
		AI ai = obj.GetComponentInChildren<AI>();
		ai.partyIndex = partyIndex;
		ai.characterId = characterId;
		ai.csn = csn;

		CharacterStatus status = AttachStatusData(ai.gameObject, csn, characterId, level, CharacterType.Player, true);
		
		NavMeshAgent navAgent = player.AddComponent<NavMeshAgent>();
		navAgent.height = GetHeight(player);
		navAgent.acceleration = 10000000.0f; //10M
		navAgent.angularSpeed = 10000000.0f; //10M
		
		navAgent.avoidancePriority = 50;
		
		AttachAnimationEventListener(player);
		
		return player;
	}

	/// <summary>
	/// Creates the local player first, then the friend summon if any, then every filled party slot.
	/// The summon stays inactive unless the level manager reports summoning. Party members are
	/// created inactive, and their AIs are registered with the level manager by slot.
	/// </summary>
	private void CreatePlayers() {
		GameObject startPoint = LevelManager.instance.GetStartPoint(false);
		CharacterData character = 
			SharedData.GetInGameCharacter(SharedData.myCsn);

		myPlayer = CreatePlayer(character.csn, character.character, 
		                          character.level, 
		                          startPoint, Constant.PartyIndex.Player);
		// The local player is marked as the one currently controlled.
		LevelManager.instance.playingIndex = Constant.PartyIndex.Player;
		GameObject summonMob = Constant.NullGameObject;
		
		if (SharedData.friendUsn != -1L) {
			UserData friendData = UserManager.instance.GetFriend(SharedData.friendUsn);
			summonMob = CreatePlayer(-1,
			                         friendData.character,
			                         friendData.level,
			                         startPoint,
			                         Constant.PartyIndex.Locked_Summon);
			AI ai = summonMob.GetComponentInChildren<AI>();
			ai.AddComponents();
			LevelManager.instance.SetSummonAI(ai);
		}
		if (null != summonMob) {
			if (!LevelManager.instance.isSummoning()) {
				summonMob.SetActive(false);
			}
		}

		AI myAI = myPlayer.GetComponentInChildren<AI>();
		
		myAI.AddComponents();
		
		// Buffs are applied by a coroutine one frame later, not here.
		StartCoroutine("SetBuffList");
		
		if (null != summonMob) {
			myAI.linkedObjects[Constant.LinkedMobIndex.Summon] = summonMob;
		}
		
		for (int i = 0; i < Constant.MaxCharacterSlot; ++i) {
			GameObject partyMember = Constant.NullGameObject;
			// A positive slot value is the character's serial number; the slot index i becomes its
			// party index.
			if (SharedData.slot[i].GetValue() > 0) {
				CharacterData party =
				SharedData.GetInGameCharacter(SharedData.slot[i].GetValue());
				partyMember = CreatePlayer(party.csn, party.character, 
				                           party.level, 
				                           startPoint, i);

				AI ai = partyMember.GetComponentInChildren<AI>();
				if (null != summonMob) {
					ai.linkedObjects[Constant.LinkedMobIndex.Summon] = summonMob;
				}
				LevelManager.instance.SetDeckPlayerAI(i, ai);
				ai.AddComponents();
			}
			
			if (null != partyMember) {
				partyMember.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Waits one frame before reading the buff manager, then applies the stored buffs and clears
	/// the list so they are applied only once.
	/// </summary>
	IEnumerator SetBuffList() {
		AI ai = myPlayer.GetComponentInChildren<AI>();

		yield return 0;
		
		ai._buffManager.AddBuff(SharedData.myPlayerBuffList.ToArray(), true);
		SharedData.myPlayerBuffList.Clear();
	}

	/// <summary>
	/// My team uses regen points 1+i and the enemy uses 4+i, so slot 0 spawns at point 1 versus
	/// point 4. Each AI gets its strategy and targeting before registration.
	/// </summary>
	private void CreatePlayersForPvP() {
		for (int i = 0; i < Constant.MaxPlayerForPvP; ++i) {
			GameObject partyMember = Constant.NullGameObject;
			
			if (SharedData.pvpSlot[i].GetValue() > 0) {
				GameObject startPoint = LevelRoundData.instance.GetRegenPoint(1+i);
				CharacterData party =
					SharedData.GetInGameCharacter(SharedData.pvpSlot[i].GetValue());
				partyMember = CreatePvPPlayer(party.csn, 
				                              party.character, 
				                              party.level, 
				                              startPoint, i);
				
				AI ai = partyMember.GetComponentInChildren<AI>();
				ai.strategyType = party.strategyType;
				ai.SetTargetingType();
				LevelManager.instance.AddMyPvPAI(ai);
			}
		}

		for (int i = 0; i < Constant.MaxPlayerForPvP; ++i) {
			GameObject partyMember = Constant.NullGameObject;
			
			if (SharedData.enemySlot[i].GetValue() > 0) {
				GameObject startPoint = LevelRoundData.instance.GetRegenPoint(4+i);
				CharacterData party =
					SharedData.GetInGameEnemy(SharedData.enemySlot[i].GetValue());
				partyMember = CreatePvPEnemy(party.csn, 
				                              party.character, 
				                              party.level, 
				                              startPoint, i);
				
				AI ai = partyMember.GetComponentInChildren<AI>();
				ai.strategyType = party.strategyType;
				ai.SetTargetingType();
				LevelManager.instance.AddEnemyPvPAI(ai);
			}
		}
	}

	/// <summary>
	/// Spawns a monster under mobBase and returns null for characterId -1. A null startPoint places
	/// it at the origin. When the prefab has no AI, the _MobAI prefab is attached; this path adds
	/// no nav agent.
	/// </summary>
	public GameObject CreateMob(int characterId, int level, GameObject startPoint) {
		if (characterId == -1) {
			return null;
		}

		if (null == mobBase_) {
			mobBase_ = new GameObject("mobBase");
		}

		GameObject mob;

		if (startPoint != null) {
			mob = A.CharacterTable.LoadPlayerPrefab(
				characterId, startPoint.transform.position, 
				startPoint.transform.rotation);
		} else {
			mob = A.CharacterTable.LoadPlayerPrefab(
				characterId, Vector3.zero, Quaternion.identity);
		}

		mob.tag = "Monster";
		mob.layer = LayerMask.NameToLayer("Monster");
		
		mob.transform.parent = mobBase_.transform;

		if (null == mob.GetComponent<CharacterController>()) {
			mob.AddComponent("CharacterController");
		}
		
		AttachAnimationEventListener(mob);

		AI ai = mob.GetComponentInChildren<AI>();

		if (null == ai) {
			Object prefab = AssetBundleLoader.Load(
				"ai/ai/"+A.CharacterTable.GetNameByCharacterId(characterId)+"_MobAI.prefab", typeof(GameObject));
			if (null == prefab) {
				// Only logs when the prefab is missing; Instantiate is still called with it.
				DebugLog.Print("prefab is null : "+A.CharacterTable.GetNameByCharacterId(characterId));
			}
			GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity)
				as GameObject;
			obj.transform.parent = mob.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
		}
		// The AI is fetched again so it is found whether it came with the prefab or was just
		// attached.
		ai = mob.GetComponentInChildren<AI>();
		ai.characterId = characterId;

		// Monsters get serial number -1.
		CharacterStatus status = AttachStatusData(ai.gameObject, -1, characterId, level, CharacterType.Monster);

		return mob;
	}

	/// <summary>
	/// Loads the dropped box prefab, places it at the regen point, and sends that same point as
	/// both the start position and the destination. SendMessage reports an error if the box has no
	/// receiver for either message.
	/// </summary>
	public GameObject CreateBox(GameObject regenPoint) {
		Object prefab = AssetBundleLoader.Load("item/DroppedBox2.prefab", typeof(GameObject));
		GameObject newObj = Instantiate(prefab) as GameObject;
		newObj.transform.position = regenPoint.transform.position;

		newObj.SendMessage("SetStartPosition", 
		                   regenPoint.transform.position);

		newObj.SendMessage("SetDestination", 
		                   regenPoint.transform.position);
		
		return newObj;
	}

	/// <summary>
	/// Adds a nav agent with radius 0.5, height from GetHeight and low-quality avoidance.
	/// </summary>
	public static void AttachNavMeshAgent(GameObject mob) {
		NavMeshAgent agent = mob.AddComponent<NavMeshAgent>();
		agent.radius = 0.5f;
		agent.height = GetHeight(mob);
		agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
	}

	public static void DetachNavMeshAgent(GameObject mob) {
		NavMeshAgent agent = mob.GetComponent<NavMeshAgent>();

		if (null != agent) {
			// DestroyImmediate removes the agent right away rather than at the end of the frame,
			// so later lookups in the same frame no longer find it.
			DestroyImmediate(agent);
		}
	}

	/// <summary>
	/// Flying monsters are placed on the ground by a ray and walk without a NavMeshAgent. No monster data marks
	/// one as flying, so none is.
	/// </summary>
	public static bool IsFlyingMob(int mobId) {
		return false;
	}

	/// <summary>
	/// Prepares monsters placed in the scene and tagged Monster. Each one gets an animation
	/// listener, but a monster that already has an AI is skipped after that. The rest get the
	/// _MobAI prefab named after the object, plus a nav agent.
	/// </summary>
	private void CreateMobs() {
		GameObject[] mobs = GameObject.FindGameObjectsWithTag("Monster");
		foreach (GameObject mob in mobs) {
			AttachAnimationEventListener(mob);
			
			AI ai = mob.GetComponentInChildren<AI>();
			
			if (null != ai) {
				continue;
			}

			Object prefab = AssetBundleLoader.Load("ai/ai/"+mob.name+"_MobAI.prefab", typeof(GameObject));
			GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.parent = mob.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;

			NavMeshAgent agent = mob.AddComponent<NavMeshAgent>();
			// The agent is added after the AI child, so GetHeight can use the AI's data height.
			agent.height = GetHeight(mob);
		}
	}

	/// <summary>
	/// Adds the listener to the first Animation in the hierarchy; nothing is added when there is
	/// none.
	/// </summary>
	private void AttachAnimationEventListener(GameObject obj) {
		Animation anim = obj.GetComponentInChildren<Animation>();
		if (null == anim) {
			return;
		}

		anim.gameObject.AddComponent("AnimationEventListener"); 
	}

	/// <summary>
	/// Adds status to obj. Tutorial monsters get a random max HP of 1 to 4, because the integer
	/// Random.Range excludes 5, and start at full HP. All other characters are filled from the
	/// table.
	/// </summary>
	private CharacterStatus AttachStatusData(GameObject obj, 
	                                         int csn,
	                                         int character,
	                                         int level,
	                                         CharacterType characterType,
										     bool isEnemy = false) {
		CharacterStatus status = obj.AddComponent<CharacterStatus>();
		if (A.CharacterTable.IsTutorialMonster(character)) {
			status.maxhp = Random.Range(1, 5);
			status.hp = status.maxhp;
		} else {
			A.CharacterTable.SetCharacterStatus(csn, character, level, characterType, ref status, isEnemy);
		}
		return status;
	}

	/// <summary>
	/// Uses the AI's data height when it is positive. Otherwise it takes the tallest skinned mesh,
	/// at twice the bounds' y extent, so extents of 0.8 and 1.1 give 2.2. With no meshes or a zero
	/// result, it returns 1.
	/// </summary>
	public static float GetHeight(GameObject obj) {
		AI ai = obj.GetComponentInChildren<AI>();
		if (null != ai) {
			if (ai.data.height > 0) {
				return ai.data.height;
			}
		}
		float height = 0;
		SkinnedMeshRenderer[] renderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < renderers.Length; ++i) {
			height = Mathf.Max(height, renderers[i].bounds.extents.y*2);
		}
		if (height <= 0) {
			return 1;
		}
		return height;
	}

}
