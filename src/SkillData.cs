/*
 * Serializable set of settings for an active skill, which Unity can store and edit in the
 * inspector. It holds data only, with no methods.
 */
using UnityEngine;

[System.Serializable]
public class SkillData
{
	public string aniName;
	public float range = 1.5f;
	public float damageMul = 1f;
	public float criticalRate;
	public bool ignoreHit;
	public bool projectile;
	public MultiTargetType multiTargetType;
	public float multiTargetRange;
	public float coolTime;
	/// <summary>
	/// Starts at one hit per use. hitInterval is an int, like the frame fields below it.
	/// </summary>
	public int maxHitCount = 1;
	public int hitInterval;

	public int endFrame;
	public float afterDelay;
	public float moveSpeed;
	public int moveStartFrame;
	public int moveEndFrame;

	public BuffData2 buffData;
	public BuffData2 buffData2;
	public HitData normalHit;
	public HitData criticalHit;

	public Texture skillIcon;
	public string hitSoundName;
	public string nextAni;

	/// <summary>
	/// HideInInspector only hides this public field from the inspector. Unity still serializes it
	/// with the rest of the object.
	/// </summary>
	[HideInInspector]
	public float firstHitFrame;	//먼저 몇프레임에 결과를 만들지? skill을 쓴직후에 rpc로 몇프레임 뒤에 쓸껀지 명령이 바로 날아감이 문제..
	public int skillIndex = -1;
}
