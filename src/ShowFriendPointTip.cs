/*
 * On click, takes the parent's local position moved 107 right and 20 down, converts it to world
 * space through the grandparent, and shows a localized tooltip there that closes after 3 seconds.
 */
using UnityEngine;

public class ShowFriendPointTip : MonoBehaviour {

	void OnClick()
    {
        Vector3 pos = transform.parent.localPosition;
        pos.x += 107;
        pos.y -= 20;
        pos = transform.parent.parent.TransformPoint(pos);
        TooltipUI.Show(Localization.Localize("LOBBY29"), string.Empty, pos.x, pos.y, 0, TextAnchor.UpperRight, 3);
    }
}
