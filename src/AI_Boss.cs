/*
 * Drives a boss's skill choice through time-based phases, each holding a rotating list of weighted
 * skill patterns. SelectCurrentBossPhase picks the latest phase whose timeCondition has passed on
 * the boss level's play clock. SelectSkill rolls a weighted skill name from that phase's current
 * pattern and advances the pattern index. UseSkill then gates the cast on life, movability and
 * skill-manager checks.
 */
using UnityEngine;

[System.Serializable]
public class BossUseSkillRate
{
    public string skillName;        // 사용할 스킬
    /// <summary>
    /// Relative weight within its pattern: a skill's chance is its rate divided by the sum of all
    /// rates in that pattern.
    /// </summary>
    public int rate;
};

[System.Serializable]
public class BossSkillPattern
{
    public BossUseSkillRate[] useSkillRates;
}

[System.Serializable]
public class BossPhase
{
    public float timeCondition;             // 인게임 시간 단위 (초)
    public string phaseMessageID;           // TBLScript 연동 메세지 ID
    public BossSkillPattern[] attackPatterns;
    /// <summary>
    /// Index of the pattern SelectSkill uses next; it wraps back to 0 after the last pattern, and
    /// each phase keeps its own index between calls.
    /// </summary>
    [HideInInspector]
    public int currentPatternIdx;
}

public class AI_Boss : AI {

    /// <summary>
    /// Must be ordered by ascending timeCondition, because SelectCurrentBossPhase stops at the
    /// first phase not yet reached.
    /// </summary>
    public BossPhase[] _bossAttackPhases;

    protected override void InitStates()
    {
        if (data.idleScript.Length > 0)
            idleState = CreateState("Idle", data.idleScript);

        if (data.targetedScript.Length > 0)
            targetedState = CreateState("Targeted", data.targetedScript);

        if (data.hitScript.Length > 0)
            hitState = CreateState("Hit", data.hitScript);

        if (data.dieScript.Length > 0)
            dieState = CreateState("Die", data.dieScript);

        if (null != idleState)
            idleState.Init();
        
        if (null != targetedState)
            targetedState.Init();

        if (null != hitState)
            hitState.Init();
        
        if (null != dieState)
            dieState.Init();
        
        // Scaling the root also scales the nav agent and controller, so their sizes are divided by
        // the scale to keep world sizes unchanged; e.g. scale 2 turns a radius of 0.5 into 0.25.
        if (data.scale != 1.0f)
        {
            GetRootGameObject().transform.localScale = new Vector3(data.scale, data.scale, data.scale);
            _navAgent.radius = _navAgent.radius / data.scale;

            CharacterController cc = GetRootGameObject().GetComponent<CharacterController>() as CharacterController;
            cc.radius = cc.radius / data.scale;
            cc.height = cc.height / data.scale;
            cc.center = new Vector3(0, cc.center.y / data.scale, 0);
        }

        if (data.texture != null)
        {
            SkinnedMeshRenderer[] smrs = GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>() as SkinnedMeshRenderer[];
            foreach (SkinnedMeshRenderer smr in smrs)
                smr.material.mainTexture = data.texture;
        }

        if (!IsPlayer())
        {
            GameObject[] linkObjs = LevelData.GetLinkData(GetRootGameObject());
            if (linkObjs != null)
                linkedObjects = linkObjs;
        }

        GotoIdleState();
    }

    public override bool UseSkill(int skillIndex)
    {
        if (IsDead())
            return false;
        if (!IsMovable())
            return false;
        
		if (!_skillManager.IsUseable(skillIndex))
            return false;
		
        if (_skillManager.GetUsingSkillIndex() == skillIndex)
            return false;


        // With no target, the closest one is acquired and shown in the monster-target UI before
        // the skill starts.
        if (null == _targetObject)
        {
            _targetObject = FindClosestTarget(0f);
            LevelUIManager.instance.SetMonsterTarget(_targetObject);
        }

        _skillManager.UseSkill(skillIndex, false);
        return true;
    }

    public string SelectSkill()
    {
        BossPhase bossPhase = SelectCurrentBossPhase();
        if (bossPhase == null)
            return null;

        if (bossPhase.attackPatterns == null || bossPhase.attackPatterns.Length == 0)
            return null;

        BossSkillPattern bossSkillPattern = bossPhase.attackPatterns[bossPhase.currentPatternIdx];
        // Example: rates 30 and 70 give a total of 100; a roll of 45 fails the first entry (45 <
        // 30 is false) and picks the second (45 < 100).
        int total = 0;
        foreach (BossUseSkillRate skillRate in bossSkillPattern.useSkillRates)
        {
            total += skillRate.rate;
        }

        // Returned when no entry matches, which happens when every rate is zero, since the roll 0
        // never falls below an accumulated 0.
        string retSkillName = "Standby";
        int randNo = Random.Range(0, total);
        int accumRate = 0;

        foreach (BossUseSkillRate skillRate in bossSkillPattern.useSkillRates)
        {
            accumRate += skillRate.rate;
            if (randNo < accumRate)
            {
                retSkillName = skillRate.skillName;   
                break;
            }
        }

        // Patterns rotate after every roll; with 3 patterns, index 2 goes back to 0.
        bossPhase.currentPatternIdx = (bossPhase.currentPatternIdx + 1) % bossPhase.attackPatterns.Length;
        return retSkillName;
    }

    private BossPhase SelectCurrentBossPhase()
    {
        // The cast is not null-checked, so the active LevelManager must be a LevelManager_Boss.
        LevelManager_Boss bossLevelManager = LevelManager.instance as LevelManager_Boss;
        BossPhase currentPhase = null;
        for (int i = 0;i < _bossAttackPhases.Length; ++i)
        {
            if (_bossAttackPhases[i].timeCondition <= bossLevelManager.ElapsedPlayTime)
            {
                currentPhase = _bossAttackPhases[i];
            }
            else
                break;
        }
        // Null when no phase's timeCondition has been reached yet, which makes SelectSkill return
        // null.
        return currentPhase;
    }    
}
