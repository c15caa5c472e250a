using UnityEngine;
using System.Collections;

/// <summary>
/// The projectiles of a character's skills (on the SkillManager's object), found by the skill's animation name. A
/// projectile with speed flies from its owner to the target; on arrival (at once without speed) the owner's hit is
/// applied to the target and the hit prefab is shown there.
/// </summary>
public class ProjectileManager : MonoBehaviour
{
	public ProjectileData[] projectileList = new ProjectileData[0];

	public ProjectileData FindData(string aniName)
	{
		foreach (ProjectileData data in projectileList)
		{
			if (data.aniName == aniName)
				return data;
		}
		return null;
	}

	public void Create(string aniName, HitData hitData, GameObject owner, GameObject target)
	{
		if (null == target)
			return;

		ProjectileData data = FindData(aniName);
		if (null == data || data.speed <= 0f)
			Land(data, hitData, owner, target);
		else
			StartCoroutine(FlyRoutine(data, hitData, owner, target));
	}

	IEnumerator FlyRoutine(ProjectileData data, HitData hitData, GameObject owner, GameObject target)
	{
		Vector3 pos = owner.transform.position;
		GameObject projectile = null;
		if (null != data.prefab)
			projectile = Spawner.Spawn(data.prefab, pos, owner.transform.rotation);

		while (true)
		{
			// A target that is gone takes no hit.
			if (null == target || !target.activeInHierarchy)
			{
				if (null != projectile)
					Destroy(projectile);
				yield break;
			}

			Vector3 to = target.transform.position - pos;
			float step = data.speed * Time.deltaTime;
			if (to.magnitude <= step)
				break;

			pos += to.normalized * step;
			if (null != projectile)
			{
				projectile.transform.position = pos;
				projectile.transform.rotation = Quaternion.LookRotation(to.normalized);
			}
			yield return null;
		}

		if (null != projectile)
			Destroy(projectile);
		Land(data, hitData, owner, target);
	}

	void Land(ProjectileData data, HitData hitData, GameObject owner, GameObject target)
	{
		if (null != data && null != data.hitPrefab)
			StartCoroutine(HitEffectRoutine(Spawner.Spawn(data.hitPrefab, target.transform.position, Quaternion.identity)));

		AI ownerAI = owner.GetComponentInChildren<AI>();
		if (null != ownerAI && owner.activeInHierarchy)
			ownerAI.SendHitMessage(hitData, target);
	}

	IEnumerator HitEffectRoutine(GameObject effect)
	{
		yield return new WaitForSeconds(3f);
		Destroy(effect);
	}
}
