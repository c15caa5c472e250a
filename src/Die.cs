/*
 * Common death state. On activation it clears buffs, plays the death clip and turns off the
 * character controller and nav agent, then branches by game mode. PvP only updates the dead counts
 * and stops there. Other modes end a summon or start HideRoutine, record special kills, drop
 * items, and disable a trigger group once all its masters are dead. HideRoutine adds score, may
 * end the final level, blinks the body for half a second and then destroys the character.
 */
using UnityEngine;
using System.Collections;

public class Die : State
{
    protected virtual void OnEnable()
    {
        _ai._buffManager.ClearAllBuff();

        if(_aniCtrl.IsExist("die"))
			_aniCtrl.Play("die");
		else
			_aniCtrl.Play("die01");

        EnableCollision(false);

        // The early return means PvP deaths skip item drops and trigger handling.
        if (SharedData.GetGameMode() == GameMode.PvP)
        {
            if (_ai.IsEnemy())
                LevelManager.instance.AddEnemyDeadCount();
            else
                LevelManager.instance.AddPvPDeadCount();
            return;
        }
        else
        {
            // The local player's own character is neither hidden nor destroyed here.
            if (_ai.IsSummonPlayer())
                LevelManager.instance.EndSummon();
            else if(!_ai.IsMyPlayer())
                StartCoroutine("HideRoutine");
        }

        if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell)
        {
            if (_ai.characterId == 2005) // kyle
            {
                LevelScoreData.instance.eventMobKillCount = 1;
            }
        }

        // 일반 몬스터의 아이템 드랍 체크.
        if (_ai.data.coin > 0)
        {
            DropManager.DropItems(_ai);
        }

        // The trigger group is disabled only once the round data reports every master of that
        // group dead.
        if (_ai.data.trigMaster != -1)
        {
            if (LevelRoundData.instance.isAllTrigMasterDead(_ai.data.trigMaster))
                LevelRoundData.instance.DisableTrigger(_ai.data.trigMaster);
        }
    }

    private void EnableCollision(bool bEnable)
    {
        CharacterController cc = _ai.GetRootGameObject().GetComponent<CharacterController>() as CharacterController;
        if(null != cc)
            cc.enabled = bEnable;

        if (null != _navAgent)
            _navAgent.enabled = bEnable;
    }

    // DestroyCharacter와 HideRoutine가 동시에 호출됨을 주의한다.
    IEnumerator HideRoutine()
    {
        // 시체가 남아있지 않고 바로 사라지진 현상이 있어서 연출 시작을 늦춤
        yield return new WaitForSeconds(0.3f);

        if (!_ai.IsRecalledByBoss())
        {
            if (_ai.IsMob())    // 소환된 몬스터는 점수 추가 X
                _ai.AddScore();
        }

        // 마지막 몬스터의 마지막 보스까지 다 죽었는지 체크한다.
        yield return new WaitForSeconds(0.7f);

        if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell)
        {
            // Ending the final level here skips the blinking and DestroyCharacter entirely.
            if (LevelManager.instance.IsFinalLevel() && _ai.data.isKeyMob && _ai.IsBoss())
            {
                if (LevelRoundData.instance.IsAllKeyMonsterDead())
                {
                    LevelManager.instance.GotoDieAllMonster();
                    LevelManager.instance.SetControlEnabled(false);
                    yield break;
                }                
            }
        }

        // 몬스터가 죽어서 사라지는 것을 좀 더 명확하게 표시해 주기 위해서 몸체는 깜북거리게 설정한다.
        float startTime = Time.time;
        SkinnedMeshRenderer[] smrs = _ai.GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>();
        MeshRenderer[] mrs = _ai.GetRootGameObject().GetComponentsInChildren<MeshRenderer>();

        // shadow_plane은 바로 삭제 한다.
        foreach (MeshRenderer mr in mrs)
        {
            // Only the first renderer named shadow_plane is destroyed. It stays in mrs, so the
            // loops below null-check each renderer.
            if (mr.gameObject.name == "shadow_plane")
            {
                Destroy(mr.gameObject);
                break;
            }
        }

        while (true)
        {
            bool bEnable = false;
            // Visibility flips every 0.1 s. At 0.05 s elapsed, times is 0 and the body is shown;
            // at 0.15 s it is 1 and hidden; at 0.25 s it is 2 and shown again.
            int times = Mathf.FloorToInt((Time.time - startTime) / 0.1f);
            if (times % 2 == 0)
                bEnable = true;
            else
                bEnable = false;

            foreach (SkinnedMeshRenderer smr in smrs)
            {
                if(smr != null)
                    smr.enabled = bEnable;
            }

            foreach (MeshRenderer mr in mrs)
            {
                if (mr != null)
                    mr.enabled = bEnable;
            }

            yield return 0;

            // The check comes after the yield, so at least one frame of blinking runs, and the
            // loop ends on the first frame at or past 0.5 s.
            if (Time.time - startTime >= 0.5f)
                break;
        }

        EnableCollision(true);
        _ai.DestroyCharacter();
    }
}
