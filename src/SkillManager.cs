/*
 * Runs one character's active and passive skills: UseSkill plays a skill's animation and starts
 * coroutines that time its movement, its forced end and its after-delay, and CancelSkill either
 * waits out that delay, chains into the next animation's skill or resets. Animation signals arrive
 * at OnSignal, which turns them into hits, projectiles and buffs through SkillProcess, once or
 * repeated by UpdateSkillProcess. Each frame, Update ticks cooldowns, fires passives whose
 * conditions hold, drops old hit effects and ends a skill whose animation has stopped.
 * _skillIndex, -1 when idle, is the state all of these read. Cooldown lists live here, in
 * CooltimeManager for players outside PvP, and in SharedData across the local player's lifetime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillManager : MonoBehaviour
{
	/// <summary>
	/// Sorted in Start by skillIndex, so a skill's position here, not its skillIndex field, is the
	/// index every other method uses.
	/// </summary>
	public SkillData[] skillList;
	public PassiveSkillData[] passiveSkillList;
	/// <summary>
	/// Static, so it is loaded from Resources once and then shared by every SkillManager instance.
	/// </summary>
	public static CommonPassive commonPassive_;

	AI _ai;
	/// <summary>
	/// One entry per active skill still cooling down; IsUseable treats any entry with a matching
	/// index as blocking.
	/// </summary>
	List<SkillTimeData> _timeTable = new List<SkillTimeData>();
	List<SkillTimeData> _passiveTimeTable = new List<SkillTimeData>();
	Animation _animation;
	/// <summary>
	/// State of the current skill's animation; null whenever no skill is in progress, which makes
	/// Update skip the end-of-animation check.
	/// </summary>
	AnimationState _aniState;
	AnimationController _aniCtrl;
	NavMeshAgent _navAgent;
	ProjectileManager _projMgr;
	
	/// <summary>
	/// Position in skillList of the skill in progress, or -1 when idle; IsUsingSkill and the
	/// coroutines all key off this value.
	/// </summary>
	int _skillIndex;
	/// <summary>
	/// Unit direction used by UpdateAttackMoving while _isMoving is set; fixed once when movement
	/// starts.
	/// </summary>
	Vector3 _movingAngle;
	bool _isMoving;
	bool _isAfterDelay;
	/// <summary>
	/// True while UpdateSkillProcess is looping, so OnSignal doesn't start a second copy for a
	/// multi-hit skill.
	/// </summary>
	bool _isSkillProcessing;
	bool _isNormalSkill;

	/// <summary>
	/// Counts hits dealt by the current multi-hit skill; SkillProcess only spawns a projectile
	/// while it is zero.
	/// </summary>
	int _hitCount;
	/// <summary>
	/// Keyed by Time.time at spawn; UpdateCleanHitEffect destroys entries once they are more than
	/// 10 seconds old.
	/// </summary>
	public Dictionary<float, GameObject> hitEffList = new Dictionary<float, GameObject>();

	void Awake()
	{
		// Loads the prefab for the first instance only; later instances find the static already
		// set.
		if( null == commonPassive_ )
		{
			GameObject go = Resources.Load( "etc/common_passive", typeof(GameObject) ) as GameObject;
			commonPassive_ = go.GetComponent<CommonPassive>();
		}
	}

	// Use this for initialization
	void Start() {
		// -1 marks the manager as idle before any skill is used.
		_skillIndex = -1;
		_ai = transform.parent.gameObject.GetComponentInChildren<AI>();
		_animation = transform.parent.gameObject.GetComponentInChildren<Animation>();
		_aniCtrl = transform.parent.gameObject.GetComponentInChildren<AnimationController>();
		_navAgent = transform.parent.gameObject.GetComponent<NavMeshAgent>();

		_projMgr = gameObject.GetComponent<ProjectileManager>();
		_movingAngle = Vector3.zero;
		_isMoving = false;
		_isAfterDelay = false;
		_isSkillProcessing = false;
		_isNormalSkill = false;
		_hitCount = 0;

		// Sorting happens only when at least one skill has a skillIndex other than -1; the
		// first-hit frame is cached for every entry either way.
		bool soted = false;
		for (int i=0; i<skillList.Length; ++i)
		{
			if (!soted && skillList[i].skillIndex != -1)
			{
				soted = true;
			}
			// Cached so IsMovable can compare it with the running animation's time without asking
			// the animation controller each frame.
			skillList [i].firstHitFrame = _aniCtrl.GetFirstSignalFrame( skillList[i].aniName, SignalType.Skill);
		}
		if (soted)
		{
			// With CompareSkillIndex, skills with skillIndex -1 go to the end and the rest sort in
			// ascending order, e.g. 2, -1, 0 becomes 0, 2, -1.
			System.Array.Sort(skillList, CompareSkillIndex);
		}

		if( null != _ai )
		{
			if (_ai.IsMyPlayer())
			{
				// The local player picks up cooldowns saved by a previous instance in OnDestroy,
				// so a respawned or reloaded player keeps them.
				_timeTable.AddRange( SharedData.playerSkillTimeTable );
				_passiveTimeTable.AddRange( SharedData.playerPassiveSkillTimeTable );
			}
		}
	}

	/// <summary>
	/// Orders -1 after every other value and sorts the rest by subtraction; equal values compare as
	/// 0.
	/// </summary>
	static int CompareSkillIndex( SkillData x, SkillData y)
	{
		if( x.skillIndex == y.skillIndex )
			return 0;
		
		if (y.skillIndex == -1)
			return -1;
		if (x.skillIndex == -1)
			return 1;
		
		return x.skillIndex - y.skillIndex;
	}

	void OnDestroy()
	{
		if( null != _ai )
		{
			if (_ai.IsMyPlayer())
			{
				// Saves cooldowns only if the root object is still active, so a destroyed inactive
				// player carries nothing over.
				if (_ai.GetRootGameObject().activeSelf)
				{
					SharedData.playerSkillTimeTable.AddRange( _timeTable );
					SharedData.playerPassiveSkillTimeTable.AddRange( _passiveTimeTable );
				}
			}
		}
	}

	/// <summary>
	/// Starts a passive's cooldown if it has one, plays its effect and applies it at once; it
	/// always returns true and does not check availability, so callers check IsPassiveUseable
	/// first.
	/// </summary>
	public bool UsePassiveSkill(int skillIndex, AI targetAI = null)
	{
		_hitCount = 0;
		
		if (passiveSkillList[skillIndex].coolTime > 0)
		{
			SkillTimeData skillTimeData = new SkillTimeData();
			skillTimeData.skillIndex = skillIndex;
			skillTimeData.remainTime = passiveSkillList[skillIndex].coolTime;
			
			_passiveTimeTable.Add( skillTimeData );
			
			if( GameMode.PvP != SharedData.GetGameMode() )
			{
				if (_ai.IsPlayer ())
				{
					// Outside PvP, player cooldowns are kept in CooltimeManager under the
					// character's csn, so the list is pushed there right away.
					CooltimeManager.instance.SetMyPassiveSkillCooltime(_ai.csn, _passiveTimeTable);
				}
			}
		}

		if (!string.IsNullOrEmpty (passiveSkillList [skillIndex].effectName)) {
			_ai._aniCtrl.SendEffectSignal (passiveSkillList [skillIndex].effectName);
		}

		PassiveSkillProcess (skillIndex,targetAI);
		
		return true;
	}

	/// <summary>
	/// Starts a skill at once, replacing any skill in progress; it always returns true and does not
	/// check cooldown or range.
	/// </summary>
	public bool UseSkill(int skillIndex, bool normal = false)
	{
		// Stops the skill coroutines on this component, UpdateSkillProcess, AfterDelayRoutine,
		// SkillMoveRoutine and SkillEndRoutine, so none of them acts on the new skill.
		StopCoroutine("UpdateSkillProcess");
		StopCoroutine("AfterDelayRoutine");
		StopCoroutine("SkillMoveRoutine");
		StopCoroutine("SkillEndRoutine");

		// _skillIndex is -1 while the animation switches, so IsUsingSkill reports idle until the
		// new index is set a few lines later.
		_aniState = null;
		_skillIndex = -1;
		_aniCtrl.Stop();
		_aniCtrl.Play(skillList[skillIndex].aniName, true);
		_aniState = _animation[skillList[skillIndex].aniName];
		_skillIndex = skillIndex;

		_movingAngle = Vector3.zero;
		_isMoving = false;
		_isAfterDelay = false;
		_isSkillProcessing = false;
		// Index 0 always counts as a normal attack; other indexes count as normal only when the
		// caller passes normal.
		_isNormalSkill = (0 == skillIndex) ? true : normal;
		_hitCount = 0;

		// Faces the target in every mode except for a boss in Boss mode whose boss type is
		// nonzero.
		if( GameMode.Boss != SharedData.GetGameMode() ||
		   0 == _ai.GetBossType() )
		{
			LookTarget();
		}

		if (skillList[skillIndex].coolTime > 0)
		{
			SkillTimeData skillTimeData = new SkillTimeData();
			// The cooldown is recorded when the skill starts, not when it ends, so IsUseable
			// blocks it right away.
			skillTimeData.skillIndex = _skillIndex;
			skillTimeData.remainTime = skillList[skillIndex].coolTime;

			_timeTable.Add( skillTimeData );

			if( GameMode.PvP != SharedData.GetGameMode() )
			{
				if (_ai.IsPlayer ())
				{
					CooltimeManager.instance.SetMySkillCooltime(_ai.csn, _timeTable);
				}
			}
		}

		if (skillList[skillIndex].moveSpeed != 0f)
		{
			// Started by string name so that UseSkill and the other skill methods can stop it
			// again with StopCoroutine by name.
			StartCoroutine("SkillMoveRoutine");
		}

		if (skillList[skillIndex].endFrame > 0 )
		{
			StartCoroutine("SkillEndRoutine");
		}

		// If a dash was playing when the skill started, a separate dash-attack effect is fired.
		if (_aniCtrl.IsPlaying ("dash")) 
		{
			_aniCtrl.SendEffectSignal ("dash_atk");
		}

		if (_ai.passiveTable.ContainsKey( PassiveCondition.UseSkill ) )
		{
			foreach( int index in _ai.passiveTable[PassiveCondition.UseSkill] )
			{
				// condParam is read as a skill index or one of the codes noted below; an index in
				// the passive table outside passiveSkillList fails IsPassiveUseable.
				int useSkillIndex = System.Convert.ToInt32( passiveSkillList[index].condParam );

				if (IsPassiveUseable (index)) {
					if (useSkillIndex == -1 || useSkillIndex == skillIndex) {  // -1 : 모든스킬, -2 : 일반공격제외 모든스킬, 0~N : 스킬인덱스
						bool _bcheck_result = UsePassiveSkill (index);
					} else if (useSkillIndex == -2 && skillIndex != 0) {
						bool _bcheck_result = UsePassiveSkill (index);
					}
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Frames are converted to seconds at 30 per second, scaled by attack speed: endFrame 45 with
	/// atk_speed 1.5 waits 45 / 45 = 1 second before CancelSkill.
	/// </summary>
	IEnumerator SkillEndRoutine()
	{
		if (IsUsingSkill())
		{
			yield return new WaitForSeconds(skillList[_skillIndex].endFrame / (30f * _ai.status.atk_speed) );
			CancelSkill();
		}
	}

	/// <summary>
	/// Movement runs from moveStartFrame to moveEndFrame, both converted at 30 frames per second
	/// over atk_speed; e.g. frames 6 to 18 at atk_speed 1 start after 0.2 s and stop 0.4 s later.
	/// </summary>
	IEnumerator SkillMoveRoutine()
	{
		if (IsUsingSkill())
		{
			if (skillList[_skillIndex].moveStartFrame > 0)
			{
				yield return new WaitForSeconds(skillList[_skillIndex].moveStartFrame / (30f * _ai.status.atk_speed));
			}
			// Enables movement even when moveStartFrame is 0, without waiting.
			SetMoveSkill(true);

			// Rechecked after the wait because the skill may have been cancelled meanwhile; with
			// moveEndFrame 0, movement continues until SetMoveSkill(false) is called elsewhere.
			if ( IsUsingSkill() 
			    && skillList[_skillIndex].moveEndFrame > 0 )
			{
				yield return new WaitForSeconds((skillList[_skillIndex].moveEndFrame -
				                                 skillList[_skillIndex].moveStartFrame) / (30f * _ai.status.atk_speed));
				SetMoveSkill(false);
			}
		}
	}

	public bool IsUsingSkill()
	{
		return (-1 == _skillIndex) ? false : true;
	}

	public bool IsUsingNormalSkill()
	{
		return IsUsingSkill()? _isNormalSkill : false;
	}

	public bool IsUsingActiveSkill()
	{
		return IsUsingSkill()? !_isNormalSkill : false;
	}

	public int GetUsingSkillIndex()
	{
		return _skillIndex;
	}

	/// <summary>
	/// Returns 0 when idle or when the skill has no range set; for an area skill the larger of the
	/// two ranges wins, e.g. range 3 and multiTargetRange 5 give 5.
	/// </summary>
	public float GetUsingSkillRange()
	{
		if (_skillIndex == -1)
			return 0f;

		float range = GetSkillRange(_skillIndex);
		if (range == Mathf.Infinity)
			return 0f;

		if (skillList[_skillIndex].multiTargetType == MultiTargetType.Target)
			return range;

		return Mathf.Max(range, skillList[_skillIndex].multiTargetRange);
	}

	public SkillData GetUsingSkill()
	{
		if (_skillIndex == -1)
			return null;

		return skillList[_skillIndex];
	}
	
	/// <summary>
	/// A range of 0 or below means unlimited and comes back as Mathf.Infinity; SkillProcess then
	/// sends no melee hit message.
	/// </summary>
	public float GetSkillRange(int skillIndex)
	{
		float range = skillList[skillIndex].range;
		if (range > 0f)
			return range;
		
		return Mathf.Infinity;
	}

	public Texture GetSkillIcon(int skillIndex)
	{
		if (!IsSkillExist(skillIndex))
			return null;
		
		return skillList[skillIndex].skillIcon;
	}
	
	public bool IsSkillExist(int skillIndex)
	{
		if (skillIndex < 0)
			return false;
		
		if (skillList.Length <= skillIndex)
			return false;
		
		return true;
	}

	public bool IsPassiveSkillExist(int passiveSkillIndex)
	{
		if (passiveSkillIndex < 0)
			return false;
		
		if (passiveSkillList.Length <= passiveSkillIndex)
			return false;
		
		return true;
	}

	public bool IsAfterDelay()
	{
		return _isAfterDelay;
	}

	/// <summary>
	/// Called when the skill animation stops or SkillEndRoutine fires. Unless an after-delay is
	/// already running, it starts one, chains into the skill named by nextAni if the target is in
	/// that skill's range, or resets to idle. Does nothing while the character is dead.
	/// </summary>
	public void CancelSkill()
	{
		if (_ai.IsDead())
			return;

		if (!IsAfterDelay())
		{
			// Normal attacks use the character's atk_delay in preference to the skill's own
			// afterDelay.
			if (IsUsingNormalSkill() && _ai.status.atk_delay > 0f)
			{
				// Stops multi-hit processing so no hits land during the delay.
				StopCoroutine("UpdateSkillProcess");
				StartCoroutine("AfterDelayRoutine", _ai.status.atk_delay);
			}
			else
			if (IsUsingSkill() && skillList[_skillIndex].afterDelay > 0f)
			{
				StopCoroutine("UpdateSkillProcess");
				StartCoroutine("AfterDelayRoutine", skillList[_skillIndex].afterDelay);
			}
			else
			{
				int nextNormalSkillIndex = -1;
				if (IsUsingSkill() && skillList[_skillIndex].nextAni != null)
				{
					nextNormalSkillIndex = GetSkillIndexFromAniName(skillList[_skillIndex].nextAni);
				}

				if (nextNormalSkillIndex != -1)
				{
					if( _ai.CheckTargetDistance(GetSkillRange(nextNormalSkillIndex)) )
					{
						UseSkill(nextNormalSkillIndex, _isNormalSkill);
						return;
					}
				}

				ResetSkill();
			}
		}
	}

	/// <summary>
	/// Stops attack movement, halts the nav agent in place and plays wait, or idle when there is no
	/// wait animation, for afterDelay / atk_speed seconds, e.g. 1.2 / 1.5 = 0.8 s. Then it chains
	/// into the nextAni skill if one exists and the distance check passes, otherwise it resets.
	/// </summary>
	IEnumerator AfterDelayRoutine(float afterDelay)
	{
		_isAfterDelay = true;
		SetMoveSkill(false);

		//네비게이션타입 일반몬스터만 아래 로직을 처리해준다.
		if( null != _navAgent )
		{
			if( _navAgent.enabled )
			{
				_ai.StopNavMeshAgent();
				// Sets the destination to the current position so the agent does not resume moving
				// after the delay.
				_navAgent.SetDestination( transform.parent.position );
			}
		}

		if (_aniCtrl.IsExist("wait"))
		{
			_aniCtrl.PlayWithCheckLoop("wait", false);
		}
		else
		{
			_aniCtrl.PlayWithCheckLoop("idle", false);
		}

		// _isAfterDelay stays true across this wait, which keeps Update and CancelSkill from
		// ending the skill early.
		yield return new WaitForSeconds(afterDelay / _ai.status.atk_speed);

		if (IsUsingSkill() && skillList[_skillIndex].nextAni != null)
		{
			int nextNormalSkillIndex = GetSkillIndexFromAniName(skillList[_skillIndex].nextAni);
			
			if (nextNormalSkillIndex != -1
				&& _ai.CheckTargetDistance(GetSkillRange(_skillIndex)))
			{
				UseSkill(GetSkillIndexFromAniName(skillList[_skillIndex].nextAni), _isNormalSkill);
			}
			else
				ResetSkill();
		}
		else
			ResetSkill();
	}

	/// <summary>
	/// Returns to idle; it stops no coroutines, but the skill coroutines check IsUsingSkill and do
	/// nothing more once it is false.
	/// </summary>
	public void ResetSkill()
	{
		_skillIndex = -1;
		_aniState = null;
		_isAfterDelay = false;
		_isSkillProcessing = false;
		_hitCount = 0;
		SetMoveSkill(false);
		
		//네비게이션타입 일반몬스터만 아래 로직을 처리해준다.
		if( null != _navAgent )
		{
			if( _navAgent.enabled )
			{
				_ai.StopNavMeshAgent();
				// Restores the agent's own turning, which LookTarget turns off while a skill faces
				// its target.
				_navAgent.updateRotation = true;
			}
		}
	}

	/// <summary>
	/// Restarts the heal-over-time coroutine, so calling it again drops the ticks left from an
	/// earlier call. It returns false only when the character is dead.
	/// </summary>
	public bool UseHeal()
	{
		if (null == _ai)
		{
			_ai = transform.parent.gameObject.GetComponentInChildren<AI>();
		}
		 
		if(_ai.IsDead())
		{
			return false;
		}

		StopCoroutine("UpdateHeal");
		StartCoroutine("UpdateHeal");

		return true;
	}

	/// <summary>
	/// Three ticks of 10 HP, at 0, 1 and 2 seconds after the start.
	/// </summary>
	IEnumerator UpdateHeal()
	{
		_ai.AddHP(10f, true);
		yield return new WaitForSeconds(1f);
		_ai.AddHP(10f, true);
		yield return new WaitForSeconds(1f);
		_ai.AddHP(10f, true);
	}

	public bool IsHitIgnore()
	{
		if (_skillIndex == -1)
			return false;

		if (skillList.Length <= _skillIndex)
			return false;

		return skillList[_skillIndex].ignoreHit;
	}

	/// <summary>
	/// True when idle or when the index is out of range. A skill marked ignoreHit always pins the
	/// character; other skills free it once the animation time reaches the cached first-hit frame
	/// value.
	/// </summary>
	public bool IsMovable()
	{
		if (_skillIndex == -1)
			return true;
		
		if (skillList.Length <= _skillIndex)
			return true;

		if(!IsUsingSkill())
			return true;

		if (skillList[_skillIndex].ignoreHit)
			return false;

		float firstHitFrame = skillList[_skillIndex].firstHitFrame;

		if (_aniState.time >= firstHitFrame)
			return true;

		return false;
	}

	/// <summary>
	/// Turns the parent to face the target, including any height difference, and stops the agent's
	/// own turning so it does not undo the rotation.
	/// </summary>
	void LookTarget()
	{
		if (null == _ai) {
			_ai = transform.parent.gameObject.GetComponentInChildren<AI>();
		}

		if (null == _ai._targetObject)
			return;

		Vector3 angle = _ai._targetObject.transform.position - transform.parent.position;
		transform.parent.rotation = Quaternion.LookRotation(angle.normalized);

		//네비게이션타입 일반몬스터만 아래 로직을 처리해준다.
		if( null != _navAgent )
		{
			if( _navAgent.enabled )
			{
				_ai.StopNavMeshAgent();
				_navAgent.updateRotation = false;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// While in game and controls are disabled, cooldowns, passives and skill endings all
		// pause.
		if (CommonUtil.IsInGame())
		{
			if (!LevelManager.instance.isControlEnabled())
				return;
		}
		

		UpdateCooltime();
		UpdatePassiveSkill();
		UpdateCleanHitEffect();

		if (null == _aniState)
			return;
		
		// The animation finished or was replaced; CancelSkill decides between after-delay,
		// chaining and reset. It is skipped during the after-delay, whose wait animation is a
		// different clip.
		if (!_aniCtrl.IsPlaying(_aniState.name))
		{
			if (!IsAfterDelay())
			{
				CancelSkill();
				return;
			}
		}

		UpdateAttackMoving();
	}

	/// <summary>
	/// Advances both cooldown lists by one frame and reports each active skill's remaining fraction
	/// to the HUD. For players outside PvP, the lists are taken from CooltimeManager and only read
	/// here, not decreased; entries are removed once their stored time is zero or less, and the
	/// lists are written back at the end.
	/// </summary>
	void UpdateCooltime()
	{
		if (null == _ai) {
			_ai = transform.parent.gameObject.GetComponentInChildren<AI>();
		}

		if (null == _ai)
			return;

		if( !transform.parent.gameObject.activeSelf )
			return;

		if( GameMode.PvP != SharedData.GetGameMode() )
		{
			if (_ai.IsPlayer())
			{
				_timeTable = CooltimeManager.instance.GetMySkillCooltime(_ai.csn);
				_passiveTimeTable = CooltimeManager.instance.GetMyPassiveSkillCooltime(_ai.csn);
			}
		}

		bool isMyPlayer = _ai.IsMyPlayer();

		// Removing at i and then decrementing i makes the loop visit the entry that moved into
		// slot i.
		for (int i = 0; i < _timeTable.Count; ++i)
		{
			float remainTime = _timeTable[i].remainTime - Time.deltaTime;

			if (GameMode.PvP != SharedData.GetGameMode())
			{
				if (_ai.IsPlayer())
				{
					// The stored value is used unchanged, so for these players an entry expires
					// only when the value in CooltimeManager reaches zero.
					remainTime = _timeTable[i].remainTime;
				}
			}

			if (0f >= remainTime)
			{
				if (GameMode.PvP == SharedData.GetGameMode())
				{
					if( _ai.IsEnemy() )
					{
						HUDManager.instance.UpdateEnemyCooltime(_ai.partyIndex, _timeTable[i].skillIndex, 0f);
					}
					else
					{
						HUDManager.instance.UpdatePvPCooltime(_ai.partyIndex, _timeTable[i].skillIndex, 0f);
					}
				}
				else if (isMyPlayer)
				{
					LevelUIManager.instance.UpdateSkillCooltime(_timeTable[i].skillIndex, 0f);
				}
				_timeTable.RemoveAt(i);
				--i;
			}
			else
			{
				SkillTimeData skillTimeData = _timeTable[i];
				skillTimeData.remainTime = remainTime;
				// The changed copy is stored back into the list, which keeps the new time whether
				// the element type is a struct or a class.
				_timeTable[i] = skillTimeData;
				
				// Fraction of the cooldown left, e.g. 2.5 s left of a 5 s cooldown gives 0.5.
				float coolRate = remainTime / skillList[_timeTable[i].skillIndex].coolTime;

				if (GameMode.PvP == SharedData.GetGameMode())
				{
					if( _ai.IsEnemy() )
					{
						HUDManager.instance.UpdateEnemyCooltime(_ai.partyIndex, _timeTable[i].skillIndex, coolRate);
					}
					else
					{
						HUDManager.instance.UpdatePvPCooltime(_ai.partyIndex, _timeTable[i].skillIndex, coolRate);
					}
				}
				else if (isMyPlayer)
				{
					LevelUIManager.instance.UpdateSkillCooltime(_timeTable[i].skillIndex, coolRate);
				}
			}
		}

		for (int i = 0; i < _passiveTimeTable.Count; ++i)
		{
			float remainTime = _passiveTimeTable[i].remainTime - Time.deltaTime;

			if (GameMode.PvP != SharedData.GetGameMode())
			{
				if (_ai.IsPlayer())
				{
					remainTime = _passiveTimeTable[i].remainTime;
				}
			}

			if (0f >= remainTime)
			{
				_passiveTimeTable.RemoveAt(i);
				--i;
			}
			else
			{
				SkillTimeData skillTimeData = _passiveTimeTable[i];
				skillTimeData.remainTime = remainTime;
				_passiveTimeTable[i] = skillTimeData;
			}
		}
		

		if( GameMode.PvP != SharedData.GetGameMode() )
		{
			if (_ai.IsPlayer())
			{
				CooltimeManager.instance.SetMySkillCooltime(_ai.csn, _timeTable);
				CooltimeManager.instance.SetMyPassiveSkillCooltime(_ai.csn, _passiveTimeTable);
			}
		}
	}



	/// <summary>
	/// Called every frame; it fires each passive whose condition holds and which IsPassiveUseable
	/// allows, so a passive with no cooldown can fire again on later frames. HP conditions compare
	/// hp / maxhp with condParam, e.g. 30 of 100 HP is 0.3 and meets an HpDown passive with
	/// condParam 0.3.
	/// </summary>
	void UpdatePassiveSkill()
	{
		if (null == _ai) 
		{
			_ai = transform.parent.gameObject.GetComponentInChildren<AI>();
		}
	
		if (null == _ai)
			return;

		if( !transform.parent.gameObject.activeSelf )
			return;

		if (_ai.passiveTable.ContainsKey (PassiveCondition.None)) 
		{
			foreach (int index in _ai.passiveTable[PassiveCondition.None]) 
			{
				if (IsPassiveUseable (index)) 
				{
					bool _bcheck_result = UsePassiveSkill (index);
				}
			}
		}
		
		if (_ai.passiveTable.ContainsKey (PassiveCondition.HpDown) )
		{
			foreach (int index in _ai.passiveTable[PassiveCondition.HpDown]) 
			{
				if (IsPassiveUseable (index) ) 
				{	
					if ((float)_ai.status.hp / (float)_ai.status.maxhp <= passiveSkillList [index].condParam) 
					{
						bool _bcheck_result = UsePassiveSkill (index);
					}
				}
			}
		}

		if (_ai.passiveTable.ContainsKey (PassiveCondition.HpUp) )
		{
			foreach (int index in _ai.passiveTable[PassiveCondition.HpUp]) 
			{
				if (IsPassiveUseable (index)) 
				{
					if ((float)_ai.status.hp / (float)_ai.status.maxhp >= passiveSkillList [index].condParam) 
					{
						bool _bcheck_result = UsePassiveSkill (index);
					}
				}
			}
		}

		if( _ai.passiveTable.ContainsKey( PassiveCondition.HasDebuff) )
		{
			// The debuff check is made once for the whole group, before the per-passive
			// availability and chance checks.
			if ( _ai._buffManager.HasDebuff() ) 
			{
				foreach (int index in _ai.passiveTable[PassiveCondition.HasDebuff]) 
				{
					if (IsPassiveUseable (index))
					{
						bool _bcheck_result = UsePassiveSkill (index);
					}
				}
			}
		}

		if( _ai.passiveTable.ContainsKey( PassiveCondition.HasBuff) )
		{
			if ( _ai._buffManager.HasBuff() ) 
			{
				foreach (int index in _ai.passiveTable[PassiveCondition.HasBuff]) 
				{
					if (IsPassiveUseable (index))
					{
						bool _bcheck_result = UsePassiveSkill (index);
					}
				}
			}
		}
	}


	/// <summary>
	/// Moves the character along _movingAngle at moveSpeed times attack speed per second, through
	/// the nav agent so movement stays on the nav mesh.
	/// </summary>
	void UpdateAttackMoving()
	{
		if(!_isMoving)
			return;

		if(_skillIndex == -1)
			return;

		float moveSpeed = skillList[_skillIndex].moveSpeed * _ai.status.atk_speed;

		if (null == _navAgent) {
			_navAgent = transform.parent.gameObject.GetComponent<NavMeshAgent> ();
		}

		if (_navAgent.enabled) {
			_ai.StopNavMeshAgent ();

			_navAgent.updatePosition = true;

			NavMeshHit navHit;
			// Within 0.01 of a nav mesh edge and heading against that edge's normal, movement
			// stops for this frame instead of pushing into the edge.
			if (_navAgent.FindClosestEdge (out navHit)) {
				if (navHit.distance < 0.01f) {
					if (Vector3.Dot (navHit.normal, _movingAngle) < 0) {
						return;
					}
				}
			}
			
			_navAgent.Move (_movingAngle * moveSpeed * Time.deltaTime);
			transform.parent.rotation = Quaternion.LookRotation (_movingAngle);
		}
	}

	/// <summary>
	/// Keys are gathered first and removed afterwards, since a Dictionary cannot be changed while
	/// it is being enumerated.
	/// </summary>
	void UpdateCleanHitEffect()
	{
		List<float> removeTimes = new List<float>();
		foreach (KeyValuePair<float, GameObject> pair in hitEffList)
		{	
			// An entry goes after 10 seconds, or sooner if its object was destroyed or
			// deactivated.
			if (Time.time > pair.Key + 10f || 
			    pair.Value == null ||
			    !pair.Value.activeSelf)
			{
				removeTimes.Add(pair.Key);
			}
		}

		foreach (float removeTime in removeTimes)
		{
			Destroy(hitEffList[removeTime]);
			hitEffList.Remove(removeTime);
		}
	}

	/// <summary>
	/// False for an index outside skillList or for any skill still in the cooldown list.
	/// </summary>
	public bool IsUseable(int skillIndex)
	{
		if (!IsSkillExist(skillIndex))
			return false;
		
		for (int i=0; i<_timeTable.Count; ++i)
		{
			if (_timeTable[i].skillIndex == skillIndex)
				return false;
		}

		return true;
	}

	/// <summary>
	/// After the existence and cooldown checks, a useRate of 1 or more always passes; below that, a
	/// roll of 1 to 100 must be at most the rounded useRate times 100, e.g. 0.25 passes on 25 of
	/// the 100 rolls.
	/// </summary>
	public bool IsPassiveUseable(int skillIndex)
	{
		if (!IsPassiveSkillExist(skillIndex))
			return false;
		
		for (int i=0; i<_passiveTimeTable.Count; ++i)
		{
			if (_passiveTimeTable[i].skillIndex == skillIndex)
				return false;
		}

		if( 1 <= passiveSkillList[skillIndex].useRate )
			return true;

		return UnityEngine.Random.Range(1, 101) <= System.Convert.ToInt32( passiveSkillList[skillIndex].useRate * 100 );
	}

	/// <summary>
	/// A skill counts as active, rather than a normal attack, only when it has an icon.
	/// </summary>
	public bool IsActiveSkill(int skillIndex)
	{
		return skillList [skillIndex].skillIcon == null ? false : true;
	}

	/// <summary>
	/// 공격 타이밍에 호출 됨
	/// </summary>
	/// <param name="isLastHit">연타 스킬일 경우 마지막 타인 경우에 true</param>
	public void OnSignal(string signalParam, bool isLastHit)
	{
		// In Boss mode, signals from the boss itself are ignored here, so its hits are not
		// produced by this component.
		if (SharedData.GetGameMode() == GameMode.Boss)
		{
			if (_ai.IsBoss())
				return;
		}

		if (IsUsingSkill())
		{
			SkillData skillData = skillList[_skillIndex];
			// A single-hit skill resolves now with the signal's last-hit flag; other counts go
			// through UpdateSkillProcess.
			if (skillData.maxHitCount == 1)
			{
				SkillProcess(isLastHit);
			}
			else
			{
				if (!_isSkillProcessing)
				{
					StartCoroutine("UpdateSkillProcess");
				}
			}
		}
	}

	/// <summary>
	/// Repeats SkillProcess while the skill lasts. With hitInterval above 0 it waits between hits
	/// and ends only when the skill ends or the coroutine is stopped; with no interval all hits
	/// land in one frame, e.g. maxHitCount 3 gives hits 0, 1 and 2 with the last flagged. A
	/// maxHitCount of 0 or less gives one hit that is not the last hit.
	/// </summary>
	IEnumerator UpdateSkillProcess()
	{
		if (IsUsingSkill())
		{
			SkillData skillData = skillList[_skillIndex];

			_isSkillProcessing = true;
			while (IsUsingSkill())
			{
				SkillProcess(_hitCount == skillData.maxHitCount - 1);
				if (skillData.maxHitCount > 0)
					_hitCount++;
				
				if (skillData.hitInterval > 0)
				{
					yield return new WaitForSeconds(skillData.hitInterval / (30f * _ai.status.atk_speed));
				}
				else
				{
					if (skillData.maxHitCount <= 0 || _hitCount >= skillData.maxHitCount)
						break;
				}
			}
			// Cleared when the loop ends so a later signal can start processing again.
			_isSkillProcessing = false;
		}
	}

	/// <summary>
	/// Builds the hit for the current skill and applies it: the critical roll happens only on the
	/// last hit, melee hits need the target in range outside PvP, and projectiles are spawned only
	/// on the first hit. Self-targeted buffs are applied afterwards unless the melee range check
	/// returned early.
	/// </summary>
	public void SkillProcess( bool isLastHit )
	{
		HitData hitData;
		bool isCritical = false;

		if( isLastHit )
		{
			int criticalPercent = 0;
			if (_ai._buffManager.IsExist(BuffType.Buff_Critical))
			{
				BuffData bufData = _ai._buffManager.GetBuffData(BuffType.Buff_Critical);
				// A critical buff's param1 is a fraction turned into percent points, e.g. 0.1 adds
				// 10.
				criticalPercent = System.Convert.ToInt32( bufData.param1 * 100 );
			}

			if (IsUsingNormalSkill() && _ai.status.critical > 0f)
			{
				// Random.Range with ints excludes its upper bound, so the roll is 1 to 100;
				// critical 20 plus a 10-point buff crits on rolls up to 30, a 30% chance.
				isCritical = UnityEngine.Random.Range(1, 101) <= _ai.status.critical + criticalPercent;
			}
			else
			{
				isCritical = UnityEngine.Random.Range(1, 101) <= skillList[_skillIndex].criticalRate + criticalPercent;
			}
		}

		if (isCritical)
		{
			hitData = skillList[_skillIndex].criticalHit;
		}
		else
		{
			hitData = skillList[_skillIndex].normalHit;
		}
		hitData.isCritical = isCritical;
		hitData.damageMul = skillList[_skillIndex].damageMul;
		hitData.multiTargetType = skillList[_skillIndex].multiTargetType;
		hitData.skillIndex = _skillIndex;
		hitData.multiTargetRange = skillList[_skillIndex].multiTargetRange;
		hitData.projectile = skillList[_skillIndex].projectile;
		hitData.buffData = new BuffData(skillList[_skillIndex].buffData);
		hitData.buffData2 = new BuffData(skillList[_skillIndex].buffData2);

		if( !string.IsNullOrEmpty( skillList[_skillIndex].hitSoundName ) )
		{
			hitData.hitSound = AssetBundleLoader.Load("sound/" + skillList[_skillIndex].hitSoundName + ".ogg", typeof(AudioClip)) as AudioClip;
		}

		hitData.hitInterval = skillList[_skillIndex].hitInterval;
		if (!hitData.projectile)
		{
			hitData.projData = null;
			float range = GetSkillRange(_skillIndex);
			if (GameMode.PvP != SharedData.GetGameMode())
			{
				if (!_ai.CheckTargetDistance(range))
				{
					// Returns before any buff is applied, so an out-of-range hit also drops the
					// skill's self buffs.
					return;
				}
			}

			if (isCritical) 
			{
				_aniCtrl.SendEffectSignal("atk_critical");
				_aniCtrl.SendSoundSignal("atk_critical");
			}

			if (range != Mathf.Infinity)
			{
				_ai.SendHitMessage(hitData, _ai._targetObject);
			}
		}
		else
		{
			hitData.projData = GetProjectileData(_skillIndex);
			if (_hitCount == 0)
			{
				// Only the first hit creates a projectile; later hits of a multi-hit projectile
				// skill apply buffs only.
				_projMgr.Create(skillList[_skillIndex].aniName, hitData, _ai.GetRootGameObject(), _ai._targetObject);
			}
		}

		if ( BuffManager.IsSelf (hitData.buffData.type) )
		{
			// In PvP, a self buff with maintainTag goes to every living team member, or only to
			// this character when there is no team list.
			if( SharedData.GetGameMode() == GameMode.PvP && hitData.buffData.maintainTag )
			{
				AI[] teamAI = _ai.GetPvPTeamAIList();
				if( null == teamAI )
				{
					_ai._buffManager.AddBuff (hitData.buffData);
				}
				else
				{
					foreach( AI ai in teamAI )
					{
						if( !ai.IsDead() )
						{
							ai._buffManager.AddBuff (hitData.buffData);
						}
					}
				}
			}
			else
			{
				_ai._buffManager.AddBuff (hitData.buffData);
			}
		}

		if ( BuffManager.IsSelf (hitData.buffData2.type) )
		{
			if( SharedData.GetGameMode() == GameMode.PvP && hitData.buffData2.maintainTag )
			{
				AI[] teamAI = _ai.GetPvPTeamAIList();
				if( null == teamAI )
				{
					_ai._buffManager.AddBuff (hitData.buffData2);
				}
				else
				{
					foreach( AI ai in teamAI )
					{
						if( !ai.IsDead() )
						{
							ai._buffManager.AddBuff (hitData.buffData2);
						}
					}
				}
			}
			else
			{
				_ai._buffManager.AddBuff (hitData.buffData2);
			}
		}
	}

	/// <summary>
	/// Resolves a passive at once: rolls a critical, spawns its hit effect, then hits every living
	/// opponent within range of the chosen position, or buffs or debuffs one target when range is 0
	/// or less, and finally applies its self buffs.
	/// </summary>
	public void PassiveSkillProcess(int index, AI targetAI = null )
	{
		HitData hitData;
		bool isCritical = false;
		
		int bufValue = 0;
		if (_ai._buffManager.IsExist(BuffType.Buff_Critical))
		{
			BuffData bufData = _ai._buffManager.GetBuffData(BuffType.Buff_Critical);
			bufValue = System.Convert.ToInt32( bufData.param1 * 100 );
		}

		isCritical = UnityEngine.Random.Range(1, 101) <= passiveSkillList[index].criticalRate + bufValue;

		if (isCritical) 
		{
			hitData = passiveSkillList[index].criticalHit;
		}
		else
		{
			hitData = passiveSkillList[index].normalHit;
		}

		hitData.isCritical = isCritical;
		hitData.damageMul = passiveSkillList[index].damageMul;
		hitData.multiTargetType = passiveSkillList[index].multiTargetType;
		// Passive hits always use skill index 0, no area range and no projectile.
		hitData.skillIndex = 0;
		hitData.multiTargetRange = 0;
		hitData.projectile = false;
		hitData.buffData = new BuffData(passiveSkillList[index].buffData);
		hitData.buffData2 = new BuffData(passiveSkillList[index].buffData2);

		if( !string.IsNullOrEmpty( passiveSkillList[index].hitSoundName ) )
		{
			hitData.hitSound = AssetBundleLoader.Load("sound/" + passiveSkillList[index].hitSoundName + ".ogg", typeof(AudioClip)) as AudioClip;
		}

		hitData.hitInterval = 0;
		hitData.projData = null;

		Vector3 pos = _ai.GetPosition();

		// A Target-type passive is centred on the given target; every other case is centred on
		// this character.
		if ( null != targetAI )
		{
			if( MultiTargetType.Target == hitData.multiTargetType )
				pos = targetAI.GetPosition ();
		}

		if ( null != passiveSkillList[index].hitPrefab )
		{
			GameObject hit = Instantiate (passiveSkillList[index].hitPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			hit.transform.position = LevelManager.instance.GetGroundPosition( pos );
			
			if( null != targetAI )
			{
				Vector3 direction = targetAI.GetPosition () - _ai.GetPosition ();
				// Flattened so the effect faces the target horizontally only.
				direction.y = 0f;
				hit.transform.localRotation = Quaternion.LookRotation(direction);
			}
			// Two effects spawned in the same frame share a Time.time key, so the second is not
			// tracked and is destroyed after 10 seconds instead.
			if (hitEffList.ContainsKey (Time.time))
				Destroy (hit, 10f);
			else
				hitEffList.Add (Time.time, hit);
		}

		float range = passiveSkillList [index].range;
		if (0 < range) 
		{
			AI[] useAIList;
			// Picks the opposing side: monsters for players, players for monsters outside PvP, and
			// enemy or own-team lists within PvP.
			if( GameMode.PvP != SharedData.GetGameMode() )
			{
				if( _ai.IsPlayer() )
					useAIList = LevelManager.instance.GetMonsterAIList();
				else
					useAIList = LevelManager.instance.GetPlayerAIList();
			}
			else
			{
				if (_ai.IsPvPPlayer())
					useAIList = LevelManager.instance.GetEnemyAIList();
				else
					useAIList = LevelManager.instance.GetPvPAIList();
			}
			
			if( null != useAIList )
			{
				foreach(AI useAI in useAIList )
				{
					if( !useAI.IsDead() ) 
					{
						Vector3 diff = pos - useAI.GetPosition();
						// Compared as squared lengths, e.g. range 4 reaches units whose squared
						// distance is up to 16.
						if (diff.sqrMagnitude <= (range * range)) 
						{
							useAI.GotoHitState(_ai.GetRootGameObject(), hitData);
						}
					}
				}
			}
		}
		else if ( null != targetAI )
		{
			if (!BuffManager.IsSelf (hitData.buffData.type))
			{
				bool _breflection_flag = false;

				if( targetAI._buffManager.IsExist (BuffType.Reflection) )
				{
					BuffData rebuf = targetAI._buffManager.GetBuffData(BuffType.Reflection);
					// Reflection roll of 0 to 100 inclusive, compared with the reflection buff's
					// param2 times 100; a reflected debuff lands on this character instead of the
					// target.
					int _rnd = UnityEngine.Random.Range (0, 101);
					
					if( _ai != null )
					{
						if (_rnd <= (rebuf.param2 * 100))
						{
							if( hitData.buffData.type != BuffType.None )
							{
								//반사발동 : 적에게 데미지텍스트 띄우고 -> 내게 버프 부여. 반탄.
								targetAI._damageText.hudText.Add("r",Color.white,0.2f); 
								_ai._buffManager.AddBuff (hitData.buffData);
								_breflection_flag = true;
							}
						}
					}
				}
				
				if( !_breflection_flag )
				{
					if( !targetAI.isImmune(hitData.buffData.type) )
					{	
						if( hitData.buffData.type == BuffType.Bleed
							|| hitData.buffData.type == BuffType.Burn
							|| hitData.buffData.type == BuffType.Poison)
						{
							// Damage-over-time strength scales with this character's attack and
							// never drops below 1, e.g. param1 5 with atk 10 gives 0.5, raised to
							// 1.
							hitData.buffData.param2 = hitData.buffData.param1 * _ai.status.atk / 100f;
							
							if(hitData.buffData.param2 < 1f)
							{
								hitData.buffData.param2 = 1f;
							}
						}
						
						targetAI._buffManager.AddBuff (hitData.buffData);
					}
				}
			}
			
			if (!BuffManager.IsSelf (hitData.buffData2.type))
			{
				bool _breflection_flag = false;
				
				if( targetAI._buffManager.IsExist (BuffType.Reflection) )
				{
					BuffData rebuf = targetAI._buffManager.GetBuffData(BuffType.Reflection);
					int _rnd = UnityEngine.Random.Range (0, 101);
					
					if (_ai != null)
					{
						if (_rnd <= (rebuf.param2 * 100))
						{
							if( hitData.buffData2.type != BuffType.None )
							{
								//반사발동 : 적에게 데미지텍스트 띄우고 -> 내게 버프 부여. 반탄.
								targetAI._damageText.hudText.Add("r",Color.white,0.2f);
								_ai._buffManager.AddBuff (hitData.buffData2);
								_breflection_flag = true;
							}
						}
					}
				}
				
				if( !_breflection_flag )
				{
					if( !targetAI.isImmune(hitData.buffData2.type) )
					{	
						if( hitData.buffData2.type == BuffType.Bleed
						   || hitData.buffData2.type == BuffType.Burn
						   || hitData.buffData2.type == BuffType.Poison)
						{
							hitData.buffData2.param2 = hitData.buffData2.param1 * _ai.status.atk / 100f;
							
							if(hitData.buffData2.param2 < 1f)
							{
								hitData.buffData2.param2 = 1f;
							}
						}

						targetAI._buffManager.AddBuff (hitData.buffData2);
					}
				}
			}
		}

		// Self buffs apply whatever the range or target, following the same PvP team rule as
		// SkillProcess.
		if( BuffManager.IsSelf (hitData.buffData.type) )
		{
			if( SharedData.GetGameMode() == GameMode.PvP && hitData.buffData.maintainTag )
			{
				AI[] teamAI = _ai.GetPvPTeamAIList();
				if( null == teamAI )
				{
					_ai._buffManager.AddBuff (hitData.buffData);
				}
				else
				{
					foreach( AI ai in teamAI )
					{
						if( !ai.IsDead() )
						{
							ai._buffManager.AddBuff (hitData.buffData);
						}
					}
				}
			}
			else
			{
				_ai._buffManager.AddBuff (hitData.buffData);
			}
		}

		if( BuffManager.IsSelf (hitData.buffData2.type) )
		{
			if( SharedData.GetGameMode() == GameMode.PvP && hitData.buffData2.maintainTag )
			{
				AI[] teamAI = _ai.GetPvPTeamAIList();
				if( null == teamAI )
				{
					_ai._buffManager.AddBuff (hitData.buffData2);
				}
				else
				{
					foreach( AI ai in teamAI )
					{
						if( !ai.IsDead() )
						{
							ai._buffManager.AddBuff (hitData.buffData2);
						}
					}
				}
			}
			else
			{
				_ai._buffManager.AddBuff (hitData.buffData2);
			}
		}
	}

	/// <summary>
	/// On enable, the direction is fixed toward the target, or straight ahead when there is none;
	/// on disable, the nav agent is stopped and the direction cleared.
	/// </summary>
	void SetMoveSkill(bool bEnable)
	{
		if (bEnable)
		{
			_isMoving = true;
			if (null == _ai._targetObject)
			{
				_movingAngle = transform.parent.forward;
			}
			else
			{
				_movingAngle = (_ai._targetObject.transform.position - transform.parent.position).normalized;
			}
		}
		else
		{
			_isMoving = false;
			_ai.StopNavMeshAgent ();
			_movingAngle = Vector3.zero;
		}
	}

	/// <summary>
	/// Position of the first skill with that animation name, or -1; CancelSkill and
	/// AfterDelayRoutine use it to follow nextAni chains.
	/// </summary>
	public int GetSkillIndexFromAniName(string aniName)
	{
		int index = 0;
		foreach (SkillData skillData in skillList) 
		{
			if (skillData.aniName == aniName) 
			{
				return index;
			}
			
			++index;
		}

		return -1;
	}

	public ProjectileData GetProjectileData(int skillIndex)
	{
		// Projectile data is looked up by the skill's animation name, the same key
		// ProjectileManager.Create receives.
		return _projMgr.FindData(skillList[skillIndex].aniName);
	}

	public bool isSkillHasBuff(int skillIndex, BuffType _buffType)
	{
		return (skillList[skillIndex].buffData.type == _buffType);
	}

	public bool isSkillHasMaintainBuff(int skillIndex)
	{
		return skillList[skillIndex].buffData.maintainTag;
	}

	public SkillData GetSkillData(int skillIndex)
	{
		return skillList[skillIndex];
	}

	/// <summary>
	/// First skill with the given animation name, or null when none matches.
	/// </summary>
	public SkillData GetSkillData(string aniName)
	{
		foreach (SkillData skillData in skillList)
		{
			if (skillData.aniName == aniName)
				return skillData;	
		}

		return null;
	}
}
