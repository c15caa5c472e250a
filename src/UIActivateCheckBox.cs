using UnityEngine;

/// <summary>
/// Attach to a checkbox sprite with collider. Use when multiple radio buttons need to function along with a draggable list.
/// When the checkbox is activated, 'method' is sent to eventListener with 'param' as its argument.
/// Press, drag and scroll events are forwarded to draggableListener, if set.
/// </summary>
public class UIActivateCheckBox : MonoBehaviour {

#region Required set up data
public GameObject eventListener;
public UIDragPanelContents draggableListener;
public string method;
public int param;
#endregion
 
	
void OnActivate (bool isActivate)
{
	if (isActivate) // if checkbox is activated
	{ 
		// Fires only on activation, so a radio group notifies once per selection; the receiver
		// needs no handler thanks to DontRequireReceiver.
		eventListener.SendMessage (method, param, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// NGUI delivers input to this collider, so without forwarding the list would not drag when a press
/// starts on a checkbox.
/// </summary>
void OnPress (bool pressed)
{
	if(draggableListener != null)
	{
		draggableListener.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);	
		 
	}
}

void OnDrag (Vector2 delta)
{
	if(draggableListener != null)
		draggableListener.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);	
	
}


void OnScroll (float delta)
{
	if(draggableListener != null)
		draggableListener.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver);	
	
}

}
