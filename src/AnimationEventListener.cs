using UnityEngine;

/// <summary>
/// Sits on each character's Animation object (LevelLoader adds it by name) and hands the clips' attack events to
/// the character's BossAttackManager.
/// </summary>
public class AnimationEventListener : MonoBehaviour
{
	void AttackProcess(AnimationEvent evt)
	{
		Transform root = transform;
		while (null != root.parent && null == root.GetComponentInChildren<BossAttackManager>())
			root = root.parent;

		BossAttackManager manager = root.GetComponentInChildren<BossAttackManager>();
		if (null != manager)
			manager.AttackProcess(evt);
	}
}
