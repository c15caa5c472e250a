/*
 * Chase-and-attack state. While the AI can move and has a target, it casts the queued skill once
 * the target is within that skill's range, then rolls the next skill. Otherwise it walks toward
 * the target at a boosted nav speed. Losing the target sends the AI to idle.
 */
using UnityEngine;
using Nettention.Proud;

public class ChaseAttack : State
{
    /// <summary>
    /// Per-skill use percentages; entry i - 1 belongs to skill index i, and skill 0 is the
    /// fallback.
    /// </summary>
    int[] skillUseRate_;
    int nextSkill_ = 0;
    float accel = 0.0f;

    void OnEnable()
    {       
        _aniCtrl.Play("wait", false);
        skillUseRate_ = _ai.data.skillUseRate;
        accel = _navAgent.acceleration;
        if (_ai.data.trigMaster != -1)
            LevelRoundData.instance.RegenTrigger(_ai.data.trigMaster);

        if (_ai.data.bossType > 1 && !_ai.data.hideHP)
        {
            LevelUIManager.instance.ShowBossHPBar(_ai);
        }
    }

    void OnDisable()
    {
    }

    void Update()
    {
        if(!_ai.IsMovable())
            return;

        if (null == _ai._targetObject)
        {
            _ai.GotoIdleState();
            return;
        }

		if (_ai._skillManager.IsUsingSkill())
			return;
		
        // Under Silence the queue is forced back to skill 0 before the range check.
        if (_ai._buffManager.IsExist(BuffType.Silence))
            nextSkill_ = 0;

        if (_ai.CheckTargetDistance(_ai._skillManager.GetSkillRange(nextSkill_)))
        {
            _ai.StopNavMeshAgent();
			_ai.UseSkill(nextSkill_);
            // Skills are then tried in index order, each with its own roll of 1 to 100 against its
            // rate, and the first to pass wins. For example, rates 100 and 50 always pick skill 1.
            // If none passes, skill 0 stays queued.
            nextSkill_ = 0;

            // 사용 가능한 스킬중 skillUseRate에 의거해서 다음 스킬을 선정한다.
            for(int i = 1; i < _ai._skillManager.skillList.Length && i <= skillUseRate_.Length; ++i)
            {
				if (false == _ai._skillManager.IsActiveSkill(i)) // 패시브로 설정된 스킬은 선정하지 않는다.
					continue;

                if (!_ai._skillManager.IsUseable(i))
                    continue;
				
				int nRate = skillUseRate_[i - 1];
				if (nRate <= 0)
					continue;
				
				if (Random.Range(1, 101) <= nRate)
				{
					nextSkill_ = i;
					break;
				}
            }
        }
        #region 추적
        else if (!_ai.IsHitState())
        {
            if( !_aniCtrl.IsPlaying("walk"))
                _aniCtrl.Play("walk", false);
 
            _navAgent.speed = (_ai.data.dashSpeed + _ai.data.addSpeed) * _ai.status.move_speed;
            // Acceleration is recomputed from the value saved in OnEnable, so repeated frames
            // don't compound the power-up; e.g. 8 with power-up 0.5 gives 12.
            _navAgent.acceleration = accel * (1f + LevelManager.instance.GetPowerUpRate());
            _navAgent.SetDestination(_ai._targetObject.transform.position);
        }
        #endregion
    }
}
