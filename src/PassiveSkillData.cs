/*
 * Serializable set of tuning values for a passive skill, which Unity can store and edit in the
 * inspector. It holds data only, with no logic, and starts at 1.5 range with 1x damage and use
 * rate.
 */
using UnityEngine;

[System.Serializable]
public class PassiveSkillData
{
	public PassiveCondition condition;
	public float condParam;
	public float useRate = 1f;
	public float range = 1.5f;
	public float damageMul = 1f;
	public float criticalRate;
	public float coolTime;
	public MultiTargetType multiTargetType;
	public BuffData2 buffData;
	public BuffData2 buffData2;
	public HitData normalHit;
	public HitData criticalHit;
	public GameObject hitPrefab;
	public string hitSoundName;
	public string effectName;
}
