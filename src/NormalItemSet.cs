/*
 * Serializable group of six boolean flags, one per named normal item.
 */
using UnityEngine;

[System.Serializable]
public class NormalItemSet
{	
	public bool DEF_5;
	public bool ATK_5;
	public bool HEAL_10;
	public bool SUMMON;
	public bool SKIP;
	public bool AUTOPLAY;
}
