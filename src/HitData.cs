using UnityEngine;

// How a hit interrupts its target: None deals damage without a hit reaction, KnockBack pushes the target away.
public enum HitType
{
	None,
	Weak,
	KnockBack,
}

// 0 is a single-target hit; Target is an area around the target, Player an area around the attacker.
public enum MultiTargetType
{
	None = 0,
	Target,
	Player,
}

/// <summary>
/// One hit as it is sent to its target (AI.GotoHitState): authored inline as SkillData/PassiveSkillData
/// normalHit and criticalHit, then filled by the sender.
/// </summary>
[System.Serializable]
public class HitData
{
	public BuffData buffData;
	public BuffData buffData2;
	public float damageMul;
	public HitType hitType;
	public AudioClip hitSound;
	public bool isCritical;
	public bool projectile;
	public int skillIndex;
	public float force;
	public MultiTargetType multiTargetType;
	public float multiTargetRange;
	public ProjectileData projData;
	public int hitInterval;
}
