/*
 * Player-controlled movement and attack state driven by mouse or touch. Each Update either walks
 * an auto-play route or reads a press. A hit on the Monster layer targets that monster; otherwise
 * the ground point becomes a move destination. With no new input and no skill running, it stops at
 * a reached destination or closes on the target: it casts the queued skill in range, dashes inside
 * dashRange and walks beyond it. The nav agent drives position and rotation only while moving.
 * _targetLockTimer, _inputLocked and _tutorialLocked decide when presses are ignored.
 */
using UnityEngine;

public class FreeMove : State
{
    /// <summary>
    /// Seconds during which presses are ignored after a monster is targeted; SetTarget sets it to
    /// 0.5 and Update counts it down.
    /// </summary>
    float _targetLockTimer = 0f;
    /// <summary>
    /// Skill index to cast when the target is in range; -1 means none is queued, and it becomes 0
    /// as soon as a target exists.
    /// </summary>
    int _nextSkill = -1;
    /// <summary>
    /// Set when a press starts over the GUI and kept until the button is released, so the rest of
    /// that press never moves the character.
    /// </summary>
    bool _inputLocked = false;
    bool _tutorialLocked = false;

    void OnEnable()
    {
        // Starts with the agent not moving or rotating the character until an input or target
        // turns it on.
        _navAgent.updatePosition = false;
        _navAgent.updateRotation = false;

        SetIdleAnimation();
        
        _targetLockTimer = 0f;
        _nextSkill = -1;
        _inputLocked = false;
        _tutorialLocked = false;
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Stricter than the AI-level check in Update: a press is also refused without level control or
    /// the skill manager's permission.
    /// </summary>
    bool IsMovable()
    {
        if (LevelManager.instance.isControlEnabled() == false)
            return false;
        
        if (!_ai._skillManager.IsMovable())
            return false;

        return true;
    }

    void Update()
    {
		if (LevelManager.instance.isControlEnabled() == false)
		{
            SetIdleAnimation();
			return;
		}

        if (Time.timeScale <= 0f)
            return;

        if(_targetLockTimer > 0.0f)
        {
            _targetLockTimer -= Time.deltaTime;
        }

		if (!_ai.IsMovable())
            return;

        if (_ai.isGotoNextAutoPoint())
        {
           MoveToNextPoint();
           return;
        }

        bool bSetDest = false;
		bool bDown = Input.GetMouseButtonDown(0);
		bool bPush = Input.GetMouseButton(0);


        // In PvP mouse input is ignored, so only the auto-route and existing-target handling run.
        if (SharedData.GetGameMode() == GameMode.PvP)
        {
            bDown = bPush = false;
        }
		
		if (_inputLocked && !bPush)
			_inputLocked = false;

		// A press is acted on only when input is not tutorial-locked, the lock timer has run out,
		// and the press did not start over the GUI.
		if (!_tutorialLocked && _targetLockTimer <= 0.0f && !_inputLocked && bPush)
		{
			if (IsMovable())
			{
                if (bDown)
                {
                    // 모바일은 터치가 능동적으로 동작하기 때문에
                    // UI상으로 Touch 후로 움직이는 위치조정이 가능합니다
                    // 따라서 UI위에서 체크해야하는데 PC에서는 UI가 눌리지 않은상태에서 
                    // 오브젝트를 이동시 UI위에서 이동을 시작하여도 UI상태가 변하지 않기 때문에
                    // 랩터리쉬 형태로 조작할때 이동버튼에서 조작을 시작하면 의도치 않게 이동제어가 되버립니다
                    // 따라서 PC에서 아무것도 입력되지 않은 상태는 UI위라면 조작을 막습니다
                    // PC는 미리 입력된 조작을 기다리지 않는다...
			        if (HUDManager.instance.IsOnGUI())
			        {
						_inputLocked = true; // UI 조작중에 마우스 버튼을 떼지 않고 영역 밖으로 나가면 false상태를 만들어 줍니다.
						return; // 마우스 입력 처리 중지.
			        }
		        }

                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                // Targeting takes priority over ground movement: the ground raycast runs only when
                // no living monster was hit.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Monster")))
                {
                    _navAgent.updatePosition = true;
                    _navAgent.updateRotation = true;
                    _navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;

                    GameObject target = hit.collider.gameObject;

                    if (target.CompareTag("Monster"))
                    {
                        if (!target.GetComponentInChildren<AI>().IsDead())
                        {
                            bSetDest = true;
                            SetTarget(target);
                        }
                    }
                }

                // 자동플레이 중에는 지면 이동 조작을 하지 않는다.
				if (!bSetDest && !SharedData.autoPlay)
				{
		            bSetDest = true;
		            SetDestination();
		        }
            }
        }

        // Skipped on a frame that just set a target or destination, and while a skill is playing.
        if(!_ai._skillManager.IsUsingSkill() && !bSetDest) 
		{
            if (_ai._targetObject == null)
            {                
                // With no target, reaching the destination stops the agent, idles, and clears both
                // targeting markers.
                if (IsReachedToDestination())
                {
                    _ai.StopNavMeshAgent();
                    _navAgent.updatePosition = false;
                    _navAgent.updateRotation = false;
                    SetIdleAnimation();

                    // 타겟팅 UI 클리어.
                    LevelUIManager.instance.SetMoveTarget(kMoveTargetType.none);
                    LevelUIManager.instance.SetMonsterTarget(null);
                }
                else
                {
                    // 새로 타겟팅 된 경우, 웨이포인트 이용을 위해 가장가까운 적으로 단일 타겟 설정 시 새로 경로를 만들어 줍니다
                    // 이동상태였다면 자연스럽게 이동 처리
                    if (_navAgent.hasPath == false)
                        _navAgent.SetDestination(_navAgent.destination);

                    _navAgent.updatePosition = true;
                    _navAgent.updateRotation = true;
                    
                }
            }
            else
            {
                if (_nextSkill == -1)
                    _nextSkill = 0;

                // In skill range the agent is stopped and the queued skill is cast. _nextSkill
                // then returns to -1 and is set back to 0 on the next frame that still has a
                // target.
                if (CheckTargetDistance(_ai._skillManager.GetSkillRange(_nextSkill)))
                {
                    _navAgent.updatePosition = false;
                    _navAgent.updateRotation = false; 
                    _ai.StopNavMeshAgent();
                    _ai.UseSkill(_nextSkill);
                    _nextSkill = -1;
                }
                #region dashRange
                else if (CheckTargetDistance(_ai.data.dashRange))
                {
                    _aniCtrl.Play("dash");
                    _navAgent.updatePosition = true;
                    _navAgent.updateRotation = true;
                    _navAgent.speed = _ai.data.dashSpeed * _ai.status.move_speed;
                    _navAgent.SetDestination(_ai._targetObject.transform.position);
                }
                #endregion
                else
                {
                    _aniCtrl.Play("walk");
                    _navAgent.updatePosition = true;
                    _navAgent.updateRotation = true;
                    _navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
                    _navAgent.SetDestination(_ai._targetObject.transform.position);
                }
            }        
        }
    }
    
    bool IsReachedToDestination()
    {
        // Counts as arrived only once the path is computed, complete and within 0.1 units; a
        // partial or invalid path never counts as reached.
        return !_navAgent.pathPending
            && _navAgent.pathStatus == NavMeshPathStatus.PathComplete
            && _navAgent.remainingDistance <= 0.1f;
    }

    bool CheckTargetDistance(float fDistance)
    {
        // Compares squared distances to avoid a square root, so a range of 3 is compared against
        // 9. A non-null target is required.
        return (_ai.GetRootGameObject().transform.position - _ai._targetObject.transform.position).sqrMagnitude <= fDistance * fDistance;
    }

    void SetIdleAnimation()
    {
        // Prefers a "wait" clip and falls back to "idle"; a clip that is already playing is left
        // alone rather than restarted each frame.
        string szNext = _aniCtrl.IsExist("wait") ? "wait" : "idle";
        if (_aniCtrl.IsPlaying(szNext))
            return;

        _aniCtrl.PlayWithCheckLoop(szNext);
    }

    void OnUseSkill(int skillIndex)
    {
        _nextSkill = skillIndex;
    }

	void SetDestination()
	{
		 Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		 RaycastHit hit;
		 // Hits layer index 9, then snaps the point onto the navmesh within 1 unit; the press is
		 // ignored if no navmesh point is that close.
		 if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 9))
		 {
			NavMeshHit hit2;
			if (NavMesh.SamplePosition(hit.point, out hit2, 1f, 1))
			{
				Move(hit2.position);
			}
		 }
	}
		    
	void Move(Vector3 destination)
	{
		_aniCtrl.Play("walk");
		_navAgent.updatePosition = true;
		_navAgent.updateRotation = true;
		_navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
		
        // Clearing the target and queued skill makes the next Update take the destination branch
        // instead of chasing.
        _ai._targetObject = null;
        _nextSkill = -1;
        _navAgent.SetDestination(destination);
        _navAgent.Resume(); // 이전에 정지된 NavMeshAgent 상태가 유지되지 않도록 재개한다.

        // 이동 하는 좌표를 타겟팅 마커가 표시 하도록 설정.
        LevelUIManager.instance.SetMoveTarget(_navAgent.destination);

        _ai.SendMessageToParty("SetDestination", destination);

        // 몬스터 타겟팅 UI 클리어.
        LevelUIManager.instance.SetMonsterTarget(null);
	}	

	void SetTarget(GameObject target)
	{
		_ai._targetObject = target;
		// While a held press is blocked, the new target can't be replaced by a ground move until
		// this timer runs out.
		_targetLockTimer = 0.5f;
		_nextSkill = 0;

        _ai.SendMessageToParty("SetTargetObject", target);

        // 몬스터 타겟팅 UI 표시.
        LevelUIManager.instance.SetMoveTarget(kMoveTargetType.none);
        LevelUIManager.instance.SetMonsterTarget(target);
	}
	
    void LockUserInput(bool bLock)
    {
        _tutorialLocked = bLock;

        // Locking also halts the agent; unlocking does not resume it here.
        if (bLock)
            _ai.StopNavMeshAgent();
    }

    void MoveToNextPoint()
    {
        if (_ai._skillManager.IsUsingSkill())
            return;

        // With every monster dead, the route heads to the end point. Otherwise it walks toward the
        // closest auto-play target without locking onto it, since _targetObject stays null.
        if (LevelRoundData.instance.IsAllMonsterDead())
        {
            _navAgent.updatePosition = true;
            _navAgent.updateRotation = true;
            _navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
            _ai._targetObject = null;
            _nextSkill = -1;

            GameObject ep = LevelManager.instance.GetEndPoint(false);
            // Without an end point (or, below, a target) the character just idles, and the same
            // branch runs again on the next Update.
            if (ep == null) //예외상황 방어코드
            {
                this.SetIdleAnimation();
                return;
            }

            _navAgent.SetDestination(LevelManager.instance.GetEndPoint(false).transform.position);
            _navAgent.Resume(); // 이전에 정지된 NavMeshAgent 상태가 유지되지 않도록 재개한다.

            // 이동 하는 좌표를 타겟팅 마커가 표시 하도록 설정.
            LevelUIManager.instance.SetMoveTarget(_navAgent.destination);

            _aniCtrl.Play("walk");
            _ai.SendMessageToParty("SetDestination", LevelManager.instance.GetEndPoint(false).transform.position);

            // 몬스터 타겟팅 UI 클리어.
            LevelUIManager.instance.SetMonsterTarget(null);
        }
        else
        {
            _navAgent.updatePosition = true;
            _navAgent.updateRotation = true;
            _navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
            _ai._targetObject = null;
            _nextSkill = -1;

            GameObject target = _ai.FindClosestTargetForAutoPlay(0.0f,false);
            if (target == null) //예외상황 방어코드
            {
                this.SetIdleAnimation();
                return;                
            }

            _navAgent.SetDestination(target.transform.position);
            _navAgent.Resume(); // 이전에 정지된 NavMeshAgent 상태가 유지되지 않도록 재개한다.
            
            // 이동 하는 좌표를 타겟팅 마커가 표시 하도록 설정.
            LevelUIManager.instance.SetMoveTarget(_navAgent.destination);

            _aniCtrl.Play("walk");
            _ai.SendMessageToParty("SetDestination", target.transform.position);

            // 몬스터 타겟팅 UI 클리어.
            LevelUIManager.instance.SetMonsterTarget(null);
        }
            
    }
}
