/*
 * Turns horizontal drags into rotation of one character slot in a lobby character view, and finds
 * the first such view in the scene if none is assigned.
 */
using UnityEngine;

public class DragRotateModel : MonoBehaviour {

    public LobbyCharacterView targetView = null;
    public int slot = 1;

	// Use this for initialization
	void Awake () 
    {
        if(null == targetView)
        {
            targetView = FindObjectOfType(typeof(LobbyCharacterView)) as LobbyCharacterView;
        }
	}
	
    void OnDrag(Vector2 delta)
    {
        // Only the x part of the drag is used, so vertical movement has no effect.
        targetView.RotateDelta(slot, delta.x);
    }
}
