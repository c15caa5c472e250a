/*
 * Switches off collision on the given UI camera while this object is enabled and switches it back
 * on when disabled, so input on that layer is blocked in between.
 */
using UnityEngine;

public class ToggleLayerCollision : MonoBehaviour {
    public UICamera layerCamera;

	void OnEnable () 
    {
        if(null != layerCamera)
        {
            layerCamera.EnableCollision(false);
        }
	}
	
    void OnDisable()
    {
        if(null != layerCamera)
        {
            layerCamera.EnableCollision(true);
        }
    }
}
