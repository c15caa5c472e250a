/*
 * Holds summon points under a static instance set in Awake, and returns one by index.
 */
using UnityEngine;

public class BossRecallPointerManager : MonoBehaviour
{
	public static BossRecallPointerManager instance;
	public GameObject[] recallPointers;


	void Awake()
	{
		instance = this;
	}


	public GameObject GetRecallPointObject(int pointIdx)
	{
		if(recallPointers == null)
			return null;

		// With 3 points, index 3 or -1 logs a warning and returns null.
		if(pointIdx < 0 || recallPointers.Length <= pointIdx)
		{
			Debug.LogWarning(">>>>> Invalidate point index. :" + pointIdx.ToString());
			return null;
		}

		return recallPointers[pointIdx];
	}
}
