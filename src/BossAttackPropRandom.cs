/*
 * Scatters one prop per prefab around the target, or around itself when no target is set. It
 * passes its owner name, target and callback to each spawned BossAttackPropSingle, then removes
 * itself half a second later while the spawned props remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossAttackPropRandom : BossAttackProp
{
	public Object[] _propPrefab;
	public float _radius;

	void Start()
	{
		foreach(Object objPrefab in _propPrefab)
		{
			Vector3 randomPos = transform.position;
			if(_target != null)
				randomPos = _target.transform.position;

			randomPos = RandomPositonBy(randomPos, _radius);

			NavMeshHit hit;
			// Snaps the point onto the Default navmesh within _radius; when sampling fails, the
			// unsnapped point is kept.
			if(NavMesh.SamplePosition(randomPos, out hit, _radius, 1 << NavMesh.GetNavMeshLayerFromName("Default")))
			{
				randomPos = hit.position;
			}


			GameObject spawnProp = Instantiate(objPrefab, randomPos, Quaternion.identity) as GameObject;
			BossAttackPropSingle prop = spawnProp.GetComponent<BossAttackPropSingle>();
			if(prop != null)
			{
				prop.OwnerAnimationName = _ownerAniName;
				prop.Target = _target;
				prop.OnHitCallback = _onHitCallback;
			}
			else
			{
				Debug.LogWarning(">>>>> BossAttackPropRandom : Not exist component BossAttackPropSingle");
			}
		}

		StartCoroutine(DestroyBySelf());
	}

	
	private Vector3 RandomPositonBy(Vector3 centerPos, float radius)
	{
		// Picks a point on the XZ plane: center (10,0,5), unit sample (0.5,-0.2) and radius 4 give
		// (12,0,4.2). The height stays unchanged.
		Vector2 vec2 = Random.insideUnitCircle;
		Vector3 vec3 = new Vector3(vec2.x, 0, vec2.y);
		
		return (centerPos + (vec3 * radius));
	}


	IEnumerator DestroyBySelf()
	{
		yield return new WaitForSeconds(0.5f);

		Destroy(gameObject);
	}
}
