/*
 * Tests whether a target is within reach of this point, counting the radius of the target's
 * NavMeshAgent.
 */
using UnityEngine;

public class BossAttackPointerTrigger : MonoBehaviour
{
	public float _radius;


	public bool IsInRadius(int idx, GameObject target)
	{
		NavMeshAgent navMashAgent = target.GetComponentInChildren<NavMeshAgent>();
		if(navMashAgent == null)
		{
			return false;
		}

		float dist = Vector3.Distance(transform.position, target.transform.position);

		// The comparison is strict: with _radius 2 and an agent radius of 0.5, a distance of 2.4
		// hits and 2.5 does not. Targets without an agent are never hit.
		if(dist < _radius + navMashAgent.radius)
		{
			return true;
		}

		return false;
	}
}
