using UnityEngine;

/// <summary>
/// What a tutorial step asks the player to do. NONE is a page that only ends with a tap.
/// </summary>
public enum TUTORIAL_TYPE
{
	NONE,
	MOVE,
	MOVE_DRAG,
	ATTACK,
	ATTACK_BOX,
	SKILL,
	TAG,
	EXP,
}

/// <summary>
/// One step of the tutorial data (text/data/tutorial.txt), as TutorialUI hands it to its listener with
/// OnStepStart and OnStepEnd.
/// </summary>
public class TutorialData
{
	public int step;
	public TUTORIAL_TYPE action;
	public Vector3 target;
	// The step shown after this one; 0 ends the chain.
	public int next;
	// Coins the step's tutorial pays (GetRewardItem).
	public int reward;
}

public static class TutorialStepUIInfo
{
	// The stage tutorial's page after the reward chest opens; it leads to SUCCESS_2 (25).
	public const int NEXT = 22;
}
