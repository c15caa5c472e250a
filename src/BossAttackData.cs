using UnityEngine;

// How BossAttackManager handles an attack animation's event.
public enum BossAttackType
{
	Normal,
	Ground,
	Object,
	Recall,
	Wide,
}

/// <summary>
/// An attack of the boss, keyed by its animation name; Recall attacks summon the mobs of recallData.
/// </summary>
[System.Serializable]
public class BossAttackData
{
	public string aniName;
	public BossAttackType attackType;
	public RecallData[] recallData = new RecallData[0];
}

// Multipliers added on top of a recalled mob's status (0 keeps the base value).
[System.Serializable]
public class RecallStatusRate
{
	public float attack;
	public float defence;
	public float HP;
}

[System.Serializable]
public class RecallData
{
	public int recallPointIdx;
	public int characterIdx;
	public int characterLevel;
	public RecallStatusRate multifliedStatus = new RecallStatusRate();
}
