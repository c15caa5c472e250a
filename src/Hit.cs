using UnityEngine;

/// <summary>
/// The hit reaction: plays "hit" (or "hit01"), a KnockBack hit pushes the character away from the hitter by the
/// hit's force, and when the clip ends the character goes back to its target, or to idle without one.
/// </summary>
public class Hit : State
{
	void OnEnable()
	{
		_aniCtrl.Stop();
		_aniCtrl.Play(_aniCtrl.IsExist("hit") ? "hit" : "hit01");

		if (null != _ai._hitData && HitType.KnockBack == _ai._hitData.hitType && null != _ai._hitterObject)
		{
			// A force of 100 pushes one unit.
			Vector3 away = _ai.GetPosition() - _ai._hitterObject.transform.position;
			away.y = 0f;
			Vector3 push = away.normalized * (_ai._hitData.force / 100f);
			if (null != _navAgent && _navAgent.enabled)
				_navAgent.Move(push);
			else
				_ai.GetRootGameObject().transform.position += push;
		}
	}

	void Update()
	{
		if (_aniCtrl.IsPlaying("hit") || _aniCtrl.IsPlaying("hit01"))
			return;

		if (null != _ai._targetObject)
			_ai.GotoTargetedState(_ai._targetObject);
		else
			_ai.GotoIdleState();
	}
}
