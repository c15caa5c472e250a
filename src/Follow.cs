using UnityEngine;

/// <summary>
/// The idle state of a party member or summoned friend: it takes up the leader's target (also when told by
/// SetTargetObject), walks where the leader walks (SetDestination) and keeps within 2 units of the leader.
/// </summary>
public class Follow : State
{
	const float followDistance = 2f;

	void OnEnable()
	{
		_aniCtrl.PlayWithCheckLoop(_aniCtrl.IsExist("wait") ? "wait" : "idle");
	}

	void Update()
	{
		if (null == LevelManager.instance || !LevelManager.instance.isControlEnabled())
			return;
		if (!_ai.IsMovable() || null == _navAgent || !_navAgent.enabled)
			return;

		AI leader = LevelManager.instance.GetMyPlayerAI();
		if (null == leader || leader == _ai)
			return;

		if (null != leader._targetObject)
		{
			_ai.GotoTargetedState(leader._targetObject);
			return;
		}

		if ((leader.GetPosition() - _ai.GetPosition()).sqrMagnitude > followDistance * followDistance)
			MoveTo(leader.GetPosition());
		else if (!_navAgent.hasPath && !_aniCtrl.IsPlaying("idle") && !_aniCtrl.IsPlaying("wait"))
			_aniCtrl.PlayWithCheckLoop(_aniCtrl.IsExist("wait") ? "wait" : "idle");
	}

	void SetTargetObject(GameObject target)
	{
		_ai.GotoTargetedState(target);
	}

	void SetDestination(Vector3 destination)
	{
		MoveTo(destination);
	}

	void MoveTo(Vector3 destination)
	{
		if (null == _navAgent || !_navAgent.enabled)
			return;
		_aniCtrl.Play("walk");
		_navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
		_navAgent.SetDestination(destination);
	}
}
