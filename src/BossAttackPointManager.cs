/*
 * Holds the boss's attack points and answers whether a target stands inside one of them. Awake
 * publishes the instance and hides every point. CheckRadius then asks the BossAttackPointerTrigger
 * on the chosen point, and ShowWarningArea spawns an effect at that point.
 */
using UnityEngine;

public class BossAttackPointManager : MonoBehaviour
{
	/* 외부에서 호출할 인스턴스. */
	public static BossAttackPointManager Instance;

	/* 공격 포인트들 ( 자기자신을 기준으로 하는 로컬 좌표 ) */
	public GameObject[] _attackPointers = new GameObject[4];


	void Awake()
	{
		Instance = this;

		// 시작할 때 포인트를 모두 꺼버림.
		foreach(GameObject pointer in _attackPointers)
		{
			// Every array slot must be assigned, since a null entry throws here.
			pointer.SetActive(false);
		}
	}



	public bool CheckRadius(GameObject attacker, GameObject target, int pointerIdx)
	{
		// pointerIdx must be within the array bounds. A point without a trigger component never
		// reports a hit.
		BossAttackPointerTrigger triggerController = _attackPointers[pointerIdx].GetComponent<BossAttackPointerTrigger>();
		if(triggerController == null)
		{
			return false;
		}

		if(triggerController.IsInRadius(pointerIdx, target) == true)
			return true;

		return false;
	}


	public void ShowWarningArea(int pointIdx, Object warningEffectPrefab)
	{
		Vector3 	position = _attackPointers[pointIdx].transform.position;
		Quaternion 	rotation = _attackPointers[pointIdx].transform.rotation;

		// The effect uses the point's world position and rotation.
		Object warningEffect = Instantiate(warningEffectPrefab, position, rotation);
	}
}
