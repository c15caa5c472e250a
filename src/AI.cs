/*
 * Drives one combat character, whether a player-side party member, a PvP opponent, a monster, a
 * boss or a breakable box, from a child object whose parent is treated as the character's root.
 * Start first gathers the root's components, then builds state objects from script names in data,
 * attaches overhead UI, merges equipment passives and indexes passives by trigger condition. Once
 * the die state exists, SetState keeps at most one state enabled. Update handles bonus score
 * decay, dropping dead targets, auto-tagging and the autoplay/PvP target and skill choice. Damage
 * flows from SendHitMessage through HitRoutine into the victim's GotoHitState, which calls back
 * into the attacker's StrikeTarget and routes HP changes through UpdateHP. AddScore turns a death
 * into coins, experience or score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 클라이언트 인공지능 클래스
public class AI : MonoBehaviour
{
	/// <summary>
	/// Per-character configuration read throughout: state script names, scale, texture, bonus, boss
	/// type, ranges, speeds and level; OnBattle and LastBattleTimerRoutine also write addSpeed back
	/// into it.
	/// </summary>
	public AIData data;
	public AnimationData[] aniData;
	
	/// <summary>
	/// Current PvP targeting rule; None means FindTargetForPvP has not run yet, and its first call
	/// copies the static rule here and starts ResetTargetingType.
	/// </summary>
	protected TargetingType targetingType;
	/// <summary>
	/// Filled by SetTargetingType from strategyType, then swapped in and out of targetingType by
	/// ResetTargetingType.
	/// </summary>
	protected TargetingType staticTargetingType;
	protected TargetingType dynamicTargetingType;

	/// <summary>
	/// Each state is a component on its own child object made by CreateState; a slot stays null
	/// when its script name in data is empty, so every use checks for null.
	/// </summary>
	protected State idleState;
	protected State targetedState;
	protected State hitState;
	protected State dieState;

	public GameObject damageTextPrefab;
	public GameObject hpBarPrefab;

	[HideInInspector]
	public int csn = -1;

	[HideInInspector]
	public int partyIndex = -1; // 파티원 번호 (0~2)

	[HideInInspector]
	public int characterId = -1;

	[HideInInspector]
	public DamageText _damageText;

	protected HPBar _hpBar;
	protected ProfileImage _profileImage; 
	protected DamageText _scoreText;
	protected DamageText _coinText;
	protected BonusScoreText _bonusScoreText;

	[HideInInspector]
	public float bonusScore = 0f;
	/// <summary>
	/// Grace countdown in seconds before bonusScore starts draining; Start and Reset set it to 3.
	/// </summary>
	protected float elapsedTime_ = 0f;

	[HideInInspector]
	public GameObject[] linkedObjects;
	[HideInInspector]
	public GameObject _targetObject; // 타겟 오브젝트
	[HideInInspector]
	public GameObject _hitterObject;

	[HideInInspector]
	public SkillManager _skillManager;
	[HideInInspector]
	public BuffManager _buffManager;
	[HideInInspector]
	public AnimationController _aniCtrl;
	[HideInInspector]
	public HitData _hitData; // 피격시 필요한 데이터
	[HideInInspector]
	public AudioSource _audioSource;
	[HideInInspector]
	public NavMeshAgent _navAgent;
	
	public CharacterStatus status; // 캐릭터 스테이터스

	/// <summary>
	/// Only SetState assigns this; UseSkill and SendMessageToParty send messages to it.
	/// </summary>
	protected State _curState;  // 현재 상태
	[HideInInspector]
	public bool _bUsedSkill;
	/// <summary>
	/// Set by GotoDie; when true, AddScore grants nothing.
	/// </summary>
	protected bool _isNoReward;
	
	[HideInInspector]
	public Dictionary<PassiveCondition, List<int>> passiveTable = new Dictionary<PassiveCondition, List<int>>();

	[HideInInspector]
	public int randomSeed = 0;
	[HideInInspector]
	public StrategyType strategyType;

	/// <summary>
	/// Buff types GotoHitState will not apply to this character.
	/// </summary>
	public BuffType[] _immuneList;
	/// <summary>
	/// When its theme matches the hitter's opposite theme and its rate is positive, GotoHitState
	/// raises the damage by that rate.
	/// </summary>
	public OppositeTheme _weekTheme;

	#region UNITY_CALLBACK
	
	/// <summary>
	/// Order matters: AddComponents must run before InitStates and InitUI, which use the root
	/// lookups and status, and passives are indexed last, after equipment has extended the list.
	/// </summary>
	void Start()
	{
		AddComponents();
		// Bonus encoding: 1 takes the character table score, any other nonzero value is used as is
		// (50 gives 50), and 0 means no bonus.
		if(data.bonus == 1) bonusScore = A.CharacterTable.GetScore(characterId);
		else if(data.bonus != 0) bonusScore = (float)data.bonus;
		else bonusScore = 0f;
		elapsedTime_ = 3f;
		
		// Non-players, and everyone in PvP, start at full HP; players in other modes keep their
		// carried HP, which InitUI only resets when it is 0 or above max.
		if(!this.IsPlayer() || SharedData.GetGameMode() == GameMode.PvP)
		{
			if(null != status) status.hp = status.maxhp;
		}
		
		InitStates();
		InitUI();

		// A boss in Boss mode is not sent to idle here.
		if(!(SharedData.GetGameMode() == GameMode.Boss && IsBoss())) GotoIdleState();
		
		if(SharedData.GetGameMode() != GameMode.PvP)
		{
			if(IsMyPlayer()) ChangeSkillIcon();
		}
		
		// Players get extra passives from their weapon and armor abilities; value1 and value2
		// index into the common passive list.
		if(IsPlayer())
		{
			CharacterData user;
			bool isEnemy = this.IsEnemy();
			if(isEnemy)
			{
				user = UserManager.instance.GetEnemyCharCsn(csn);
			} else
			{
				user = UserManager.instance.GetCharCsn(csn);
			}
			// A new list is built from the skill manager's array so entries can be appended before
			// the array is replaced.
			List<PassiveSkillData> passiveSkillList = new List<PassiveSkillData>(_skillManager.passiveSkillList);
			EquipData equipData = EquipDataManager.GetEquipData(user.weaponId);
			int set1 = EquipDataManager.GetSetId(user.weaponId);
			if(equipData != null ) 
			{
				if(equipData.type1 == EquipAbilityType.PASSIVE)	passiveSkillList.Add(SkillManager.commonPassive_.passiveSkillList[equipData.value1]);
				if(equipData.type2 == EquipAbilityType.PASSIVE)	passiveSkillList.Add(SkillManager.commonPassive_.passiveSkillList[equipData.value2]);
			}
			equipData = EquipDataManager.GetEquipData(user.armorId);
			int set2 = EquipDataManager.GetSetId(user.armorId);
			if(equipData != null ) 
			{
				if(equipData.type1 == EquipAbilityType.PASSIVE)	passiveSkillList.Add(SkillManager.commonPassive_.passiveSkillList[equipData.value1]);
				if(equipData.type2 == EquipAbilityType.PASSIVE)	passiveSkillList.Add(SkillManager.commonPassive_.passiveSkillList[equipData.value2]);
			}
			// Set abilities apply only when both items report the same nonzero set id, e.g. weapon
			// set 3 and armor set 3; set 0 never counts.
			if(set1 != 0 && set1 == set2)
			{
				SetAbilData setData = EquipDataManager.GetSetData(set1);
				if(setData.type1 == EquipAbilityType.PASSIVE) passiveSkillList.Add(SkillManager.commonPassive_.passiveSkillList[setData.value1]);
				if(setData.type2 == EquipAbilityType.PASSIVE) passiveSkillList.Add(SkillManager.commonPassive_.passiveSkillList[setData.value2]);
			}
			_skillManager.passiveSkillList = passiveSkillList.ToArray();
		}
		
		// Groups passive indices by condition, e.g. passives [Hit, Strike, Hit] give Hit → [0, 2]
		// and Strike → [1]; the same condition can fire several passives.
		for(int i=0; i<_skillManager.passiveSkillList.Length; i++)
		{
			PassiveSkillData data = _skillManager.passiveSkillList[i];
			if(passiveTable.ContainsKey(data.condition)) passiveTable[data.condition].Add(i);
			else
			{
				List<int> list = new List<int>();
				list.Add(i);
				passiveTable.Add(data.condition, list);
			}
		}
		
	}

	/// <summary>
	/// Re-readies the character for reuse: stats are reloaded only for level 1 or above, then
	/// states, bonus, grace time and HP are reset.
	/// </summary>
	public void Reset(int level, CharacterType characterType, int bonus)
	{
		if(null == status) status = GetComponent<CharacterStatus>();
		if(level >= 1) A.CharacterTable.SetCharacterStatus(csn, characterId, level, characterType, ref status, false);

		// Without a die state (InitStates not yet run, or no die script) only the status is
		// refreshed; bonus, states and HP are left untouched.
		if(null == dieState) return;
		
		if(null != idleState) idleState.Init();
		if(null != targetedState) targetedState.Init();
		if(null != hitState) hitState.Init();
		if(null != dieState) dieState.Init();

		if(bonus == 1) bonusScore = A.CharacterTable.GetScore(characterId);
		else if(bonus != 0) bonusScore = (float)bonus;
		else bonusScore = 0f;
		elapsedTime_ = 3f;

		GotoIdleState();

		status.hp = status.maxhp;
		UpdateHP(status.hp);
	}

	/// <summary>
	/// Reloads stats only; unlike Reset it leaves states and bonus alone and does not refill HP,
	/// just pushes the current value to the UI.
	/// </summary>
	public void ResetStatus(int level, CharacterType characterType)
	{
		status = GetComponent<CharacterStatus>();
		if(level >= 1)
		{
			A.CharacterTable.SetCharacterStatus(csn, characterId, level, characterType, ref status, false);
		}
		UpdateHP(status.hp);
	}

	/// <summary>
	/// Refills HP before the effect; skipped entirely when the animation controller has not been
	/// found yet.
	/// </summary>
	public void LevelUpEffect()
	{
		if(_aniCtrl == null) return;
		status.hp = status.maxhp;
		UpdateHP(status.hp);
		_aniCtrl.SendEffectSignal("levelup");
	}

	/// <summary>
	/// SkillManager, AnimationController and NavMeshAgent are looked up on the root object, and the
	/// AudioSource on the animation controller's object; a BuffManager is added only if none is
	/// held yet, so repeated calls do not stack managers.
	/// </summary>
	public void AddComponents()
	{
		_skillManager = GetRootGameObject().GetComponentInChildren<SkillManager>();
		_aniCtrl = GetRootGameObject().GetComponentInChildren<AnimationController>();
		if(null == _buffManager) _buffManager = this.gameObject.AddComponent<BuffManager>();
		_audioSource = _aniCtrl.GetComponent<AudioSource>();
		_navAgent = GetRootGameObject().GetComponent<NavMeshAgent>();
		status = GetComponent<CharacterStatus>();
	}

	/// <summary>
	/// Buttons are added for skill indices 1, 2, … until the first index without an icon, so index
	/// 0 never gets a button and a gap stops the list.
	/// </summary>
	public void ChangeSkillIcon()
	{
		if(null == _skillManager) return;
		LevelUIManager.instance.ClearSkillButton();
		int skillIndex = 1;
		while(true)
		{
			Texture icon = _skillManager.GetSkillIcon(skillIndex);
			if(null == icon) break;
			LevelUIManager.instance.AddSkillButton(skillIndex++, icon);
		}
	}
	
	/// <summary>
	/// Creates and initializes the states, then applies scale, texture override and party links
	/// from data.
	/// </summary>
	protected virtual void InitStates()
	{
		if(data.idleScript.Length > 0) idleState = CreateState("Idle", data.idleScript);
		if(data.targetedScript.Length > 0) targetedState = CreateState("Targeted", data.targetedScript);
		if(data.hitScript.Length > 0) hitState = CreateState("Hit", data.hitScript);
		if(data.dieScript.Length > 0) dieState = CreateState("Die", data.dieScript);
		
		if(null != idleState) idleState.Init();
		if(null != targetedState) targetedState.Init();
		if(null != hitState) hitState.Init();
		if(null != dieState) dieState.Init();

		// The root is scaled uniformly while the agent radius and controller size are divided by
		// the same factor, e.g. scale 2 turns radius 0.5 into 0.25, keeping the collision sizes
		// from growing with the model.
		if(data.scale != 1.0f)
		{
			NavMeshAgent _navAgent = GetRootGameObject().GetComponent<NavMeshAgent>();
			CharacterController _controller = GetRootGameObject().GetComponent<CharacterController>();
			
			GetRootGameObject().transform.localScale = new Vector3(data.scale, data.scale, data.scale);
			_navAgent.radius /= data.scale;
			_controller.radius /= data.scale;
			_controller.height /= data.scale;
			_controller.center = new Vector3(
				0.0f, (float)_controller.center.y / data.scale, 
				0.0f);
		}
		// 몬스터 스킨 변경 체크
		if(data.texture != null)
		{
			// Reading renderer.material gives each renderer its own material instance, so the
			// texture change affects only this character.
			SkinnedMeshRenderer[] rendererList = GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(SkinnedMeshRenderer renderer in rendererList)
			{
				renderer.material.mainTexture = data.texture;
			}
		}
		// Only non-players take party links from the level data; an absent entry keeps the current
		// array.
		if(!IsPlayer())
		{
			GameObject[] linkedObjects = LevelData.GetLinkData(GetRootGameObject());
			if(linkedObjects != null)
				this.linkedObjects = linkedObjects;
		}
	}

	/// <summary>
	/// The component type is resolved from scriptName; if it is not a State the cast yields null
	/// and the state slot stays empty, although the child object is still created.
	/// </summary>
	protected State CreateState(string stateName, string scriptName)
	{
		GameObject go = new GameObject(stateName);
		go.transform.parent = transform;
		Component component = go.AddComponent(scriptName);
		return component as State;
	}

	/// <summary>
	/// Picks one health display (a profile image for the summoned player or a Survivor boss above
	/// type 1, the shared boss bar in Boss mode, otherwise an HP bar from hpBarPrefab), then stacks
	/// the text pivots above the character's height: HP bar +0.2, bonus label +0.3, profile +0.35,
	/// damage and coin +0.5, score +0.8.
	/// </summary>
	private void InitUI()
	{
		float height = GetHeight();

		if(IsSummonPlayer() || ((SharedData.GetGameMode() == GameMode.Survivor && data.bossType > 1)))
		{
			GameObject prefabUI, prefabUIPivot, pUI;
			GameObject uiTexturePrefab = AssetBundleLoader.Load("ui/ProfileTexture.prefab", typeof(GameObject)) as GameObject;
			prefabUI = AssetBundleLoader.Load("ui/ProfilePivot.prefab", typeof(GameObject)) as GameObject;
			pUI = Instantiate(prefabUI, Vector3.zero, Quaternion.identity) as GameObject;
			pUI.transform.parent = GetRootGameObject().transform;
			pUI.transform.localPosition = new Vector3(0.0f, height + 0.35f, 0.0f);
			pUI.transform.localRotation = Quaternion.identity;
			_profileImage = pUI.GetComponentInChildren<ProfileImage>();
			_profileImage.Init(uiTexturePrefab);
			
			if(IsSummonPlayer())
			{
				UserData userData = UserManager.instance.GetFriend(SharedData.friendUsn);
				if(userData != null)
				{
					SetProfile(userData.kakaoUserData.profile_image_url, userData.kakaoUserData.userid);
				}
			}
			
		} else if(SharedData.GetGameMode() == GameMode.Boss && IsBoss())
		{
			_hpBar = LevelUIManager.instance.GetBossHPBarInfo();
		} 
		else if(null != hpBarPrefab)
		{
			// PvP opponents replace the inspector prefab with the monster-style HP bar.
			if(SharedData.GetGameMode() == GameMode.PvP && IsEnemy()) {
				hpBarPrefab = AssetBundleLoader.Load("ui/MonsterHPBar.prefab", typeof(GameObject)) as GameObject;
			}
			GameObject prefabUI = AssetBundleLoader.Load("ui/HPBarPivot.prefab", typeof(GameObject)) as GameObject;
			GameObject pUI = Instantiate(prefabUI, Vector3.zero, Quaternion.identity) as GameObject;
			pUI.transform.parent = GetRootGameObject().transform;
			pUI.transform.localPosition = new Vector3(0.0f, height + 0.2f, 0.0f);
			pUI.transform.localRotation = Quaternion.identity;
			
			_hpBar = pUI.GetComponentInChildren<HPBar>();
			_hpBar.Init(hpBarPrefab);
			// Non-player bars start hidden; GotoHitState and the heal methods show them.
			if(!IsPlayer())
				NGUITools.SetActive(_hpBar.uiSlider.gameObject, false);
		} 

		GameObject pivotPrefab = AssetBundleLoader.Load("ui/TextPivot.prefab", typeof(GameObject)) as GameObject;

		if(damageTextPrefab != null)
		{
			GameObject pTextUI = Instantiate(pivotPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			pTextUI.transform.parent = GetRootGameObject().transform;
			pTextUI.transform.localPosition = new Vector3(0.0f, height + 0.5f, 0.0f);
			pTextUI.transform.localRotation = Quaternion.identity;
			
			_damageText = pTextUI.GetComponentInChildren<DamageText>();
			_damageText.Init(damageTextPrefab);
		}
		
		if(IsMob())
		{
			GameObject scoreTextPrefab = AssetBundleLoader.Load("ui/ScoreText.prefab", typeof(GameObject)) as GameObject;
			GameObject pScoreTextUI = Instantiate(pivotPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			pScoreTextUI.transform.parent = GetRootGameObject().transform;
			pScoreTextUI.transform.localPosition = new Vector3(0.0f, height + 0.8f, 0.0f);
			pScoreTextUI.transform.localRotation = Quaternion.identity;
			
			_scoreText = pScoreTextUI.GetComponentInChildren<DamageText>();
			_scoreText.Init(scoreTextPrefab);
		}

		{
			GameObject coinTextPrefab = AssetBundleLoader.Load("ui/CoinText.prefab", typeof(GameObject)) as GameObject;
			GameObject pCoinTextUI = Instantiate(pivotPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			pCoinTextUI.transform.parent = GetRootGameObject().transform;
			pCoinTextUI.transform.localPosition = new Vector3(0.0f, height + 0.5f, 0.0f);
			pCoinTextUI.transform.localRotation = Quaternion.identity;
			
			_coinText = pCoinTextUI.GetComponentInChildren<DamageText>();
			_coinText.Init(coinTextPrefab);
		}

		{
			GameObject labelPivotPrefab = AssetBundleLoader.Load("ui/LabelPivot.prefab", typeof(GameObject)) as GameObject;
			GameObject bonusLabelPrefab = AssetBundleLoader.Load("ui/ScoreLabel.prefab", typeof(GameObject)) as GameObject;
			GameObject pLabelUI = Instantiate(labelPivotPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			pLabelUI.transform.parent = GetRootGameObject().transform;
			pLabelUI.transform.localPosition = new Vector3(0.0f, height + 0.3f, 0.0f);
			pLabelUI.transform.localRotation = Quaternion.identity;
			
			_bonusScoreText = pLabelUI.GetComponentInChildren<BonusScoreText>();
			_bonusScoreText.Init(bonusLabelPrefab);
		}

		// Fixes carried HP: a value of 0 or above max becomes max, e.g. 0/500 or 620/500 both
		// become 500.
		if(status.hp == 0 || status.hp > status.maxhp)
		{
			status.hp = status.maxhp;
		}
		
		UpdateHP(status.hp);
	}

	/// <summary>
	/// Needs _profileImage, which InitUI only creates in its profile branch; invalid URLs are
	/// ignored.
	/// </summary>
	public void SetProfile(string profile_url, string userid)
	{
		if(ImageCacheLoader.IsValidURL(profile_url))
		{
			ImageCacheLoader.Instance.LoadImage(profile_url, _profileImage.uiTexture, userid);
		}
	}

	/// <summary>
	/// While bonus remains and the grace is over, it drains 30 per second and is clamped at 0;
	/// otherwise the grace timer keeps counting down, even below zero once the bonus is gone.
	/// </summary>
	private void UpdateBonusScore()
	{
		if(bonusScore > 0 && elapsedTime_ <= 0)
		{
			bonusScore -= 30f * Time.deltaTime;
			if(bonusScore <= 0) bonusScore = 0;
		} else
		{
			elapsedTime_ -= Time.deltaTime;
		}
	}

	void Update()
	{
		UpdateBonusScore();
		// Dead characters hide their bar, profile image and bonus label each frame.
		if(IsDead())
		{
			if(null != _hpBar)
			{
				NGUITools.SetActive(_hpBar.uiSlider.gameObject, false);
			}

			if(null != _profileImage)
			{
				NGUITools.SetActive(_profileImage.uiTexture.gameObject, false);
				NGUITools.SetActive(_profileImage.uiSprite.gameObject, false);
			}

			if(null != _bonusScoreText)
			{
				_bonusScoreText.uiLabel.text = string.Empty;
			}
		}

		// Under autoplay, any of my players below 30% HP (e.g. 29/100) tries to tag out to a
		// healthier deck member.
		if(IsMyPlayer() && SharedData.autoPlay)
		{
			if(((float)status.hp / (float)status.maxhp) < 0.3f)
			{
				CheckAndTag();
			}
		}
		
		// 타겟이 죽었는지 확인
		if(_targetObject != null)
		{
			// The target is dropped when its object is inactive or its AI reports death.
			if(!_targetObject.activeSelf || _targetObject.GetComponentInChildren<AI>().IsDead())
			{
				OnTargetDead();
			}
		}
		
		if(SharedData.GetGameMode() != GameMode.PvP)
		{
			if(IsMyPlayer())
			{
				HUDManager.instance.UpdateLevel(status.level);
			}
		}
		
		if(LevelManager.instance == null) return;
		// The autoplay logic below runs only while the level allows control and never in Survivor
		// or Boss mode.
		if(LevelManager.instance.isControlEnabled() == false) return;
		if(SharedData.GetGameMode() != GameMode.Survivor && SharedData.GetGameMode() != GameMode.Boss)
		{
			// 오토플레이가 켜져 있을 경우 조건에 맞는 스킬을 실행해준다
			bool isPvP = SharedData.GetGameMode() == GameMode.PvP;
			if((IsMyPlayer() && SharedData.autoPlay) || (isPvP)) 
			{
				// First search: living targets within the range of skill 0.
				if(_targetObject == null)  // 평타 사정거리 내에 적이 있으면
				{
					_targetObject = FindClosestTargetForAutoPlay(_skillManager.skillList[0].range, false);
				}
				if(_targetObject == null)  // Dash 사정거리 내에 적이 있으면
				{
					// Second search within dash range, with the default that counts dead targets:
					// if the nearest one in range is dead, no target is chosen.
					_targetObject = FindClosestTargetForAutoPlay(data.dashRange);
				}
				if(isPvP)				//PvP면 Target을 새로 잡는다.
				{
					// In PvP every frame re-picks the target by the current targeting rule,
					// replacing any result found above.
					_targetObject = FindTargetForPvP();
				}
				
				if(_targetObject != null)
				{
					
					LevelUIManager.instance.SetMonsterTarget(_targetObject);
					GotoTargetedState(_targetObject);
					// Skills fire automatically only with the autoplay item active or in PvP, and
					// never against boxes.
					if(SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOPLAY) || isPvP)
					{
						AI _targetAI = _targetObject.GetComponentInChildren<AI>();
						if(_targetAI != null && !_targetAI.IsBox())
						{
							// Scans skills from index 1 and uses only the first one that passes
							// every check, so at most one skill starts per frame.
							for(int i=1; i<_skillManager.skillList.Length; i++)
							{
								
								if(_skillManager.IsActiveSkill(i)) 
								{
									if(_skillManager.IsUseable(i)) 
									{
										// Heal skills are held back unless someone needs healing
										// (in PvP with a maintained buff, any living teammate at
										// or below 50%; otherwise this character at or below 50%);
										// cleanse skills need a debuff on a teammate or on self in
										// the same way.
										if(!_skillManager.IsUsingActiveSkill()) 
										{
											// 힐 스킬일때
											if(_skillManager.isSkillHasBuff(i, BuffType.Heal))
											{
												// PvP에서
												if(isPvP)
												{
													// maintain버프 스킬일때
													if(_skillManager.isSkillHasMaintainBuff(i))
													{
														AI[] _aiList = GetPvPTeamAIList();
														bool isExist = false;
														foreach(AI ai in _aiList)
														{
															if(ai.IsDead()) continue;
															// A teammate at 40/100 gives 0.4 ≤ 0.5 and
															// qualifies; 60/100 does not.
															if((float)ai.status.hp / ai.status.maxhp <= 0.5f)
															{	
																isExist = true;
																break;
															}
														}
														// 50% 작은 HP가 없을 때
														if(!isExist) continue;
														
													} 
													else	// maintain 버프가 아닐때
														if((float)status.hp / status.maxhp > 0.5f) continue;
												}
												else
													if((float)status.hp / status.maxhp > 0.5f) continue;
											}
											if(_skillManager.isSkillHasBuff(i, BuffType.Cleanse))
											{
												if(isPvP)
												{
													if(_skillManager.isSkillHasMaintainBuff(i))
													{
														AI[] _aiList = GetPvPTeamAIList();
														bool isExist = false;
														foreach(AI ai in _aiList)
														{
															if(ai._buffManager.HasDebuff())
															{
																isExist = true;
																break;
															}
														}
														if(!isExist) continue;
													} 
													else
														if(!_buffManager.HasDebuff()) continue;
												}
												else
													if(!_buffManager.HasDebuff()) continue;
											}
											// Silence blocks all automatic skill use this frame.
											if(_buffManager.IsExist(BuffType.Silence)) continue;
											UseSkill(i); 
											break;
										}
									}
								}
							}
						}
					}
				} 
			}
		}
	}

	/// <summary>
	/// Scans deck slots 1 then 0, skipping slots on tag cooldown or without an AI, and tags in the
	/// one with the highest HP ratio; because the comparison is ≥, a tie such as 0.8 and 0.8 goes
	/// to slot 0.
	/// </summary>
	private void CheckAndTag()
	{
		int count = 0;
		int changeIndex = -1;
		float maxHp = 0;
		for(int i=1; i>=0; i--)
		{
			if(LevelManager.instance.isTagCooltime(i)) 
			{
				count++;
				continue;
			}
			AI ai = LevelManager.instance.GetDeckPlayerAI(i);
			if(ai == null) continue;
			
			float hpRate = (float)ai.status.hp / (float)ai.status.maxhp;
			if(hpRate >= maxHp)
			{
				changeIndex = i;
				maxHp = hpRate;
			}
		}
		if(changeIndex != -1)
		{
			LevelManager.instance.TagPlayer(changeIndex);
		}
	}
	
	/// <summary>
	/// Ignores null, a state that is already enabled, and any change while the die state is
	/// enabled; otherwise it enables exactly the requested state and disables the others.
	/// </summary>
	private void SetState(State state)
	{
		if(null == state) 
		{
			return;
		}
		
		if(state.enabled) 
		{
			return;
		}
		
		if(null != dieState)
		{
			if(dieState.enabled) return;
		}
		
		if(idleState != null) idleState.enabled = (state == idleState);
		if(targetedState != null) targetedState.enabled = (state == targetedState);
		if(hitState != null) hitState.enabled = (state == hitState);
		if(dieState != null) dieState.enabled = (state == dieState);
		
		_curState = state;
	}
	
	/// <summary>
	/// OnBattle runs before the switch, so entering idle can reset the Survivor speed ramp.
	/// </summary>
	public void GotoIdleState()
	{
		OnBattle();
		SetState(idleState);
	}

	/// <summary>
	/// All three queries return false when the state was never created.
	/// </summary>
	public bool IsIdleState()
	{
		if(idleState == null) return false;
		return idleState.enabled;
	}

	public bool IsTargetedState()
	{
		if(targetedState == null) return false;
		return targetedState.enabled;
	}

	public bool IsHitState()
	{
		if(null == hitState) return false;
		return hitState.enabled;
	}

	/// <summary>
	/// Passing null still switches to the targeted state but keeps the old target; a target without
	/// an AI aborts without any change.
	/// </summary>
	public void GotoTargetedState(GameObject targetObject)
	{
		if(null != targetObject) // 파라미터 타겟이 있을 경우
		{
			if(targetObject.GetComponentInChildren<AI>() == null) return;
			if(_targetObject == null)
			{
				// A non-player shows the caution effect only when it acquires a target while
				// having none.
				if(!IsPlayer())
				{
					_aniCtrl.SendEffectSignal("caution");
				}
			}
			_targetObject = targetObject;
			// The new target is pushed to every linked party member's current state.
			SendMessageToParty("SetTargetObject", targetObject);
			
		}

		SetState(targetedState);
	}

	/// <summary>
	/// Resolves one incoming hit: retargeting, invincibility, dodge roll, HP bar, sound, damage or
	/// box chip, passives, reflection, buff application, hit effect, then death or hit reaction.
	/// </summary>
	public void GotoHitState(GameObject hitterObject, HitData hitData)
	{
		OnBattle();
		// Retargeting is done up front because the invincibility and dodge checks below can return
		// before the normal retarget step.
		if(_buffManager.IsExist(BuffType.Invincible) || _buffManager.IsExist(BuffType.Dodge))
		{
			if(_targetObject == null) {
				if(IsPlayer())
				{
					// Players counter-retarget only when the config's autoCounterAttack is 0;
					// non-players take the closest enemy instead.
					if(ConfigUI.instance.autoCounterAttack == 0)
					{
						GotoTargetedState(hitterObject);
						if(IsMyPlayer())
							LevelUIManager.instance.SetMonsterTarget(hitterObject);
					}
				} else {
					GameObject target = this.FindClosestTarget();
					GotoTargetedState(target);
				}
			}
		}

		if(_buffManager.IsExist(BuffType.Invincible)) return;
		if(_buffManager.IsExist(BuffType.Dodge))
		{
			// Range(1, 101) yields 1–100, so param1 0.25 dodges on rolls 1–25, i.e. 25% of hits.
			bool isDodge = UnityEngine.Random.Range(1, 101) <= _buffManager.GetBuffData(BuffType.Dodge).param1 * 100;
			if(isDodge)
			{
				_damageText.hudText.Add("d", Color.white, 0.2f);
				return;
			}
		}
		
		if(null != _hpBar)
		{
			if(!IsPlayer())
			{
				if(!(SharedData.GetGameMode() == GameMode.Boss && IsBoss()))
					NGUITools.SetActive(_hpBar.uiSlider.gameObject, true);
			}
		}

		if(null != hitData.hitSound)
		{
			AudioManager.PlaySFX(_audioSource, hitData.hitSound);
		}
		
		// Placeholder so later steps have an AI when no hitter object is given; replaced by the
		// hitter's AI when there is one.
		AI hitterAI = A.CharacterTable.unknownCharacter.GetComponent<AI>();
		if(IsCharacter())
		{
			if(hitterObject != null)
			{
				hitterAI = hitterObject.GetComponentInChildren<AI>();
				
				int damage = A.CharacterTable.GetDamage(hitterObject.GetComponentInChildren<CharacterStatus>(), status, hitData);
				
				// Only moving projectiles are reduced: 100 damage with param1 0.3 becomes 70, and
				// a result truncated to 0 is raised to 1.
				if(_buffManager.IsExist(BuffType.Boss_ProjReduceDamage) && hitData.projectile && hitData.projData.speed > 0f)
				{
					BuffData receiveBuffData = _buffManager.GetBuffData(BuffType.Boss_ProjReduceDamage);
					damage = (int)(damage * (1f - receiveBuffData.param1));
					if(damage == 0) damage = 1;
				}

				if(hitterAI != null)
				{
					// With rate 0.5, 100 damage becomes 150.
					if(_weekTheme.theme == A.CharacterTable.GetOppositeTheme(hitterAI.characterId) && _weekTheme.additianalDamageRate > 0)
					{
						damage += (int)(damage * _weekTheme.additianalDamageRate);
					}
				}

				// A boss in Boss mode turns damage into level score and its HP is not reduced
				// here.
				if(SharedData.GetGameMode() == GameMode.Boss && IsBoss())
				{
					LevelManager.instance.AddScore(this, damage);
				}
				else
					UpdateHP(status.hp - damage);
				// The attacker's strike, critical and vampire effects run after this character's
				// HP has been updated.
				if(hitterAI != null) hitterAI.StrikeTarget(damage, hitData.isCritical, this);
				
				// Hit-triggered passives are fired at the hitter.
				if(passiveTable.ContainsKey(PassiveCondition.Hit))
				{
					foreach(int i in passiveTable[PassiveCondition.Hit])
					{
						if(_skillManager.IsPassiveUseable(i))
						{
							_skillManager.UsePassiveSkill(i, hitterAI);
						}
					}
				}
				
				if(hitterAI != null)
				{
					// Reflection deals damage × param1 back through AddAbsoluteHp, e.g. 200 × 0.2
					// = 40, and kills the hitter outright if that empties its HP.
					if(_buffManager.IsExist(BuffType.Reflection))
					{
						BuffData receiveBuffData = _buffManager.GetBuffData(BuffType.Reflection);
						hitterAI.AddAbsoluteHp(Convert.ToInt32(-1 * damage * receiveBuffData.param1), true);
						if(hitterAI.status.hp <= 0) hitterAI.GotoDie();
					}
				}

				// Outside PvP, numbers show only on players (red) or on characters hit by my
				// player (white); in PvP all are white, and critical hits add a marker line above
				// the number.
				if(damage != 0)
				{
					if(null != _damageText)
					{
						if(SharedData.GetGameMode() != GameMode.PvP)
						{
							if(IsPlayer() || LevelManager.instance.GetMyPlayer() == hitterObject) {
								Color textColor;
								if(IsPlayer()) {
									textColor = Color.red;
								} else {
									textColor = Color.white;
								}
								
								string hitText = string.Empty;
								
								if(hitData.isCritical) hitText = "c\n";
								hitText += damage.ToString();
								
								_damageText.hudText.Add(hitText, textColor, 0.2f);
							}
						} else {
							string hitText = string.Empty;
							
							if(hitData.isCritical) hitText = "c\n";
							hitText += damage.ToString();
							
							_damageText.hudText.Add(hitText, Color.white, 0.2f);
						}
					}
				}

				// Outside PvP, every idle mob in this mob's group turns on the hitter.
				SetGroupTarget(hitterObject);
			}
			
			// Each of the two buff slots is handled alike: a non-self buff is either reflected
			// onto the hitter, when the roll of 0–100 is within param2 × 100 and the buff is real,
			// or applied here unless this character is immune.
			if(!BuffManager.IsSelf(hitData.buffData.type))
			{
				bool isReflect = false;
				if(_buffManager.IsExist(BuffType.Reflection))
				{
					BuffData receiveBuffData = _buffManager.GetBuffData(BuffType.Reflection);
					int random = UnityEngine.Random.Range(0, 101);
					
					if(random <= receiveBuffData.param2 * 100)
					{
						if(hitData.buffData.type != BuffType.None && hitterAI != null)
						{
							_damageText.hudText.Add("r", Color.white, 0.2f);
							hitterAI._buffManager.AddBuff(hitData.buffData);
							isReflect = true;
						}
					}
				}
				if(!isReflect)
				{
					if(!isImmune(hitData.buffData.type))
					{
						// Damage-over-time buffs scale with the hitter's attack: param2 = param1 ×
						// atk / 100, e.g. 10 × 250 / 100 = 25, raised to at least 1.
						if(hitData.buffData.type == BuffType.Bleed || hitData.buffData.type == BuffType.Burn || hitData.buffData.type == BuffType.Poison)
						{
							hitData.buffData.param2 = hitData.buffData.param1 * hitterObject.GetComponentInChildren<CharacterStatus>().atk / 100.0f;
							if(hitData.buffData.param2 < 1.0f) hitData.buffData.param2 = 1;
						}
						_buffManager.AddBuff(hitData.buffData);
					}
				}
			}
			if(!BuffManager.IsSelf(hitData.buffData2.type))
			{
				bool isReflect = false;
				if(_buffManager.IsExist(BuffType.Reflection))
				{
					BuffData receiveBuffData = _buffManager.GetBuffData(BuffType.Reflection);
					int random = UnityEngine.Random.Range(0, 101);
					
					if(random <= receiveBuffData.param2 * 100)
					{
						if(hitData.buffData2.type != BuffType.None && hitterAI != null)
						{
							_damageText.hudText.Add("r", Color.white, 0.2f);
							hitterAI._buffManager.AddBuff(hitData.buffData2);
							isReflect = true;
						}
					}
				}
				
				if(!isReflect)
				{
					if(!isImmune(hitData.buffData2.type))
					{
						if(hitData.buffData2.type == BuffType.Bleed || hitData.buffData2.type == BuffType.Burn || hitData.buffData2.type == BuffType.Poison)
						{
							hitData.buffData2.param2 = hitData.buffData2.param1 * hitterObject.GetComponentInChildren<CharacterStatus>().atk / 100.0f;
							if(hitData.buffData2.param2 < 1.0f) hitData.buffData2.param2 = 1;
						}
						_buffManager.AddBuff(hitData.buffData2);
					}
				}
			}
			
			// The generic hit effect plays for melee hits and for projectiles that bring no hit
			// prefab of their own.
			if(!hitData.projectile || (hitData.projData != null && (null == hitData.projData.hitPrefab)))
			{
				if(!hitData.isCritical)	_aniCtrl.SendEffectSignal("hit");
				else _aniCtrl.SendEffectSignal("hit_critical");	
			}
			
			if(status.hp <= 0) {
				SetState(dieState);
			} 
			else 
			{
				// Only hits with a positive damage multiplier make a target-less character fight
				// back.
				if(_targetObject == null && hitData.damageMul > 0)
				{
					if(IsPlayer())
					{
						if(ConfigUI.instance.autoCounterAttack == 0)
						{
							GotoTargetedState(hitterObject);
							if(IsMyPlayer())
								LevelUIManager.instance.SetMonsterTarget(hitterObject);
						}
					} else {
						GameObject target = this.FindClosestTarget();
						GotoTargetedState(target);
					}
				}
				
				_hitterObject = hitterObject;
				_hitData = hitData;
				
				// Without a hit state the hit animation is played directly.
				if(null == hitState) 
				{
					_aniCtrl.Stop();
					_aniCtrl.Play("hit01", false);
				} else 
				{
					// No reaction for hits of type None, for super armor, or when the skill
					// manager ignores hits: then players are never interrupted and others only by
					// hits with a skill index other than 0.
					if(hitData.hitType == HitType.None) return;
					if(_skillManager.IsHitIgnore())
					{
						if(this.IsPlayer()) return;
						if(hitData.skillIndex == 0) return;
					}
					
					if(_buffManager.IsExist(BuffType.SuperArmor)) return;
					// Disabling first lets SetState re-enable the hit state even while it is
					// already active, restarting the reaction.
					hitState.enabled = false;
					SetState(hitState);
				}
			}
		} else
		{
			// Boxes lose exactly 1 HP per hit whatever the damage, so a 3-HP box breaks on the
			// third hit.
			UpdateHP(status.hp - 1);
			if(status.hp <= 0) {
				SetState(dieState);
			} 
			else 
			{
				if(!hitData.isCritical)	_aniCtrl.SendEffectSignal("hit");
				else _aniCtrl.SendEffectSignal("hit_critical");

				if(null == hitState)
				{
					_aniCtrl.Stop();
					_aniCtrl.Play("hit01", false);
				} else
				{
					hitState.enabled = false;
					SetState(hitState);
				}
			}
		}
	}

	/// <summary>
	/// Called by the victim's GotoHitState with the damage dealt: strike passives always, critical
	/// passives only on critical hits, then vampire healing of damage × param1 (120 × 0.1 = 12),
	/// which is also shared with linked characters.
	/// </summary>
	public void StrikeTarget(int damage, bool isCritical, AI targetAI)
	{
		if(passiveTable.ContainsKey(PassiveCondition.Strike))
		{
			foreach(int i in passiveTable[PassiveCondition.Strike])
			{
				if(_skillManager.IsPassiveUseable(i))
				{
					_skillManager.UsePassiveSkill(i, targetAI);
				}
			}
		}
		
		if(isCritical)
		{
			if(passiveTable.ContainsKey(PassiveCondition.IsCritical))
			{
				foreach(int i in passiveTable[PassiveCondition.IsCritical])
				{
					if(_skillManager.IsPassiveUseable(i))
					{
						_skillManager.UsePassiveSkill(i, targetAI);
					}
				}
			}
		}
		if(_buffManager.IsExist(BuffType.Vampire))
		{
			if(!IsDead())
			{
				BuffData receiveBuffData = _buffManager.GetBuffData(BuffType.Vampire);
				AddAbsoluteHp(Convert.ToInt32(damage * receiveBuffData.param1), true);
			}
		}
	}
	
	// 회복
	public void AddHP(float addRate, bool bParty = true)
	{	
		// HP 100% 이상 상태에서는 회복받을 수 없음
		if(IsDead()) return;
		
		// addRate is a percentage of max HP; positive values heal this character and then, when
		// bParty is set, each linked character, while zero or negative values deal damage to this
		// character only.
		if(null != _hpBar)
		{
			if(!IsPlayer())
			{
				NGUITools.SetActive(_hpBar.uiSlider.gameObject, true);
			}
		}

		if(addRate > 0.0f) 
		{
			if(IsFullHP() == false)
			{	// 회복
				// Max HP 800 at 10% gives 80, trimmed to the missing amount, so from 750 HP only
				// 50 is healed.
				int addHP = (int)((float)status.maxhp * addRate / 100.0f);
				if(status.hp + addHP > status.maxhp) 
					addHP = status.maxhp - status.hp;
				
				// Green heal numbers show in PvP, on non-players, or on the player currently in
				// play.
				if(SharedData.GetGameMode() == GameMode.PvP || (!IsPlayer() || IsPlayingPlayer()))
				{
					_damageText.hudText.Add(addHP.ToString(), Color.green, 0.2f);
				}
				UpdateHP(status.hp + addHP);
				_aniCtrl.SendEffectSignal("heal");
			}
			
			if(bParty)
			{
				// Linked characters get the same rate with bParty false so the heal does not
				// bounce back through their links.
				for(int i=0; i<linkedObjects.Length; i++)
				{
					if(null == linkedObjects[i]) continue;
					AI linkedAI = linkedObjects[i].GetComponentInChildren<AI>();
					if(null != linkedAI)
					{
						linkedAI.AddHP(addRate, false);
					}
				}
			}
		} else
		{
			// Max HP 800 at -5% gives -40; the loss is capped at the current HP so the result
			// never drops below 0.
			int _addHP = (int)((float)status.maxhp * addRate / 100.0f);
			if(status.hp + _addHP < 0) _addHP = -status.hp;
			Color textColor;
			if(IsPlayer()) {
				textColor = Color.red;
			} else {
				textColor = Color.white;
			}
			_damageText.hudText.Add(_addHP.ToString(), textColor, 0.2f);
			UpdateHP(status.hp + _addHP);
		}
	}
	
	public void AddAbsoluteHp(int _addHP, bool bParty = true)
	{
		int addHP = _addHP;
		// HP 100% 이상 상태에서는 회복받을 수 없음
		if(IsDead()) return;
		if(null != _hpBar)
		{
			if(!IsPlayer())
			{
				NGUITools.SetActive(_hpBar.uiSlider.gameObject, true);
			}
		}		
		// Like AddHP but with an absolute amount; linked characters receive addHP after this
		// character's clamp, so they get what this one actually gained, or the full amount when
		// this one was already full.
		if(addHP > 0)
		{
			if(IsFullHP() == false)
			{	// 회복
				if(status.hp + addHP > status.maxhp) 
					addHP = status.maxhp - status.hp;

					_damageText.hudText.Add(addHP.ToString(), Color.green, 0.2f);

				UpdateHP(status.hp + addHP);
				_aniCtrl.SendEffectSignal("heal");
			}
			
			if(bParty)
			{
				for(int i=0; i<linkedObjects.Length; i++)
				{
					if(null == linkedObjects[i]) continue;
					AI linkedAI = linkedObjects[i].GetComponentInChildren<AI>();
					if(null != linkedAI)
					{
						linkedAI.AddAbsoluteHp(addHP, false);
					}
				}
			}
		} else
		{
			// Damage is capped at the current HP and its size added to level score, e.g. 30 HP hit
			// for 50 adds 30.
			if(status.hp + addHP < 0) addHP = -status.hp;
			LevelManager.instance.AddScore(this, Mathf.Abs(addHP));
			Color textColor;
			if(IsPlayer()) {
				textColor = Color.red;
			} else {
				textColor = Color.white;
			}
			_damageText.hudText.Add(addHP.ToString(), textColor, 0.2f);
			UpdateHP(status.hp + addHP);
		}
	}

	/// <summary>
	/// Integer threshold: max HP 1000 gives 300, so 299 shows the warning; it needs an HP bar on my
	/// player.
	/// </summary>
	private void UpdateHPWarning()
	{
		if(!IsMyPlayer())
			return;
		
		bool warning = status.hp < status.maxhp * 3 / 10;
		_hpBar.ShowWarning(warning);
		LevelUIManager.instance.ShowWarning(warning);
	}

	public bool IsHPWarning(int percent)
	{
		// The argument is in tenths: 3 means 30%, so max HP 500 gives a threshold of 150.
		return status.hp < status.maxhp * percent / 10;
	}
	
	public bool IsFullHP()
	{
		return status.hp >= status.maxhp;
	}

	/// <summary>
	/// Nothing happens in PvP, and only mobs alert their group.
	/// </summary>
	private void SetGroupTarget(GameObject hitterObject)
	{
		if(SharedData.GetGameMode() == GameMode.PvP) return;
		
		if(IsMob())
		{
			AI[] mobs = LevelRoundData.instance.GetMobGroupAIList(data.mobGroup);

			foreach(AI mob in mobs)
			{
				if(mob.IsIdleState())
				{
					mob.GotoTargetedState(hitterObject);
				}
			}
		}
	}
			
	/// <summary>
	/// Coroutine that applies a hit in one pass and ends at once; a range of 0 or a multi-target
	/// type of 0 means a single target.
	/// </summary>
	IEnumerator HitRoutine(HitData hitData, GameObject targetObject)
	{
		OnBattle();

		GameObject rootGameObject = GetRootGameObject();
		if(null == rootGameObject) yield break;
		// 타이밍에 맞춰서 데미지를 가함
		float range = hitData.multiTargetRange;
		int type = (int)hitData.multiTargetType;
		if(range <= 0 || type == 0)
		{
			// 단일타겟
			if(targetObject != null) {
				// If the given target is inactive, the hit falls back to the current target.
				if(targetObject.activeSelf)
					targetObject.GetComponentInChildren<AI>().GotoHitState(rootGameObject, hitData);
				else {
					if(_targetObject != null)
						_targetObject.GetComponentInChildren<AI>().GotoHitState(rootGameObject, hitData);
				}
			}
		} else
		// 멀티타겟
		{
			AI[] targetAIList;
			// Multi-target victims are taken from the opposing side for the game mode.
			if(SharedData.GetGameMode() != GameMode.PvP)
			{
				if(IsPlayer())
				{
					targetAIList = LevelManager.instance.GetMonsterAIList();
				} else
				{
					targetAIList = LevelManager.instance.GetPlayerAIList();
				}
			} else 
			{
				if(IsPvPPlayer())
				{
					targetAIList = LevelManager.instance.GetEnemyAIList();
				} else
				{
					targetAIList = LevelManager.instance.GetPvPAIList();
				}
			}
			
			Vector3 targetPos;
			// The blast is centered on the target for Target-type hits and for every projectile,
			// otherwise on this character.
			if(!hitData.projectile)
			{
				if(hitData.multiTargetType == MultiTargetType.Target)
					targetPos = targetObject.transform.position;
				else
					targetPos = GetPosition();
			} else
			{
				targetPos = targetObject.transform.position;
			}
			foreach(AI ai in targetAIList)
			{
				if(ai.IsDead()) continue;
				Vector3 distance = (targetPos - ai.GetPosition());
				float range2 = hitData.multiTargetRange;
				
				NavMeshAgent _navAgent = ai.GetRootGameObject().GetComponent<NavMeshAgent>();
				// Each victim's agent radius widens the range: range 3 with radius 0.5 hits within
				// 3.5, compared squared as 12.25.
				if(null != _navAgent) range2 += _navAgent.radius;
				
				if(distance.sqrMagnitude <= range2 * range2)
				{				
					ai.GotoHitState(GetRootGameObject(), hitData);
				}
			}	
		}

		yield break;
	}

	public void SendHitMessage(HitData hitData, GameObject targetObject)
	{
		// Blind can cancel a whole attack: param1 0.4 misses on rolls 1–40 and shows a marker
		// instead.
		bool isBlind = false;
		if(_buffManager.IsExist(BuffType.Blind))
		{
			isBlind = UnityEngine.Random.Range(1, 101) <= _buffManager.GetBuffData(BuffType.Blind).param1 * 100;
		}
		if(isBlind)
		{
			_damageText.hudText.Add("b", Color.white, 0.2f);
		}
		else
			StartCoroutine(HitRoutine(hitData, targetObject));
	}

	// 타격 대상물이 사정거리 내에 있는지
	public bool CheckTargetDistance(float distance)
	{
		// Infinite range always passes; otherwise a target is required and its agent radius is
		// added, e.g. 2 + 0.5 compared as 6.25 against the squared distance from the root.
		if(distance == float.PositiveInfinity)
		{
			return true;
		}
		
		if(null == _targetObject) return false;

		NavMeshAgent _navAgent = _targetObject.GetComponent<NavMeshAgent>();
		if(null != _navAgent) distance += _navAgent.radius;

		return (transform.parent.position - _targetObject.transform.position).sqrMagnitude <= distance*distance;		
	}
	#endregion

	public GameObject GetRootGameObject()
	{
		// Root lookups rely on this component sitting on a child of the character's root object.
		return transform.parent.gameObject;
	}
	
	public Vector3 GetPosition()
	{
		GameObject rootGameObject = GetRootGameObject();
		if(null == rootGameObject) return Vector3.zero;
		
		return rootGameObject.transform.position;
	}

	public bool IsDead()
	{
		// Without a status the character never counts as dead.
		if(null == status) return false;
		return status.hp <= 0;
	}

	public void GotoSkillUsableState()
	{
		// Switches to targeted only from states other than idle and targeted, e.g. from hit;
		// SetState still refuses while dead.
		if(!IsTargetedState())
		{
			if(!IsIdleState())
			{
				SetState(targetedState);
			}
		}
	}
	
	public bool IsPlayer()
	{
		// Both the Player and Enemy tags count as players; Enemy marks the opposing PvP side.
		return GetRootGameObject().CompareTag("Player") || GetRootGameObject().CompareTag("Enemy");
	}
	
	public bool IsPvPPlayer()
	{
		return GetRootGameObject().CompareTag("Player");
	}
	
	public bool IsEnemy()
	{
		return GetRootGameObject().CompareTag("Enemy");
	}
	
	public bool IsMyPlayer()
	{
		// Any player-tagged character except party index 2 counts, including index -1.
		return IsPlayer() && partyIndex != 2;
	}
	
	public bool IsPlayingPlayer()
	{
		return IsMyPlayer() && partyIndex == LevelManager.instance.playingIndex;
	}
	
	public bool IsSummonPlayer()
	{
		return (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell) &&
			IsPlayer() && partyIndex == 2;
	}
	
	public bool IsCharacter()
	{
		return !A.CharacterTable.IsBoxType(characterId);
	}

	public bool IsBox()
	{
		return A.CharacterTable.IsBoxType(characterId);
	}
	
	public bool IsMob()
	{
		// Mobs are non-box characters without a player tag; a boss is a mob with a nonzero boss
		// type.
		return IsCharacter() && !IsPlayer();
	}
	
	public bool IsBoss()
	{
		return IsMob() && data.bossType != 0;
	}

	public int GetBossType()
	{
		if(IsMob()) return data.bossType;
		return 0;
	}	

	public bool IsRecalledByBoss()
	{
		// True for ordinary mobs inside Boss mode.
		if(SharedData.GetGameMode() == GameMode.Boss)
		{
			if(IsMob())
			{
				if(!IsBoss()) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Delivered only to linked characters' current state objects; missing receivers are ignored.
	/// </summary>
	public void SendMessageToParty(string methodName, System.Object param)
	{
		for(int i=0; i<linkedObjects.Length; i++)
		{
			if(null == linkedObjects[i]) continue;
			
			AI linkedAI = linkedObjects[i].GetComponentInChildren<AI>();
			if(null != linkedAI)
			{
				if(null != linkedAI._curState)
					linkedAI._curState.SendMessage(methodName, param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// HP updates pass through here: in the tutorial my player cannot fall below 30% (max 1000
	/// turns -50 into 300), HP never goes below 0, and the bar and HUD are refreshed.
	/// </summary>
	private void UpdateHP(int newHp)
	{
		if(IsMyPlayer() && SharedData.IsTutorial())
			newHp = Mathf.Max(newHp, status.maxhp * 3 / 10);
		status.hp =  Mathf.Max(0, newHp);
		
		if(null != _hpBar)
		{
			// One slider step per HP point.
			_hpBar.uiSlider.numberOfSteps = status.maxhp;
			_hpBar.uiSlider.sliderValue = (float)status.hp / (float)status.maxhp;
		}
		
		if(SharedData.GetGameMode() == GameMode.PvP)
		{
			if(IsEnemy())
			{
				HUDManager.instance.UpdateEnemyHP(partyIndex, status.hp, status.maxhp);
			} else 
			{
				HUDManager.instance.UpdatePvPHP(partyIndex, status.hp, status.maxhp);
			}
		} else if(IsPlayingPlayer())
		{
			HUDManager.instance.UpdateHP(status.hp, status.maxhp);
			SharedData.UpdatePlayerHP(status.hp);
			UpdateHPWarning();
		}
	}

	private void OnTargetDead()
	{
		_targetObject = null;
	}

	/// <summary>
	/// Checks run in order: alive, movable, skill usable, not already in use.
	/// </summary>
	public virtual bool UseSkill(int skillIndex)
	{
		if(IsDead()) return false;
		if(!IsMovable()) return false;
		if(!_skillManager.IsUseable(skillIndex)) return false;
		if(_skillManager.GetUsingSkillIndex() == skillIndex) return false;

		float range = _skillManager.GetSkillRange(skillIndex);
		// Finite-range skills first make sure there is a target and enter the targeted state; if
		// the target is out of range, the current state gets OnUseSkill instead of the skill
		// firing.
		if(range < float.PositiveInfinity)
		{
			if(null == _targetObject) 
			{
				_targetObject = FindClosestTarget();
				LevelUIManager.instance.SetMonsterTarget(_targetObject);
			}
			GotoTargetedState(_targetObject);
			
			if(CheckTargetDistance(range))
			{
				_skillManager.UseSkill(skillIndex, false);
				return true;
			}
			else
			{
				_curState.SendMessage("OnUseSkill", skillIndex, SendMessageOptions.DontRequireReceiver);
				return false;
			}
		}

		// Infinite-range skills fire without a target.
		_skillManager.UseSkill(skillIndex, false);
		return true;
	}

	/// <summary>
	/// Sight 0 means unlimited; sight 5 limits the search to squared distance 25, and dead targets
	/// and boxes are skipped.
	/// </summary>
	public GameObject FindClosestTarget(float sight = 0f)
	{
		AI[] targetAIList;
		if(IsPlayer())
		{
			targetAIList = LevelManager.instance.GetMonsterAIList();
		} else
		{
			targetAIList = LevelManager.instance.GetPlayerAIList();
		}
		if(targetAIList == null) return null;
		
		float minDistance = float.PositiveInfinity;
		if(sight != 0.0f)
		{
			minDistance = sight * sight;
		}

		GameObject result = null;

		foreach(AI ai in targetAIList)
		{
			if(ai.IsDead()) continue;
			if(ai.IsCharacter())
			{
				Vector3 _distance = (GetPosition() - ai.GetPosition());
				// A result equal to my player object is replaced by the next candidate regardless
				// of distance.
				if(result == LevelManager.instance.GetMyPlayer() || _distance.sqrMagnitude < minDistance)
				{
					result = ai.GetRootGameObject();
					minDistance = _distance.sqrMagnitude;
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// With isDead false dead targets are skipped; with isDead true they take part, and a dead
	/// nearest one clears the result while shrinking the radius, so only a closer living target can
	/// win afterwards; boxes are not skipped here.
	/// </summary>
	public GameObject FindClosestTargetForAutoPlay(float sight = 0f, bool isDead = true)
	{
		AI[] targetAIList;
		if(IsPlayer())
		{
			targetAIList = LevelManager.instance.GetMonsterAIList();
		} else
		{
			targetAIList = LevelManager.instance.GetPlayerAIList();
		}
		if(targetAIList == null) return null;
		
		float minDistance = float.PositiveInfinity;
		if(sight != 0.0f)
		{
			minDistance = sight * sight;
		}
		
		GameObject result = null;
		
		foreach(AI ai in targetAIList)
		{
			if(!isDead)
			{
				if(ai.IsDead()) continue;
			}
			Vector3 _distance = (GetPosition() - ai.GetPosition());
			if(result == LevelManager.instance.GetMyPlayer() || _distance.sqrMagnitude < minDistance)
			{
				if(isDead)
				{
					if(ai.IsDead()) {
						result = null;
						minDistance = _distance.sqrMagnitude;
						continue;
					}
				}
				result = ai.GetRootGameObject();
				minDistance = _distance.sqrMagnitude;
			}
		}
		return result;
	}

	/// <summary>
	/// Players aim at the enemy list and enemies at the PvP list; other characters get no target.
	/// </summary>
	public GameObject FindTargetForPvP()
	{
		AI[] targetAIList;
		if(IsPvPPlayer())
		{
			targetAIList = LevelManager.instance.GetEnemyAIList();
		} else if(IsEnemy())
		{
			targetAIList = LevelManager.instance.GetPvPAIList();
		} else {
			return null;
		}
		
		GameObject result = null;		
		if(targetingType == TargetingType.None)
		{
			targetingType = staticTargetingType;
			StartCoroutine("ResetTargetingType");
		}
		
		float checkingStatus = 0f;
		SetTargetRefValue(out checkingStatus);
		foreach(AI ai in targetAIList)
		{
			if(ai.IsDead()) continue;
			// The reference value tightens with each improvement, so the last match is the best
			// candidate and ties keep the earlier one.
			if(CheckTargetCondition(ai, ref checkingStatus))
			{
				result = ai.GetRootGameObject();
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Every 5–10 seconds it flips a coin between the static and dynamic rules, and stops once this
	/// character is dead.
	/// </summary>
	IEnumerator ResetTargetingType()
	{
		while(!IsDead())
		{
			float wait = UnityEngine.Random.Range(5f, 10.0f);
			yield return new WaitForSeconds(wait);
			if(UnityEngine.Random.Range(0, 2) == 0) targetingType = staticTargetingType;
			else targetingType = dynamicTargetingType;
		}
	}
	
	/// <summary>
	/// Compares one candidate against the running best and updates it on a strict improvement, e.g.
	/// under HighHPRate a 0.9 candidate replaces a best of 0.6.
	/// </summary>
	public bool CheckTargetCondition(AI _ai, ref float _ref)
	{
		if(targetingType == TargetingType.None) return false;
		if(targetingType == TargetingType.Closest)
		{
			float iRange = (GetPosition() - _ai.GetPosition()).sqrMagnitude;
			if(iRange < _ref)
			{
				_ref = iRange;	return true;
			}
		}
		if(targetingType == TargetingType.HighAtk)
		{
			float atk = _ai.status.atk;
			if(atk > _ref) {_ref = atk; return true;}
		}
		if(targetingType == TargetingType.HighDef)
		{
			float def = _ai.status.def;
			if(def > _ref) {_ref = def; return true;}
		}
		if(targetingType == TargetingType.HighHP)
		{
			float hp = _ai.status.hp;
			if(hp > _ref) {_ref = hp; return true;}
		}
		if(targetingType == TargetingType.HighHPRate)
		{
			float hpRate = (float)_ai.status.hp / (float)_ai.status.maxhp;
			if(hpRate > _ref) {_ref = hpRate; return true;}
		}
		if(targetingType == TargetingType.HighMaxHP)
		{
			float maxHp = _ai.status.maxhp;
			if(maxHp > _ref) {_ref = maxHp; return true;}
		}
		if(targetingType == TargetingType.LowAtk)
		{
			float atk = _ai.status.atk;
			if(atk < _ref) {_ref = atk; return true;}
		}
		if(targetingType == TargetingType.LowDef)
		{
			float def = _ai.status.def;
			if(def < _ref) {_ref = def; return true;}
		}
		if(targetingType == TargetingType.LowHP)
		{
			float hp = _ai.status.hp;
			if(hp < _ref) {_ref = hp; return true;}
		}
		if(targetingType == TargetingType.LowHPRate)
		{
			float hpRate = (float)_ai.status.hp / (float)_ai.status.maxhp;
			if(hpRate < _ref) {_ref = hpRate; return true;}
		}
		if(targetingType == TargetingType.LowMaxHP)
		{
			float maxHp =  _ai.status.maxhp;
			if(maxHp < _ref) {_ref = maxHp; return true;}
		}
			
		return false;
	}
	
	/// <summary>
	/// Low rules and Closest start at +infinity so any value improves; High rules start at 0, so a
	/// candidate whose value is 0 never wins.
	/// </summary>
	public void SetTargetRefValue(out float _ref)
	{
		switch(targetingType)
		{
		case TargetingType.Closest:
		case TargetingType.LowHPRate:
		case TargetingType.LowHP:
		case TargetingType.LowMaxHP:
		case TargetingType.LowAtk:
		case TargetingType.LowDef:
			
			_ref = float.PositiveInfinity;
			break;
		default:
			_ref = 0;
			break;
		}
	}
	
	public void SetTargetingType()
	{
		// Reseeding makes the choices repeatable for the same seed, and also resets the global
		// generator used by the dodge, blind and reflection rolls.
		UnityEngine.Random.seed = randomSeed;
		
		if(strategyType == StrategyType.Attack)
		{
			if(UnityEngine.Random.Range(0, 2) == 0) staticTargetingType = TargetingType.HighDef;
			else staticTargetingType = TargetingType.HighMaxHP;
		}else if(strategyType == StrategyType.Defense)
		{
			if(UnityEngine.Random.Range(0, 2) == 0) staticTargetingType = TargetingType.HighAtk;
			else staticTargetingType = TargetingType.LowMaxHP;
		}else if(strategyType == StrategyType.Support)
		{
			if(UnityEngine.Random.Range(0, 2) == 0) staticTargetingType = TargetingType.LowAtk;
			else staticTargetingType = TargetingType.LowDef;
		}
		// Integer Range excludes its upper bound, so only enum values 1 through 5 can be chosen.
		dynamicTargetingType = (TargetingType)UnityEngine.Random.Range(1, 6);
	}
		
	public bool IsMovable()
	{
		// Death and any of six control buffs block movement and skill use.
		if(IsDead()) return false;
		if(_buffManager.IsExist(BuffType.Stun)) return false;
		if(_buffManager.IsExist(BuffType.Freeze)) return false;
		if(_buffManager.IsExist(BuffType.Snare)) return false;
		if(_buffManager.IsExist(BuffType.Fright)) return false;
		if(_buffManager.IsExist(BuffType.Web)) return false;
		if(_buffManager.IsExist(BuffType.Holic)) return false;
		return true;
	}

	public float GetHeight()
	{
		// Uses the configured height when positive, otherwise the agent's height, otherwise 0.
		if(data.height > 0f)
		{
			return data.height;
		}
		
		NavMeshAgent _navAgent = GetRootGameObject().GetComponent<NavMeshAgent>();
		if(null != _navAgent) 
		{
			return _navAgent.height;
		}
		
		return 0.0f;
	}
	
	public void DestroyCharacter()
	{
		// Mobs and boxes are handed to the round data for removal; other characters are only
		// deactivated.
		if(null != dieState)
		{
			dieState.enabled = false;
		}
		
		if(IsMob() || IsBox())
		{
			LevelRoundData.instance.DestroyMob(this);
		} else
		{
			GetRootGameObject().SetActive(false);
		}
	}
	
	public void AddScore()
	{
		// Coins are granted in every mode; Hell mode and event stages stop there, Normal mode
		// gives experience, and other modes give score, doubled by my player's DoubleScore buff.
		if(_isNoReward) return;
		AddCoin(GetCoin());
		
		if (SharedData.GetGameMode () == GameMode.Hell) return;
		
		if (SharedData.IsEventStage ()) return;

		if(SharedData.GetGameMode() == GameMode.Normal)
		{
			SharedData.AddExp(GetExp());
			return;
		}
		
		int score = GetScore();
		if(LevelManager.instance.GetMyPlayerAI()._buffManager.IsExist(BuffType.DoubleScore)) score *= 2;
		if(_scoreText != null) _scoreText.hudText.Add(score, Color.white, 0.4f);
		LevelScoreData.instance.AddBaseScore(score);
	}

	public void AddCoin(int addCoin)
	{
		if(_coinText != null) _coinText.hudText.Add("G+" + addCoin.ToString(), Color.white, 0.4f);
		LevelScoreData.instance.AddCoin(addCoin);
	}
	
	private int GetScore ()
	{ 
		int characterScore = A.CharacterTable.GetScore(characterId);
		int round = LevelRoundData.instance.GetCurrentRound ();
		// Integer math: round 3 gives 9 × 5 / 2 = 22, then the table score and the rounded bonus
		// are added.
		return round * round * 5/2 + characterScore + Convert.ToInt32(bonusScore);
	}
	
	private int GetCoin ()
	{ 
		int coin = 0;
		// 생존 모드가 아닐 때 코인 획득
		if(SharedData.GetGameMode() != GameMode.Survivor)
		{
			// Outside Survivor: 1 + boss offset (10, 50 or 70 for types 1–3) + roundCoinOffset ×
			// mapOffset × 0.1 / 35, the map taken from stageIndex / 10000; e.g. stage 20005 with a
			// round offset of 70 gives 1 + 0 + 8 = 9.
			int coinFactor = 1;						// 공통:		1
			float targetPercent = 35.0f;			// 몬스터 비율:	35%	(평균)
			float perCoin = 0.1f;
			
			int roundOffset = 0;
			switch(data.bossType)
			{
			case 1:	roundOffset = 10;	break;
			case 2:	roundOffset = 50;	break;
			case 3:	roundOffset = 70;	break;
			}
			
			int mapOffset = 0;						
			if(SharedData.stageIndex / 10000 == 1)	mapOffset = 35;
			else if(SharedData.stageIndex / 10000 == 2)	mapOffset = 40;
			else if(SharedData.stageIndex / 10000 == 3)	mapOffset = 43;
			else if(SharedData.stageIndex / 10000 == 4)	mapOffset = 44;
			else if(SharedData.stageIndex / 10000 == 5)	mapOffset = 45;
			else if(SharedData.GetGameMode() == GameMode.Hell || SharedData.stageIndex / 10000 == 6)	mapOffset = 45;
			else if (SharedData.IsEventStage())
				mapOffset = 30;
			
			int roundCoinOffset = CommonUtil.GetRoundOffset();
			
			coin = Mathf.RoundToInt(coinFactor + roundOffset +
			                        ((roundCoinOffset * mapOffset * perCoin) / targetPercent));
		}
		else
		{
			// Survivor: round 20 gives 400 × 0.1 / 20 = 2, plus a table coin of 3, for 5.
			int characterCoin = A.CharacterTable.GetCoin(characterId);
			float targetPercent = 20.0f;
			float perCoin = 0.1f;
			
			int	round = LevelRoundData.instance.GetCurrentRound();
			coin = Mathf.RoundToInt (round * round * perCoin / targetPercent + characterCoin);
		}
		
		// Integer event bonus: 9 coins at 50% give 9 + 4 = 13.
		return coin + coin * SharedData.event_coin / 100;
	}
	
	private int GetExp() 
	{
		// Living characters give none; base 100 boosted gives 130, and a type 2 boss doubles that
		// to 260.
		if(!IsDead()) return 0;
		
		float exp = A.CharacterTable.GetExp(data.level);
		if(SharedData.exp_boosted)
		{
			exp *= 1.3f;
		}

		if(IsBoss())
		{
			int type = GetBossType();
			if(type == 1) exp *= 1.5f;
			else if(type == 2) exp *= 2.0f;
			else if(type == 3) exp *= 3.0f;
		}

		return Mathf.RoundToInt(exp);
	}
	
	public void GotoDie (bool bNoReward = false)
	{
		// Sets HP directly, so the bar and HUD are not refreshed here.
		status.hp = 0;
		_isNoReward = bNoReward;
		SetState(dieState);
	}
	
	/// <summary>
	/// Builds a zero-multiplier knockback hit with a 2-second stun and feeds it to GotoHitState
	/// with the waterspout as hitter; the zero multiplier means it never triggers the
	/// counter-retarget.
	/// </summary>
	public void HitWaterSpout(Waterspout _waterspout)
	{
		float KNOCKBACK_RANGE = 3.0f;
	
		float KNOCKBACK_FORCE = 100.0f;
		HitData _hitData = new HitData();
		_hitData.buffData = new BuffData();
		_hitData.buffData2 = new BuffData();
		_hitData.buffData.type						= BuffType.Stun;
		_hitData.buffData.time						= 2.0f;
		_hitData.damageMul 							= 0;
		_hitData.hitType 							= HitType.KnockBack;
		_hitData.hitSound							= AssetBundleLoader.Load("sound/collapse.ogg", typeof(AudioClip)) as AudioClip;
		_hitData.isCritical 						= false;
		_hitData.projectile 						= false;
		_hitData.skillIndex							= 0;
		
		_hitData.force								= KNOCKBACK_FORCE;
		_hitData.multiTargetType						= MultiTargetType.Player;
		_hitData.multiTargetRange					= KNOCKBACK_RANGE;

		GotoHitState(_waterspout.gameObject, _hitData);
	}

	public void HitMeteor()
	{
		// Damage is MeteorDamage × rate / 100, e.g. 200 × 50 / 100 = 100, applied through
		// AddAbsoluteHp, which also adds it to the level score.
		AddAbsoluteHp(Convert.ToInt32(-1 * LevelBase.instance.MeteorDamage 
			* LevelRoundData.instance.GetMeteorDamageRate() / 100.0), true);
		if(status.hp <= 0) {
			SetState(dieState);
		} 
		else 
		{
			_aniCtrl.SendEffectSignal("hit");
			
			if(null == hitState) 
			{
				_aniCtrl.Stop();
				_aniCtrl.Play("hit01", false);
			} else 
			{
				// Unlike GotoHitState there is no skill-index check: with hits ignored, players
				// stay uninterrupted while others still react.
				if(_skillManager.IsHitIgnore())
				{
					if(this.IsPlayer()) return;
				}
				
				if(_buffManager.IsExist(BuffType.SuperArmor)) return;
				hitState.enabled = false;
				SetState(hitState);
			}
		}
	}

	public void ExplodeHumanBomb()
	{
		// Hits every living monster within 2.5 units (squared 6.25) of this character, without the
		// agent-radius widening HitRoutine uses.
		float range = 2.5f;

		HitData _hitData = new HitData();
		_hitData.buffData = new BuffData();
		_hitData.buffData2 = new BuffData();
		_hitData.damageMul 							= -1000.0f;
		_hitData.hitType 							= HitType.Weak;
		_hitData.hitSound							= AssetBundleLoader.Load("sound/collapse.ogg", typeof(AudioClip)) as AudioClip;
		_hitData.isCritical 						= false;
		_hitData.projectile 						= false;
		_hitData.skillIndex							= 0;
		_hitData.force								= 0.0f;
		_hitData.multiTargetType					= MultiTargetType.Player;
		_hitData.multiTargetRange					= range;
		
		AI[] monsterAIList = LevelManager.instance.GetMonsterAIList();
		Vector3 pos = GetPosition();

		_aniCtrl.SendEffectSignal("humanBomb");
		foreach(AI ai in monsterAIList)
		{
			if(ai.IsDead()) continue;
			Vector3 distance = (pos - ai.GetPosition());
			if(distance.sqrMagnitude <= range * range)
			{
				ai.GotoHitState(GetRootGameObject(), _hitData);
			}
		}
	}
	
	public void OnBattle()
	{
		// When the power-up rate is not positive the added speed resets, and in Survivor the ramp
		// restarts; stopping by name affects only the routine started by name.
		if(LevelManager.instance.GetPowerUpRate() <= 0)
		{
			data.addSpeed = 0;
			if(SharedData.GetGameMode() == GameMode.Survivor)
			{
				StopCoroutine("LastBattleTimerRoutine");
				StartCoroutine("LastBattleTimerRoutine");
			}
		}
	}
	
	IEnumerator LastBattleTimerRoutine()
	{
		// Raises addSpeed each interval until dash plus added speed reaches the cap: with cap 10,
		// dash 6 and a step of 1.5 the values are 1.5, 3, then 4.
		while(data.addSpeed + data.dashSpeed < LevelBase.instance.MaxSpeed)
		{
			yield return new WaitForSeconds(LevelBase.instance.AddSpeedInterval);
			data.addSpeed += LevelBase.instance.AddSpeed;
			if(data.addSpeed + data.dashSpeed > LevelBase.instance.MaxSpeed)
			{
				data.addSpeed = LevelBase.instance.MaxSpeed - data.dashSpeed;
			}
		}
		
		yield break;
	}
	
	public bool isGotoNextAutoPoint()
	{
		// In Normal or Hell autoplay, a player without a target should move on to the next auto
		// point.
		if(SharedData.GetGameMode() == GameMode.Normal ||
		   SharedData.GetGameMode() == GameMode.Hell)
		{
			if(IsPlayer() && SharedData.autoPlay)
			{
				return _targetObject == null;
			}
		}
		
		return false;
	}

	public void StopNavMeshAgent()
	{
		if(_navAgent != null)
		{
			if(_navAgent.enabled)
			{
				// After stopping and clearing the path, the agent is moved by the gap between the
				// transform and its simulated position so the two line up again.
				_navAgent.Stop();
				_navAgent.ResetPath();
				Vector3 diff = GetPosition() - _navAgent.nextPosition;
				if(!diff.Equals(Vector3.zero))
					_navAgent.Move(diff);
			}
		}
	}
	
	public void GotoFright()
	{
		if(IsDead()) return;
		if(!_aniCtrl.IsPlaying("walk"))
			_aniCtrl.Play("walk");
		// Walks in a random horizontal direction, walkSpeed units from the current position.
		_navAgent.SetDestination(GetRootGameObject().transform.position + Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0) * Vector3.right * data.walkSpeed);
		_navAgent.speed = data.walkSpeed * status.move_speed;
	}
	
	public void ResetSpeed()
	{
		// Restores the speed for whichever of dash or walk is playing; other animations leave it
		// unchanged.
		if(_aniCtrl.IsPlaying("dash"))
		{
			_navAgent.speed = data.dashSpeed * status.move_speed;
		} else if(_aniCtrl.IsPlaying("walk"))
		{
			_navAgent.speed =data.walkSpeed * status.move_speed;
		}
	}
	
	public AI[] GetPvPTeamAIList()
	{
		// Null outside PvP; otherwise the list for this character's own side.
		if(SharedData.GetGameMode() != GameMode.PvP) return null;
		
		if(IsEnemy())
		{
			return LevelManager.instance.GetEnemyAIList();
		}
		return LevelManager.instance.GetPvPAIList();
	}
	
	public bool isImmune(BuffType buffType)
	{
		foreach(BuffType _type in _immuneList)
			if(_type == buffType) return true;
		return false;
	}
}
