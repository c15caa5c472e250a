/*
 * Zooms the player camera in or out as the toggle changes, ignoring it while paused or without a
 * camera.
 */
using UnityEngine;

public class ToggleZoom : MonoBehaviour
{
	private void OnActivate(bool bActivate)
	{
		if (Time.timeScale <= 0.0f)
		{
			return;
		}

		if (null == PlayerTargetCamera.instance)
		{
			return;
		}
					
		if (bActivate)
		{
			PlayerTargetCamera.instance.ZoomIn();
		}
		else
		{
			PlayerTargetCamera.instance.ZoomOut();
		}
	}
}
