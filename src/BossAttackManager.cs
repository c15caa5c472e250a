/*
 * Turns boss animation events into attacks. AttackProcess looks up the event's animation state
 * name in _attackData and sends it to a normal, ground, object, wide or summon handler. Every path
 * that deals damage ends in SendHitMessage, which builds hit data from the SkillManager entry of
 * the same name and hands it to the boss AI. Start must run before any event arrives, because it
 * finds the AI and SkillManager under the parent object. Update separately applies a one-time
 * attack speed boost once the level reports a power-up rate above zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossAttackManager : MonoBehaviour
{
	public BossAttackData[] _attackData;

	private GameObject _bossObj;
	private AI _bossAI;
	private SkillManager _bossSkillMgr;

	public float _berserkerAttackSpeed = 1.5f;
	public string _berserkerStartAnimationName = string.Empty;

	/// <summary>
	/// Keeps the boost from compounding: with a factor of 1.5, an atk_speed of 2.0 becomes 3.0
	/// once, instead of being multiplied again every frame.
	/// </summary>
	private bool _isBerserkered = false;
	/// <summary>
	/// Lets the CharacterController block in Update run only on the first frame.
	/// </summary>
	private bool _updatedCharacterCtrl = false;

	/// <summary>
	/// Frame of the last hit sent by the normal or ground path. Both paths compare against it, so
	/// at most one such hit goes out per frame.
	/// </summary>
	private int _prevAttackFrameCount = 0;

	void Start()
	{
		_bossObj = transform.parent.gameObject;
		_bossAI = _bossObj.GetComponentInChildren<AI>();
		_bossSkillMgr = _bossObj.GetComponentInChildren<SkillManager>();
	}


	void Update()
	{
		if(_updatedCharacterCtrl == false)
		{
			CharacterController cc = transform.parent.GetComponentInChildren<CharacterController>();
			cc.center = new Vector3(cc.center.x, cc.center.y, cc.center.z);

			_updatedCharacterCtrl = true;
		}

		if(_isBerserkered == false)
		{
			if(LevelManager.instance != null)
			{
				if(LevelManager.instance.GetPowerUpRate() > 0)
				{
					_bossAI.status.atk_speed *= _berserkerAttackSpeed;
					
					_isBerserkered = true;
				}
			}
		}

	}


	/// <summary>
	/// Returns the first entry whose aniName equals the state name, so a later duplicate is never
	/// reached; returns null when none matches.
	/// </summary>
	private BossAttackData GetBossAttackData(string aniName)
	{
		foreach(BossAttackData data in _attackData)
		{
			if(aniName == data.aniName)
				return data;
		}

		return null;
	}


	/**
	 * @brief	act anim event message
	 */ 	
	public void AttackProcess(AnimationEvent evt)
	{
		// Both components come from Start; without them no attack can be resolved, so the event is
		// ignored.
		if(_bossSkillMgr == null || _bossAI == null)
		{
			return;
		}

		// The event carries the attack point index in its int parameter and a prefab in its object
		// parameter; which of them is used depends on the attack type.
		string aniStateName = evt.animationState.name;
		int attackPointIdx = evt.intParameter;
		Object attackObj = evt.objectReferenceParameter;

		BossAttackData bossAttackData = GetBossAttackData(aniStateName);
		if(bossAttackData == null)
			return;

		// An attack type without a branch here falls through and does nothing.
		if(bossAttackData.attackType == BossAttackType.Normal)
		{
			NormalAttackProcess(aniStateName, attackPointIdx);
		}
		else if(bossAttackData.attackType == BossAttackType.Ground)
		{
			// Runs as a coroutine because the ground attack repeats over time.
			StartCoroutine(GroundAttackProcess(aniStateName, attackPointIdx));
		}
		else if(bossAttackData.attackType == BossAttackType.Object)
		{
			PropAttackProcess(aniStateName, attackObj);
		}
		else if(bossAttackData.attackType == BossAttackType.Recall)
		{
			RecallMobProcess(aniStateName);
		}
		else if(bossAttackData.attackType == BossAttackType.Wide)
		{
			WideAttackProcess(aniStateName, attackObj);
		}
	}


	/* normal attack */
	protected void NormalAttackProcess(string aniName, int attackPointIdx)
	{
		SkillData skillData = _bossSkillMgr.GetSkillData(aniName);
		if(skillData == null)
		{
			return;
		}

		// Self-targeted buffs are applied before the range check, so the boss gets them even when
		// the player is out of reach.
		CheckBuffToSelf(skillData);

		GameObject target = LevelManager.instance.GetMyPlayer();
		bool isInRadius = BossAttackPointManager.Instance.CheckRadius(transform.parent.gameObject, target, attackPointIdx);
		if(isInRadius == false)
			return;

		// Blocks a second hit in the same frame, for example when two events fire on one frame.
		if(Time.frameCount == _prevAttackFrameCount)
			return;
		
		SendHitMessage(aniName, target);

		_prevAttackFrameCount = Time.frameCount;

	}

	/* ground attack */
	protected IEnumerator GroundAttackProcess(string aniName, int attackPointIdx)
	{
		SkillData skillData = _bossSkillMgr.GetSkillData(aniName);
		if(skillData == null)
		{
			yield break;
		}

		for(int i = 0 ; i < skillData.maxHitCount ; i++)
		{
			GroundAttack(aniName, attackPointIdx);

			// hitInterval is in milliseconds, so 500 gives a 0.5 second wait. With maxHitCount 3
			// the range check runs three times; with 0 nothing happens.
			float delayTime = skillData.hitInterval / 1000.0f;
			yield return new WaitForSeconds(delayTime);
		}
	}


	/* object attack */
	public void PropAttackProcess(string aniName, Object propPrefab)
	{
		GameObject target = LevelManager.instance.GetMyPlayer();
		// The prefab must be a GameObject carrying a BossAttackProp component. The prop later
		// reports hits back through OnAttackedByProp.
		GameObject spawnProp = Instantiate(propPrefab, target.transform.position, Quaternion.identity) as GameObject;

		BossAttackProp prop = spawnProp.GetComponent<BossAttackProp>();
		prop.OwnerAnimationName = aniName;
		prop.Target = target;
		prop.OnHitCallback = new CallbackOnHitByProp(OnAttackedByProp);
	}


	/* 소환. */
	protected void RecallMobProcess(string aniName)
	{
		// Unlike GetBossAttackData, this loop processes every entry with this name, so each
		// duplicate entry summons its own mobs.
		foreach(BossAttackData data in _attackData)
		{
			if(data.aniName != aniName)
				continue;

			foreach(RecallData recallData in data.recallData)
			{
				GameObject recallPoint = BossRecallPointerManager.instance.GetRecallPointObject(recallData.recallPointIdx);
				// A missing point skips only that one mob.
				if(recallPoint == null)
				{
					Debug.LogWarning(">>>>> Not exist recall point. : " + recallData.recallPointIdx);
					continue;
				}

				GameObject recall = LevelLoader.instance.CreateMob(recallData.characterIdx, recallData.characterLevel, recallPoint);
				LevelLoader.AttachNavMeshAgent(recall);

				AI ai = recall.GetComponentInChildren<AI>();
				if(ai != null)
				{
					ai._targetObject = LevelManager.instance.GetMyPlayer();
					ai.data.level = recallData.characterLevel;
				}

				CharacterStatus status = recall.GetComponentInChildren<CharacterStatus>();
				if(status != null)
				{
					// Each stat grows by a fraction of itself: atk 100 with attack 0.5 becomes
					// 150. HP is then filled up to the new maximum.
					status.atk 		+= (int)(status.atk 	* recallData.multifliedStatus.attack);
					status.def 		+= (int)(status.def 	* recallData.multifliedStatus.defence);
					status.maxhp 	+= (int)(status.maxhp 	* recallData.multifliedStatus.HP);
					status.hp 		= status.maxhp;
				}

				LevelRoundData.instance.AddMob(ai);
			}
		}
	}


	/* wide attack */
	protected void WideAttackProcess(string aniName, Object prefab)
	{
		if(prefab != null)
		{
			Object warningEffect = Instantiate(prefab, _bossObj.transform.position, _bossObj.transform.rotation);
		}

		// There is no range check here, so the player is hit whenever the skill exists.
		SendHitMessage(aniName, LevelManager.instance.GetMyPlayer());
	}

	private void GroundAttack(string aniName, int attackPointIdx)
	{
		GameObject target = LevelManager.instance.GetMyPlayer();
		
		// Check radius.
		bool isInRadius = BossAttackPointManager.Instance.CheckRadius(transform.parent.gameObject, target, attackPointIdx);
		if(isInRadius == false)
			return;

		// Shares the per-frame guard with NormalAttackProcess.
		if(Time.frameCount == _prevAttackFrameCount)
			return;

		SendHitMessage(aniName, target);

		_prevAttackFrameCount = Time.frameCount;
	}


	protected void OnAttackedByProp(string aniName, GameObject target)
	{
		SkillData skillData = _bossSkillMgr.GetSkillData(aniName);
		if(skillData == null)
		{
			return;
		}
		
		SendHitMessage(aniName, target);
	}



	private void SendHitMessage(string aniName, GameObject target)
	{
		SkillData skillData = _bossSkillMgr.GetSkillData(aniName);
		if(skillData == null)
		{
			return;
		}
		
		// Fills the skill's normalHit with the remaining hit fields. skillIndex is fixed at 0 and
		// the hit is never critical.
		HitData hitData = skillData.normalHit;
		hitData.isCritical = false;
		hitData.damageMul = skillData.damageMul;
		hitData.multiTargetType = skillData.multiTargetType;
		hitData.skillIndex = 0;
		hitData.multiTargetRange = skillData.multiTargetRange;
		hitData.projectile = skillData.projectile;

		// Buffs are wrapped in new BuffData instances built from the skill's values.
		hitData.buffData = new BuffData(skillData.buffData);
		hitData.buffData2 = new BuffData(skillData.buffData2);

		// The sound is loaded by name on every hit, from the path sound/<name>.ogg.
		hitData.hitSound = AssetBundleLoader.Load("sound/" + skillData.hitSoundName + ".ogg", typeof(AudioClip)) as AudioClip;
		hitData.hitInterval = skillData.hitInterval;

		// Projectile skills stop once the hit data is built and send nothing to the AI.
		if(hitData.projectile == true)
			return;
		
		_bossAI.SendHitMessage(hitData, target);
	}

	private void CheckBuffToSelf(SkillData skillData)
	{
		// Each of the two buff slots is checked on its own, and only self-targeted ones go to the
		// boss's own buff manager.
		HitData hitData = new HitData();
		hitData.buffData = new BuffData(skillData.buffData);
		hitData.buffData2 = new BuffData(skillData.buffData2);

		if(BuffManager.IsSelf(skillData.buffData.type) == true)
		{
			_bossAI._buffManager.AddBuff(hitData.buffData, false);
		}
		if(BuffManager.IsSelf(skillData.buffData2.type) == true)
		{
			_bossAI._buffManager.AddBuff(hitData.buffData2, false);
		}
	}
}
