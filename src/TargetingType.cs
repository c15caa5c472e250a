// How a PvP fighter picks its target. None (0) means not chosen yet; 1..5 are drawn at random (AI.SetTargetingType).
public enum TargetingType
{
	None = 0,
	Closest,
	HighAtk,
	HighDef,
	HighHP,
	HighHPRate,
	HighMaxHP,
	LowAtk,
	LowDef,
	LowHP,
	LowHPRate,
	LowMaxHP,
}
