using UnityEngine;

/// <summary>
/// Drops the item box of a dead monster that carries coins: it starts where the monster fell and lands a step away.
/// </summary>
public static class DropManager
{
	public static void DropItems(AI ai)
	{
		Object prefab = AssetBundleLoader.Load("item/DroppedBox2.prefab", typeof(GameObject));
		if (null == prefab)
			return;

		Vector3 start = ai.GetPosition();
		Vector3 destination = start + Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward;

		GameObject box = Object.Instantiate(prefab) as GameObject;
		box.transform.position = start;
		box.SendMessage("SetStartPosition", start, SendMessageOptions.DontRequireReceiver);
		box.SendMessage("SetDestination", destination, SendMessageOptions.DontRequireReceiver);
	}
}
