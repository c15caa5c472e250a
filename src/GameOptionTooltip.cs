/*
 * On click, shows a localized tooltip keyed by index (index 3 reads "OPTION3") just below the
 * parent; press, drag and scroll go on to the parent.
 */
using UnityEngine;

public class GameOptionTooltip : MonoBehaviour
{
	public int index;

	void Start()
	{
	}
	
	void OnClick()
	{
		Vector3 pos = transform.parent.localPosition;
		pos.y -= 10.0f;
		
		// world
		pos = transform.parent.parent.TransformPoint(pos);
		
		TooltipUI.Show(Localization.Localize("OPTION" + index), string.Empty, pos.x, pos.y, 0, TextAnchor.UpperLeft);
	}

	void OnPress(bool pressed)
	{
		transform.parent.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnDrag(Vector2 delta)
	{
		transform.parent.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnScroll(float delta)
	{
		transform.parent.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver);
	}
}
