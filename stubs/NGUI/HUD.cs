// Stands in for NGUI's HUD Text add-on: HUDText (floating texts), HUDRoot (their root object), UIFollowTarget.
using UnityEngine;

public class HUDText : MonoBehaviour
{
	// Nothing floats: there is no screen.
	public void Add(object value, Color color, float stayDuration)
	{
	}
}

public class HUDRoot : MonoBehaviour
{
	public static GameObject go;

	void Awake()
	{
		go = gameObject;
	}

	void OnDestroy()
	{
		if (go == gameObject)
			go = null;
	}
}

// Keeps a HUD widget over its target on screen; with no screen it only holds the target.
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
}
