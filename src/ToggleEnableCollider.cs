/*
 * While this component is enabled, the colliders of the listed objects are disabled, and disabling
 * it sets them enabled again. Objects without a collider are skipped.
 */
using UnityEngine;

public class ToggleEnableCollider : MonoBehaviour
{
	public GameObject[] objectList;
	
	void OnEnable()
	{
		foreach(GameObject obj in objectList)
		{
			Collider collider = obj.collider;
			if(null != collider)
				collider.enabled = false;
		}
	}
	
	void OnDisable()
	{
		foreach(GameObject obj in objectList)
		{
			Collider collider = obj.collider;
			if(null != collider)
				collider.enabled = true;
		}
	}
}
