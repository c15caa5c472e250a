using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// PvP: both teams fight on their own (AI). The level ends when one team is all dead: won when the enemies are,
/// else lost (GetResult = enemies dead - own dead, 0 a draw). The camera follows a fighter chosen with the camera
/// buttons (SetCameraAI).
/// </summary>
public class LevelManager_PvP : LevelManager
{
	List<AI> pvpAIList_ = new List<AI>();
	List<AI> enemyAIList_ = new List<AI>();
	int pvpDeadCount_;
	int enemyDeadCount_;

	// The base needs a player: the first own fighter stands for it (camera, audio listener).
	protected override void OnLoadLevelComplete()
	{
		LevelLoader.instance.myPlayer = pvpAIList_[0].GetRootGameObject();
		base.OnLoadLevelComplete();

		CameraTarget.defaultAI = pvpAIList_[0];
		if (null != TargetSwitchCamera.instance)
			TargetSwitchCamera.instance.InitTarget(CameraTarget.defaultAI.GetRootGameObject());

		controlEnabled_ = true;
	}

	protected override void Update()
	{
		if (!updateEnabled_ || LevelUIManager.IsFading())
			return;

		bool ownDead = IsAllDead(pvpAIList_);
		bool enemyDead = IsAllDead(enemyAIList_);
		if (!ownDead && !enemyDead)
			return;

		isGameOver_ = true;
		updateEnabled_ = false;
		controlEnabled_ = false;
		LevelUIManager.instance.SendMessage(enemyDead && !ownDead ? "OnLevelClear" : "OnGameOver");
	}

	static bool IsAllDead(List<AI> list)
	{
		foreach (AI ai in list)
		{
			if (!ai.IsDead())
				return false;
		}
		return true;
	}

	public override AI[] GetPvPAIList()
	{
		return pvpAIList_.ToArray();
	}

	public override AI[] GetEnemyAIList()
	{
		return enemyAIList_.ToArray();
	}

	public override AI GetPvPAI(int index)
	{
		return Find(pvpAIList_, index);
	}

	public override AI GetEnemyAI(int index)
	{
		return Find(enemyAIList_, index);
	}

	static AI Find(List<AI> list, int partyIndex)
	{
		foreach (AI ai in list)
		{
			if (ai.partyIndex == partyIndex)
				return ai;
		}
		return null;
	}

	public override void AddMyPvPAI(AI _ai)
	{
		pvpAIList_.Add(_ai);
		HUDManager.instance.SetPvPCharacter(false, _ai.partyIndex, _ai.characterId, _ai.strategyType);
	}

	public override void AddEnemyPvPAI(AI _ai)
	{
		enemyAIList_.Add(_ai);
		HUDManager.instance.SetPvPCharacter(true, _ai.partyIndex, _ai.characterId, _ai.strategyType);
	}

	public override void AddPvPDeadCount()
	{
		pvpDeadCount_++;
	}

	public override void AddEnemyDeadCount()
	{
		enemyDeadCount_++;
	}

	public override int GetResult()
	{
		return enemyDeadCount_ - pvpDeadCount_;
	}

	// Null goes back to the default view.
	public override void SetCameraAI(AI _ai)
	{
		if (null == TargetSwitchCamera.instance)
			return;
		if (null == _ai)
			TargetSwitchCamera.instance.ResetTarget();
		else
			TargetSwitchCamera.instance.SwitchTarget(_ai.GetRootGameObject());
	}
}
