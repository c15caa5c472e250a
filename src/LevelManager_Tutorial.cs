/*
 * Runs a scripted tutorial level on top of LevelManager. Each frame, Update first advances the
 * tutorial through checks that show TutorialUI pages. Then, while updates are enabled, it
 * refreshes the monster list and ends the round once the key monsters are dead. OnStepStart and
 * OnStepEnd receive TutorialData and either lock input, pause time or point the arrow, or perform
 * the scripted move, attack, skill or tag; coroutines then wait and show the next page.
 * tutorialStep_ is the shared progress counter. Every player command goes by SendMessage to all
 * FreeMove components under the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManager_Tutorial : LevelManager
{
    /// <summary>
    /// Values equal TutorialData.step numbers; only these steps get special handling, and every
    /// other step falls to the default branch.
    /// </summary>
    private enum STEP
    {
        OPEN = 1
        , SHORT_ATTACK = 6
        , NEXT_ATTACK = 11
        , SUCCESS_1 = 13
        , HP_WARNING = 17
        , LAST_SKILL = 20
        , SUCCESS_2 = 25
    };

    /// <summary>
    /// 0 means not started; UpdateTutorial moves it to 1 after page 1, then OnStepEnd overwrites it
    /// with each finished step, and WaitRoutineDelay shows tutorialStep_ + 1.
    /// </summary>
    int tutorialStep_ = 0;

    AI targetAI_ = null;
    AI nextTargetAI_ = null;

    bool isLevelStarted_ = false;

    /// <summary>
    /// One-shot guards: the conditions are checked every frame, and these keep page 17 and the
    /// delayed page 21 from being triggered more than once.
    /// </summary>
    bool isHPwarning_ = false;

    bool isBossDead_ = false;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        if (LevelUIManager.IsFading())
            return;


        // Runs before the updateEnabled_ check so tutorial pages keep appearing after round logic
        // has stopped.
        UpdateTutorial();

        if (!updateEnabled_)
            return;

        _monsterAIList = LevelRoundData.instance.GetMobAIList();

        // if all monsters are dead
        if (LevelRoundData.instance.IsAllKeyMonsterDead())
        {
            // updateEnabled_ is cleared at once so the door or level-clear path fires only a
            // single time.
            if (LevelRoundData.instance.IsMobRegenEnded())
            {
                updateEnabled_ = false;

                if (!IsFinalLevel())
                    StartCoroutine("OpenDoor");
                else
                {
                    isGameOver_ = true;
                    LevelUIManager.instance.SendMessage("OnLevelClear");
                }
            }
        }
    }

    public override bool IsUpdateEnabled()
    {
        return updateEnabled_;
    }

    protected override void OnLoadLevelComplete()
    {
        base.OnLoadLevelComplete();

        // Only a load after the tutorial has begun counts; e.g. after step 13 the counter becomes
        // 14, matching page 14 that UpdateTutorial then shows.
        if (tutorialStep_ > 1)
        {
            isLevelStarted_ = true;
            tutorialStep_++;
        }
    }

    /// <summary>
    /// Prepares the action a page asks for: input is locked and either the target spot is
    /// highlighted or the skill or tag buttons are enabled with the arrow on the first button.
    /// Other action types only hide the bottom target.
    /// </summary>
    private void TutorialActionStart(TutorialData data)
    {
        LevelUIManager.instance.HideBottomTarget();

        switch (data.action)
        {
            case TUTORIAL_TYPE.MOVE:
            case TUTORIAL_TYPE.MOVE_DRAG:
            case TUTORIAL_TYPE.ATTACK:
            case TUTORIAL_TYPE.ATTACK_BOX:
                LockUserInput(true);
                LevelUIManager.instance.ShowBottomTarget(data.target);
                break;

            case TUTORIAL_TYPE.SKILL:
                LockUserInput(true);
                EnableSkillButtons(true);
                MoveArrowToSkill();
                break;

            case TUTORIAL_TYPE.TAG:
                LockUserInput(true);
                EnableTagButtons(true);
                MoveArrowToTag();
                break;
        }
    }

    /// <summary>
    /// Carries out the action for the player after a page finishes, then schedules the next page:
    /// WaitRoutineDelay shows tutorialStep_ + 1 and WaitRoutine shows data.next.
    /// </summary>
    private void TutorialActionEnd(TutorialData data)
    {
        if (data.action == TUTORIAL_TYPE.NONE)
            return;

        LevelUIManager.instance.HideBottomTarget();

        switch (data.action)
        {
            case TUTORIAL_TYPE.MOVE:
                LockUserInput(true);
                MoveMyPlayer(data.target);
                StartCoroutine("WaitRoutineDelay", 0.85f);
                break;

            case TUTORIAL_TYPE.MOVE_DRAG:
                LockUserInput(true);
                // The player is sent 5 units further along x than the shown target.
                data.target.x += 5;
                MoveMyPlayer(data.target);
                StartCoroutine("WaitRoutine", data.next);
                break;

            case TUTORIAL_TYPE.ATTACK:
                LockUserInput(true);
                LevelUIManager.instance.HideBottomTarget();
                AttackMonster();
                TutorialUI.InputLock();

                // Step 6 uses shorter timings, with a kill at 0.9s and the next page at 0.8s.
                // Other attack steps use 2.0s and 1.8s. In both cases the page appears just before
                // the forced kill.
                if (data.step == 6)
                {
                    StartCoroutine("KillMonster", 0.9f);
                    StartCoroutine("WaitRoutineDelay", 0.8f);
                }
                else
                {
                    StartCoroutine("KillMonster", 2.0f);
                    StartCoroutine("WaitRoutineDelay", 1.8f);
                }
                break;

            case TUTORIAL_TYPE.ATTACK_BOX:
                LockUserInput(true);
                AutoPlayAttack();
                StartCoroutine("KillMonster", 1.1f);
                StartCoroutine("WaitRoutine", data.next);

                break;

            case TUTORIAL_TYPE.SKILL:
                LockUserInput(true);
                bool ret = GetMyPlayerAI().UseSkill(1);
                // Restores normal time, undoing a pause such as the one set at HP_WARNING.
                Time.timeScale = 1f;

                // At step 20 control returns to the player and the nearest target is marked
                // firstAttack; no page is scheduled here, because UpdateTutorial shows page 21
                // once that target dies.
                if (data.step == 20)
                {
                    LockUserInput(false);
                    AutoPlayAttack();
                    SetFirstAttack();
                }
                else
                {
                    StartCoroutine("WaitRoutine", data.next);
                    TutorialUI.InputLock();
                }
                break;

            case TUTORIAL_TYPE.TAG:
                LockUserInput(true);
                LevelManager.instance.TagPlayer(0);
                PauseGame(false);
                StartCoroutine("WaitRoutine", data.next);
                break;

            case TUTORIAL_TYPE.EXP:
                // Step 16 schedules nothing, because page 17 comes from UpdateTutorial when the HP
                // warning check passes.
                if (data.step == 16)
                    break;

                StartCoroutine("WaitRoutineDelay", 4f);
                break;
        }
    }

    private void TutorialActionUpdate()
    {
        LevelUIManager.instance.HideBottomTarget();
    }

    private void OnStepStart(TutorialData data)
    {
        // OPEN and HP_WARNING only lock input, and HP_WARNING also freezes time; every other step
        // starts its action.
        switch ((STEP)data.step)
        {
            case STEP.OPEN:
                LockUserInput(true);
                break;

            case STEP.HP_WARNING:
                PauseGame(true);
                LockUserInput(true);
                break;

            default:
                TutorialActionStart(data);
                break;
        }
    }
    private void OnStepEnd(TutorialData data)
    {
        // Recorded before dispatch so the delayed pages and UpdateTutorial read the step just
        // finished.
        tutorialStep_ = data.step;

        switch ((STEP)data.step)
        {
            case STEP.SUCCESS_1:
                LockUserInput(false);

                // Returns control to the player and tells the movement scripts to head to the left
                // attack-box point.
                SendMessageToState("MoveToNextPoint", ATTACK_BOX_POINT.LEFT);
                break;

            case STEP.SUCCESS_2:
                // Marks the tutorial stage as done before leaving the game.
                UserManager.instance.SetTutorial(TUTORIAL_STEP.STAGE, null, string.Empty);
                LevelManager.instance.ExitGame();
                break;

            default:
                TutorialActionEnd(data);
                break;
        }
    }

    private void UpdateTutorial()
    {
        // Branches are tried in order, so at most one acts per frame.
        if (tutorialStep_ == 0)
        {
            EnableTagButtons(false);
            TutorialUI.Show(1, gameObject);
            LevelUIManager.instance.skillButtonList[0].SetActive(false);
            tutorialStep_++;
        }
        else if (isLevelStarted_)
        {
            isLevelStarted_ = false;
            TutorialUI.Show(14, gameObject);
        }
        else if (tutorialStep_ == 16)
        {
            if (GetMyPlayerAI().IsHPWarning(5) && !isHPwarning_)
            {
                TutorialUI.Show(17, gameObject);

                isHPwarning_ = true;
            }
        }
        else if (tutorialStep_ == 19 || tutorialStep_ == 20)
        {
            // While the target is still unassigned, targetAI_ is read here as well.
            if (targetAI_.IsDead() && !isBossDead_)
            {
                StartCoroutine("WaitRoutine", 21);

                isBossDead_ = true;
            }
        }
    }

    /// <summary>
    /// Hides the hint while the player's current target is alive; otherwise it picks the nearest
    /// live monster and points the arrow at it, or hides the tutorial UI if none remain.
    /// </summary>
    private void UpdateNextTarget()
    {
        AI ai = null;
        GameObject obj = GetMyPlayerAI()._targetObject;
        if (null != obj)
            ai = obj.GetComponentInChildren<AI>();

        if (null != ai && !ai.IsDead())
        {
            LevelUIManager.instance.HideBottomTarget();
            nextTargetAI_ = null;
        }
        else if (null == nextTargetAI_ || nextTargetAI_.IsDead())
            SetNextMonsterTarget();

        if (null != nextTargetAI_ && !nextTargetAI_.IsDead())
            TutorialUI.ShowArrow(nextTargetAI_.GetPosition());
        else
            TutorialUI.Hide();
    }

    // 하위에 모든 스크립트에 이벤트를 전송
    private void SendMessageToState(string msg, object value = null)
    {
        // Passing true includes inactive FreeMove components, so disabled states also receive the
        // message.
        FreeMove[] scripts = GetMyPlayerAI().GetComponentsInChildren<FreeMove>(true);
        foreach (var script in scripts)
        {
            // A null value sends no argument, for receivers whose handlers take no parameter.
            if (value == null)
                script.SendMessage(msg);
            else
                script.SendMessage(msg, value);
        }
    }

    private void LockUserInput(bool bLock)
    {
        SendMessageToState("LockUserInput", bLock);
    }
    private void MoveArrowToSkill()
    {
        Vector3 position = LevelUIManager.instance.skillButtonList[0].transform.position;
        // Converts the button's world position into viewport coordinates of the camera for layer
        // 10, which is what the arrow expects.
        Camera camera = NGUITools.FindCameraForLayer(10);
        position = camera.WorldToViewportPoint(position);
        TutorialUI.SetArrowPosition(position);
    }
    private void MoveArrowToTag()
    {
        Vector3 position = LevelUIManager.instance.tagButtonList[0].transform.position;
        Camera camera = NGUITools.FindCameraForLayer(10);
        position = camera.WorldToViewportPoint(position);
        TutorialUI.SetArrowPosition(position);
    }

    private void EnableSkillButtons(bool bEnable)
    {
        foreach (GameObject btn in LevelUIManager.instance.skillButtonList)
        {
            btn.SendMessage("Enable", bEnable);
        }
    }

    private void EnableTagButtons(bool bEnable)
    {
        foreach (GameObject btn in LevelUIManager.instance.tagButtonList)
        {
            btn.SendMessage("Enable", bEnable);
        }
    }

    private void MoveMyPlayer(Vector3 target)
    {
        SendMessageToState("Move", target);
    }

    private void AttackMonster()
    {
        GameObject target = GetMyPlayerAI().FindClosestTarget(0f);
        // Stored so that KillMonster and SetFirstAttack act on the same monster the player was
        // sent to.
        targetAI_ = target.GetComponentInChildren<AI>();
        SendMessageToState("SetTarget", target);
    }
    private void AutoPlayAttack()
    {
        GameObject target = GetMyPlayerAI().FindClosestTargetForAutoPlay(0f, true);
        targetAI_ = target.GetComponentInChildren<AI>();
        SendMessageToState("SetTarget", target);
    }

    private void SetFirstAttack()
    {
        targetAI_.data.firstAttack = true;
    }

    IEnumerator WaitRoutine(int step)
    {
        yield return new WaitForSeconds(1.1f);
        TutorialUI.Show(step, gameObject);
    }

    IEnumerator WaitRoutineDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // tutorialStep_ is read when the delay ends, not when the coroutine started.
        TutorialUI.Show(tutorialStep_ + 1, gameObject);
    }

    IEnumerator NextLevelRoutine()
    {
        yield return new WaitForSeconds(1.5f);
        NextLevel();
    }

    /// <summary>
    /// Forces the remembered target to die after the delay unless it is already dead; a null target
    /// is logged and skipped.
    /// </summary>
    IEnumerator KillMonster(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (null == targetAI_)
        {
            DebugLog.Print("KillMonster_NULL");
            yield break;
        }


        if (targetAI_.IsDead())
            yield break;

        targetAI_.GotoDie(false);
    }

    void SetNextMonsterTarget()
    {
        nextTargetAI_ = null;

        // Compares squared distances, so no square root is needed. Ties keep the first monster
        // found because the test is strict; e.g. distances 9 and 9 keep the earlier one.
        float minDist = float.PositiveInfinity;
        foreach (AI ai in _monsterAIList)
        {
            if (ai.IsDead())
                continue;

            Vector3 diff = GetMyPlayerAI().GetPosition() - ai.GetPosition();
            float monsterDist = diff.sqrMagnitude;
            if (monsterDist < minDist)
            {
                minDist = monsterDist;
                nextTargetAI_ = ai;
            }
        }

        if (null != nextTargetAI_)
        {
            LevelUIManager.instance.ShowBottomTarget(nextTargetAI_.GetRootGameObject());
        }
        else
        {
            LevelUIManager.instance.HideBottomTarget();
        }
    }

    private void PauseGame(bool pause)
    {
        if (pause)
        {
            // With timeScale 0, WaitForSeconds also stops, so pending tutorial coroutines wait
            // until the game resumes.
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }
}
