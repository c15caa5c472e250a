using UnityEngine;

/// <summary>
/// Creates effect and hazard objects from their prefabs; callers parent and place the result.
/// </summary>
public static class Spawner
{
	public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		return Object.Instantiate(prefab, pos, rot) as GameObject;
	}
}
