/*
 * Each frame, while level updates are enabled and no skill is running, it asks the boss AI for a
 * skill name and casts the first skill whose aniName matches it. When updates stop, it returns the
 * boss to idle and disables itself.
 */
using UnityEngine;

public class BossAttack : State 
{
    private AI_Boss _bossAI;

    void OnEnable()
    {
        _bossAI = _ai as AI_Boss;
    }

    void Update()
    {

        if (!LevelManager.instance.IsUpdateEnabled())
        {
            _bossAI.GotoIdleState();
            this.enabled = false;

            return;
        }

		if (_bossAI._skillManager.IsUsingSkill())
			return;

        string selectedSkillAniName = _bossAI.SelectSkill();

        for (int i = 0; i < _bossAI._skillManager.skillList.Length; ++i)
        {
            if (_bossAI._skillManager.skillList[i].aniName == selectedSkillAniName)
            {
                // 보스는 거리와 상관없이 스킬을 쓴다.
                _bossAI.UseSkill(i);
                break;
            }
        }
    }
}
