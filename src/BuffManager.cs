/*
 * Tracks the timed status effects on one character in a table keyed by BuffType, each entry a
 * clone of the BuffData passed to AddBuff. AddBuff halts navigation, applies the Cleanse filter,
 * then stores or replaces the entry and hands off to OnAddBuff. OnAddBuff sends visual and text
 * effect signals and starts the periodic coroutines. Those coroutines re-read the table on each
 * tick and stop on their own once their entry is gone, so removing the entry is what ends a heal
 * or a damage-over-time effect. OnRemoveBuff sends the matching stop signals. Several types share
 * one visual effect, so start and stop checks look at the other types to keep a shared effect
 * running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class BuffManager : MonoBehaviour
{
	/// <summary>
	/// Found on this same GameObject in Start; supplies HP changes, death, states and the animation
	/// controller that receives every effect signal.
	/// </summary>
	AI ai_;
	/// <summary>
	/// Taken from the parent GameObject, so Start needs this component to have a parent; it may be
	/// null, which AddBuff checks before stopping it.
	/// </summary>
	NavMeshAgent navAgent_;
	/// <summary>
	/// Keys are BuffType values and values are cloned BuffData. It holds at most one entry per
	/// type, since a repeated add replaces the old entry. It stays null until Start runs, and
	/// IsExist and GetBuffData treat that as an empty table.
	/// </summary>
	Hashtable bufTable_;

	public BuffManager()
	{
	}

	void Start()
	{
		ai_ = GetComponent<AI>();
		navAgent_ = transform.parent.gameObject.GetComponent<NavMeshAgent>();
		bufTable_ = new Hashtable();

	
	}

	/// <summary>
	/// Static, so a single list is shared by every BuffManager instance.
	/// </summary>
	static List<BuffType> removeList_ = new List<BuffType> ();

	/// <summary>
	/// A null array is ignored; each element is applied in order through the single-buff overload
	/// with the same isTag flag.
	/// </summary>
	public void AddBuff(BuffData[] buffList, bool isTag=false)
	{
		if (buffList == null) return;

		foreach (BuffData buffData in buffList)
			AddBuff(buffData, isTag);
	}

	public void AddBuff(BuffData buffData, bool isTag=false)
	{
		// None is never stored or signalled.
		if (buffData.type == BuffType.None) return;

		// Cleanse 버프가 걸려 있을 경우 자신에게 거는 버프 외에는 걸지 않는다.
		if (IsExist(BuffType.Cleanse))
		{
			// While Cleanse is active only the types listed in IsSelf get through; for example
			// Stun is dropped while Buff_Atk is accepted.
			if (!IsSelf(buffData.type))
				return;
		}

		// Every accepted buff, helpful or not, halts the agent and clears its path, but only while
		// the root object is active.
		if (ai_.GetRootGameObject().activeSelf)
		{
			if (null != navAgent_)
			{
				navAgent_.Stop();
				navAgent_.ResetPath();
			}
		}

		bool bExtended;
		if (IsExist(buffData.type))
		{
			// A repeated Heal whose tick equals its time is a one-shot heal: it applies param1 at
			// once and returns without touching the stored entry. The running Heal coroutine keeps
			// its old data and no signals are sent. A first Heal with tick equal to time takes the
			// normal path and starts the coroutine instead.
			if (buffData.type == BuffType.Heal)
			{
				if (buffData.tick == buffData.time)
				{
					ai_.AddHP(buffData.param1, true);

					if (buffData.maintainTag)
					{
						// This is the same party heal as in the Heal coroutine: outside PvP, when
						// this is the local player, the other deck slot among 0 and 1 also gets
						// param1. The tag HP bar receives param1 / 100, so 30 becomes 0.3.
						if (SharedData.GetGameMode() != GameMode.PvP)
						{
							if (ai_.IsMyPlayer())
							{
								for (int i = 0; i < 2; i++)
								{
									AI ai = LevelManager.instance.GetDeckPlayerAI(i);
									if (ai == LevelManager.instance.GetMyPlayerAI())
										continue;

									ai.AddHP(buffData.param1, true);
									SharedData.UpdatePartyHP(i, ai.status.hp);
									LevelUIManager.instance.AddTagHPbar(i, (float)buffData.param1 / 100f);
								}
							}
						}
					}
					
					return;
				}
			}

			// Replacing the entry lets coroutines that are already running pick up the new values
			// on their next tick; bExtended then suppresses a second coroutine and a duplicate
			// looping effect.
			bufTable_.Remove(buffData.type);
			bufTable_.Add(buffData.type, buffData.Clone());
			bExtended = true;
		}
		else
		{
			bufTable_.Add(buffData.type, buffData.Clone());
			bExtended = false;
		}

		// The new entry is already in the table here, so IsExist checks inside OnAddBuff see it.
		OnAddBuff(buffData.type, bExtended, isTag);
	}

	public bool IsExist(BuffType type)
	{
		if (bufTable_ == null) return false;
		return bufTable_.ContainsKey(type);
	}

	/// <summary>
	/// Returns the stored clone itself, not a copy, so changes made to it alter the active buff
	/// that the coroutines read.
	/// </summary>
	public BuffData GetBuffData(BuffType type)
	{
		if (bufTable_ == null) return null;
		if (!IsExist(type)) return null;

		return (BuffData)(bufTable_[type]);
	}

	/// <summary>
	/// For most types the "_txt" signal is sent on every add unless isTag is set. The effect signal
	/// and any coroutine start only on the first add, when bExtended is false. Bleed, Burn, Poison,
	/// Dodge and Boss_ProjReduceDamage send no text signal. Coroutines are started by name, which
	/// ties them to the method names below.
	/// </summary>
	void OnAddBuff(BuffType type, bool bExtended, bool isTag=false)
	{
		switch (type)
		{
			case BuffType.Stun:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("stun_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("stun");
				break;
			case BuffType.Bleed:
				if (!bExtended)
				{
					ai_._aniCtrl.SendEffectSignal("bleed");
					StartCoroutine("Bleed");
				}
				break;
			case BuffType.Heal:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("heal_txt");

				if (!bExtended)
				{
					ai_._aniCtrl.SendEffectSignal("heal");
					StartCoroutine("Heal");
				}
				break;
			case BuffType.Buff_Atk:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("buff_atk_txt");

				// BloodLust also shows buff_atk, so it is only started here when BloodLust is not
				// already showing it.
				if (!bExtended)
				{
					if (!IsExist(BuffType.BloodLust))
						ai_._aniCtrl.SendEffectSignal("buff_atk");
				}
				break;
			case BuffType.Buff_Def:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("buff_def_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("buff_def");
				break;
			case BuffType.Buff_MoveSpeed:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("buff_movespeed_txt");

				// Buff_Speed also shows buff_movespeed, so it is skipped while Buff_Speed is
				// present.
				if (!bExtended)
				{
					if (!IsExist(BuffType.Buff_Speed))
						ai_._aniCtrl.SendEffectSignal("buff_movespeed");
				}
				break;
			case BuffType.Buff_AtkSpeed:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("buff_atkspeed_txt");

				// buff_atkspeed can also be shown by Buff_Speed or BloodLust; it starts here only
				// if neither is active.
				if (!bExtended)
				{
					if (!IsExist(BuffType.Buff_Speed))
					{
						if (!IsExist(BuffType.BloodLust))
							ai_._aniCtrl.SendEffectSignal("buff_atkspeed");
					}
				}
				break;
			case BuffType.Debuff_Atk:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("debuff_atk_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("debuff_atk");
				break;
			case BuffType.Debuff_Def:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("debuff_def_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("debuff_def");
				break;
			case BuffType.Debuff_MoveSpeed:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("debuff_movespeed_txt");

				if (!bExtended)
				{
					if (!IsExist(BuffType.Debuff_Speed))
						ai_._aniCtrl.SendEffectSignal("debuff_movespeed");
				}
				break;
			case BuffType.Debuff_AtkSpeed:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("debuff_atkspeed_txt");

				if (!bExtended)
				{
					if (!IsExist(BuffType.Debuff_Speed))
						ai_._aniCtrl.SendEffectSignal("debuff_atkspeed");
				}
				break;
			case BuffType.Fright:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("panic_txt");

				if (!bExtended)
				{
					ai_._aniCtrl.SendEffectSignal("panic");
					StartCoroutine("Fright");
				}
				break;
			case BuffType.BloodLust:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("bloodlust_txt");

				// BloodLust shows three shared effects (attack, attack speed, critical) and starts
				// each only if no other type shows it. With Buff_Atk active, only buff_atkspeed
				// and buff_cri are sent, and buff_atkspeed only if Buff_Speed is absent too.
				if (!bExtended)
				{
					if (!IsExist(BuffType.Buff_Atk))
						ai_._aniCtrl.SendEffectSignal("buff_atk");
					if (!IsExist(BuffType.Buff_AtkSpeed))
					{
						if (!IsExist(BuffType.Buff_Speed))
							ai_._aniCtrl.SendEffectSignal("buff_atkspeed");
					}
					if (!IsExist(BuffType.Buff_Critical))
						ai_._aniCtrl.SendEffectSignal("buff_cri");
				}
				break;
			case BuffType.DoubleScore:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("doubleScore_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("doubleScore");
				break;
			case BuffType.Invincible: // 무적
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("invincible_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("invincible");
				break;
			case BuffType.Freeze:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("freeze_txt");

				if (!bExtended)
				{
					ai_._aniCtrl.SendEffectSignal("freeze");
					StartCoroutine("Freeze");
				}
				break;
			case BuffType.Snare: // 이속 감소, 공속 감소
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("snare_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("snare");
				break;
			case BuffType.Reflection: // 반사
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("reflection_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("reflection");
				break;
			case BuffType.Web:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("web_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("web");
				break;
			case BuffType.Burn:
				if (!bExtended)
				{
					ai_._aniCtrl.SendEffectSignal("burn");
					StartCoroutine("Burn");
				}
				break;
			case BuffType.Poison:
				if (!bExtended)
				{
					ai_._aniCtrl.SendEffectSignal("poison");
					StartCoroutine("Poison");
				}
				break;
			case BuffType.Holic:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("holic_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("holic");
				break;
			case BuffType.Dodge:		// 회피
				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("dodge");
				break;
			case BuffType.Blind: // 명중 감소
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("blind_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("blind");
				break;
			case BuffType.Cleanse:		// 클렌지
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("cleanse_txt");
				
				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("cleanse");
				
				// Runs on every Cleanse add, refreshed or not; this call and the one for Cancel
				// differ only in the flag passed.
				RemoveBuff(false);
				break;
			case BuffType.Cancel:		// 캔슬(음수 버프 제거)
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("cancel_txt");
				
				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("cancel");

				RemoveBuff(true);
				break;
			// Vampire is stored in the table but sends no signals.
			case BuffType.Vampire:
				break;
			case BuffType.SuperArmor: // 슈퍼 아머
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("superarmor_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("superarmor");
				break;
			case BuffType.Boss_ProjReduceDamage: // 보스 원거리 데미지 감소
				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("projReduce");
				break;
			case BuffType.Buff_Speed: // 이속 증가, 공속 증가
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("buff_speed_txt");

				// Buff_Speed shows both the move speed and the attack speed effects, each only if
				// no other present type already shows it.
				if (!bExtended)
				{
					if (!IsExist(BuffType.Buff_MoveSpeed))
						ai_._aniCtrl.SendEffectSignal("buff_movespeed");
					if (!IsExist(BuffType.Buff_AtkSpeed))
					{
						if (!IsExist(BuffType.BloodLust))
							ai_._aniCtrl.SendEffectSignal("buff_atkspeed");
					}
				}
				break;
			case BuffType.Debuff_Speed: // 이속 감소, 공속 감소
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("debuff_speed_txt");

				if (!bExtended)
				{
					if (!IsExist(BuffType.Debuff_MoveSpeed))
						ai_._aniCtrl.SendEffectSignal("debuff_movespeed");
					if (!IsExist(BuffType.Debuff_AtkSpeed))
						ai_._aniCtrl.SendEffectSignal("debuff_atkspeed");
				}
				break;
			case BuffType.Silence: // 침묵
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("silence_txt");

				if (!bExtended)
					ai_._aniCtrl.SendEffectSignal("silence");
				break;
			case BuffType.Buff_Critical:
				if (isTag == false)
					ai_._aniCtrl.SendEffectSignal("buff_cri_txt");

				if (!bExtended)
				{
					if (!IsExist(BuffType.BloodLust))
						ai_._aniCtrl.SendEffectSignal("buff_cri");
				}
				break;


			// Types with no case here, such as Boss_Fury, are stored with no signals.
			default:
				break;
		}
	}

	/// <summary>
	/// Stop signals mirror the start rules: a shared effect is only stopped when no other type that
	/// shows it remains in the table. For example, removing Buff_Atk while BloodLust stays leaves
	/// buff_atk running.
	/// </summary>
	void OnRemoveBuff(BuffType type)
	{
		switch (type)
		{
			case BuffType.Stun:
				ai_._aniCtrl.SendEffectStopSignal("stun");
				break;
			case BuffType.Buff_Atk:
				if (!IsExist(BuffType.BloodLust))
					ai_._aniCtrl.SendEffectStopSignal("buff_atk");
				break;
			case BuffType.Buff_Def:
				ai_._aniCtrl.SendEffectStopSignal("buff_def");
				break;
			case BuffType.Buff_MoveSpeed:
				if (!IsExist(BuffType.Buff_Speed))
					ai_._aniCtrl.SendEffectStopSignal("buff_movespeed");
				break;
			case BuffType.Buff_AtkSpeed:
				if (!IsExist(BuffType.Buff_Speed))
				{
					if (!IsExist(BuffType.BloodLust))
						ai_._aniCtrl.SendEffectStopSignal("buff_atkspeed");
				}
				break;
			case BuffType.Debuff_AtkSpeed:
				if (!IsExist(BuffType.Debuff_Speed))
					ai_._aniCtrl.SendEffectStopSignal("debuff_atkspeed");
				break;
			case BuffType.Debuff_Atk:
				ai_._aniCtrl.SendEffectStopSignal("debuff_atk");
				break;
			case BuffType.Debuff_Def:
				ai_._aniCtrl.SendEffectStopSignal("debuff_def");
				break;
			case BuffType.Debuff_MoveSpeed:
				if (!IsExist(BuffType.Debuff_Speed))
					ai_._aniCtrl.SendEffectStopSignal("debuff_movespeed");
				break;
			case BuffType.Fright:
				ai_._aniCtrl.SendEffectStopSignal("panic");
				break;
			case BuffType.BloodLust:
				if (!IsExist(BuffType.Buff_Atk))
					ai_._aniCtrl.SendEffectStopSignal("buff_atk");
				if (!IsExist(BuffType.Buff_AtkSpeed))
				{
					if (!IsExist(BuffType.Buff_Speed))
						ai_._aniCtrl.SendEffectStopSignal("buff_atkspeed");
				}
				if (!IsExist(BuffType.Buff_Critical))
					ai_._aniCtrl.SendEffectStopSignal("buff_cri");
				break;
			case BuffType.DoubleScore:
				ai_._aniCtrl.SendEffectStopSignal("doubleScore");
				break;
			case BuffType.Invincible: // 무적
				ai_._aniCtrl.SendEffectStopSignal("invincible");
				break;
			case BuffType.Freeze:
				ai_._aniCtrl.SendEffectStopSignal("freeze");
				break;
			case BuffType.Snare: // 이속 감소, 공속 감소
				ai_._aniCtrl.SendEffectStopSignal("snare");
				break;
			case BuffType.Reflection: // 반사
				ai_._aniCtrl.SendEffectStopSignal("reflection");
				break;
			case BuffType.Web:
				ai_._aniCtrl.SendEffectStopSignal("web");
				break;
			case BuffType.Bleed:
				ai_._aniCtrl.SendEffectStopSignal("bleed");
				break;
			case BuffType.Burn:
				ai_._aniCtrl.SendEffectStopSignal("burn");
				break;
			case BuffType.Poison:
				ai_._aniCtrl.SendEffectStopSignal("poison");
				break;
			case BuffType.Holic:
				ai_._aniCtrl.SendEffectStopSignal("holic");
				break;
			case BuffType.Dodge:		// 회피
				ai_._aniCtrl.SendEffectStopSignal("dodge");
				break;
			case BuffType.Blind: // 명중 감소
				ai_._aniCtrl.SendEffectStopSignal("blind");
				break;
			case BuffType.Cleanse:		// 클렌지
				ai_._aniCtrl.SendEffectStopSignal("cleanse");
				break;
			case BuffType.Cancel:		// 캔슬(음수 버프 제거)
				ai_._aniCtrl.SendEffectStopSignal("cancel");
				break;
			case BuffType.Vampire:
				break;
			case BuffType.SuperArmor: // 슈퍼 아머
				ai_._aniCtrl.SendEffectStopSignal("superarmor");
				break;
			case BuffType.Boss_ProjReduceDamage: // 보스 원거리 데미지 감소
				ai_._aniCtrl.SendEffectStopSignal("projReduce");
				break;
			case BuffType.Buff_Speed: // 이속 증가, 공속 증가
				if (!IsExist(BuffType.Buff_MoveSpeed))
					ai_._aniCtrl.SendEffectStopSignal("buff_movespeed");
				if (!IsExist(BuffType.Buff_AtkSpeed))
				{
					if (!IsExist(BuffType.BloodLust))
						ai_._aniCtrl.SendEffectStopSignal("buff_atkspeed");
				}
				break;
			case BuffType.Debuff_Speed: // 이속 감소, 공속 감소
				if (!IsExist(BuffType.Debuff_MoveSpeed))
					ai_._aniCtrl.SendEffectStopSignal("debuff_movespeed");
				if (!IsExist(BuffType.Debuff_AtkSpeed))
					ai_._aniCtrl.SendEffectStopSignal("debuff_atkspeed");
				break;
			case BuffType.Silence: // 침묵
				ai_._aniCtrl.SendEffectStopSignal("silence");
				break;
			case BuffType.Buff_Critical:
				if (!IsExist(BuffType.BloodLust))
					ai_._aniCtrl.SendEffectStopSignal("buff_cri");
				break;
			default:
				break;
		}

		// 예외 처리
		ai_._aniCtrl.SendEffectStopSignal("bigHeal_txt");
		// These stop signals are sent after every removal, whatever the type, so those effects end
		// whenever any buff is removed.
		ai_._aniCtrl.SendEffectStopSignal("bigHeal");

		ai_._aniCtrl.SendEffectStopSignal("humanBomb_txt");
		ai_._aniCtrl.SendEffectStopSignal("humanBomb");
	}
	
	/// <summary>
	/// Ticks while a Heal entry exists: the first heal lands at once, then it waits tick seconds.
	/// It re-reads the entry each round, so a refreshed Heal changes the amount and the interval.
	/// The loop ends at the first check after the entry leaves the table.
	/// </summary>
	IEnumerator Heal()
	{
		BuffData buffData;
		while ((buffData = GetBuffData(BuffType.Heal)) != null)
		{
			buffData = GetBuffData(BuffType.Heal);
			ai_.AddHP(buffData.param1, true);

			if (buffData.maintainTag)
			{
				if (SharedData.GetGameMode() != GameMode.PvP)
				{
					if (ai_.IsMyPlayer())
					{
						for (int i = 0; i < 2; i++)
						{
							AI ai = LevelManager.instance.GetDeckPlayerAI(i);
							if (ai == LevelManager.instance.GetMyPlayerAI())
								continue;

							ai.AddHP(buffData.param1, true);
							SharedData.UpdatePartyHP(i, ai.status.hp);
							LevelUIManager.instance.AddTagHPbar(i, (float)buffData.param1 / 100f);
						}
					}
				}
			}
			
			// Waits for the tick of the entry read this round; with tick 2, heals land at 0, 2 and
			// 4 seconds until the entry is removed.
			yield return new WaitForSeconds(buffData.tick);
		}
	}

	/// <summary>
	/// Damage over time: it deals param2 as absolute HP loss right away and then every tick seconds
	/// while Bleed stays in the table. Poison and Burn below work the same way on their own
	/// entries.
	/// </summary>
	IEnumerator Bleed()
	{
		BuffData buffData;
		while ((buffData = GetBuffData(BuffType.Bleed)) != null)
		{
			buffData = GetBuffData(BuffType.Bleed);
			ai_.AddAbsoluteHp(Convert.ToInt32(-buffData.param2), true);
			// Death is triggered from here when this tick brings HP to zero or below.
			if (ai_.status.hp <= 0)
			{
				ai_.GotoDie (false);
			}
			yield return new WaitForSeconds(buffData.tick);
		}
	}

	IEnumerator Poison()
	{
		BuffData buffData;
		while ((buffData = GetBuffData(BuffType.Poison)) != null)
		{
			buffData = GetBuffData(BuffType.Poison);
			ai_.AddAbsoluteHp(Convert.ToInt32(-buffData.param2), true);
			if (ai_.status.hp <= 0)
			{
				ai_.GotoDie(false);
			}
			yield return new WaitForSeconds(buffData.tick);
		}
	}

	IEnumerator Burn()
	{
		BuffData buffData;
		while ((buffData = GetBuffData(BuffType.Burn)) != null)
		{
			buffData = GetBuffData(BuffType.Burn);
			ai_.AddAbsoluteHp(Convert.ToInt32(-buffData.param2), true);
			if (ai_.status.hp <= 0)
			{
				ai_.GotoDie(false);
			}
			yield return new WaitForSeconds(buffData.tick);
		}
	}

	/// <summary>
	/// Forces the fright state once a second until Fright is removed, on a fixed interval that
	/// ignores the entry's tick.
	/// </summary>
	IEnumerator Fright()
	{
		BuffData buffData;
		while ((buffData = GetBuffData(BuffType.Fright)) != null)
		{
			buffData = GetBuffData(BuffType.Fright);
			ai_.GotoFright();
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Runs once, not on every tick: after 0.1 seconds it stops the animation only if the character
	/// is in its hit state at that moment.
	/// </summary>
	IEnumerator Freeze()
	{
		yield return new WaitForSeconds(0.1f);

		if (ai_.IsHitState())
			ai_._aniCtrl.Stop();

	}
	
	/// <summary>
	/// Lists the types counted as self-applied; AddBuff uses it so that an active Cleanse blocks
	/// every other type. Boss_Fury is listed here though OnAddBuff has no case for it.
	/// </summary>
	public static bool IsSelf(BuffType type)
	{
		switch (type)
		{
			case BuffType.Buff_AtkSpeed:
			case BuffType.Buff_Atk:
			case BuffType.Buff_Def:
			case BuffType.Heal:
			case BuffType.Reflection:
			case BuffType.Invincible:
			case BuffType.DoubleScore:
			case BuffType.BloodLust:
			case BuffType.Buff_MoveSpeed:
			case BuffType.Dodge:
			case BuffType.Cleanse:
			case BuffType.SuperArmor:
			case BuffType.Vampire:
			case BuffType.Boss_ProjReduceDamage:
			case BuffType.Boss_Fury:
			case BuffType.Buff_Speed:
			case BuffType.Buff_Critical:
				return true;
			default:
				return false;
		}
	}
}
