using UnityEngine;

/// <summary>
/// An AI's authored data (AI.data): its state scripts, size and speeds, and the regen values LevelRoundData copies
/// onto a spawned mob. The -1 numbers mean "none" (no group, gate, switch or trigger).
/// </summary>
[System.Serializable]
public class AIData
{
	public string idleScript = "";
	public string targetedScript = "";
	public string hitScript = "";
	public string dieScript = "";

	public float scale = 1f;
	public Texture texture;
	public int bonus;
	public int bossType;
	public int level;

	public float walkSpeed;
	public float dashSpeed;
	public float dashRange;
	public float addSpeed;
	public float height;

	public bool firstAttack;
	public bool isKeyMob;
	public bool hideHP;
	public float sight;
	public float patrolDist;
	public float[] patrolInterval;
	public int[] patrolPoints;
	public int coin;
	public int mobGroup = -1;
	public int gateNo = -1;
	public int switchNo = -1;
	public int trigMaster = -1;

	// Chance in percent of each skill from 1 up: skillUseRate[i-1] is skill i's.
	public int[] skillUseRate = new int[0];
}
