using UnityEngine;

/// <summary>
/// A monster's idle state: it goes for the nearest player at once when it attacks first, or when one comes within
/// its sight; otherwise it walks its patrol route (its regen points in turn) or around its spawn point within
/// patrolDist, waiting patrolInterval seconds between walks.
/// </summary>
public class Patrol : State
{
	float waitTime_;
	int pointIndex_;
	bool walking_;
	Vector3 home_;

	void OnEnable()
	{
		home_ = _ai.GetPosition();
		waitTime_ = CommonUtil.GetRandomValue(_ai.data.patrolInterval);
		walking_ = false;
		_aniCtrl.PlayWithCheckLoop(_aniCtrl.IsExist("wait") ? "wait" : "idle");
	}

	void Update()
	{
		// Control comes on when the round has started (LevelRoundData.MobRegenRoutine).
		if (null == LevelManager.instance || !LevelManager.instance.isControlEnabled())
			return;
		if (!_ai.IsMovable())
			return;

		GameObject target = null;
		if (_ai.data.firstAttack)
			target = _ai.FindClosestTarget(0f);
		else if (_ai.data.sight > 0f)
			target = _ai.FindClosestTarget(_ai.data.sight);
		if (null != target)
		{
			_ai.GotoTargetedState(target);
			return;
		}

		if (null == _navAgent || !_navAgent.enabled)
			return;

		if (walking_)
		{
			if (_navAgent.hasPath)
				return;
			walking_ = false;
			_aniCtrl.PlayWithCheckLoop(_aniCtrl.IsExist("wait") ? "wait" : "idle");
		}

		waitTime_ -= Time.deltaTime;
		if (waitTime_ > 0f)
			return;
		waitTime_ = CommonUtil.GetRandomValue(_ai.data.patrolInterval);

		Vector3 destination;
		int[] points = _ai.data.patrolPoints;
		if (null != points && points.Length > 1)
		{
			pointIndex_ = (pointIndex_ + 1) % points.Length;
			GameObject point = LevelRoundData.instance.GetRegenPoint(points[pointIndex_]);
			if (null == point)
				return;
			destination = point.transform.position;
		}
		else if (_ai.data.patrolDist > 0f)
		{
			destination = home_ + Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward * Random.Range(0f, _ai.data.patrolDist);
		}
		else
			return;

		_aniCtrl.Play("walk");
		_navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
		_navAgent.SetDestination(destination);
		walking_ = true;
	}
}
