using UnityEngine;

/// <summary>
/// A skill's projectile, found by the skill's animation name. A speed above 0 makes it fly from the owner to the
/// target; hitPrefab is shown where it lands (without one the target plays the generic hit effect).
/// </summary>
[System.Serializable]
public class ProjectileData
{
	public string aniName;
	public GameObject prefab;
	public float speed;
	public GameObject hitPrefab;
}
