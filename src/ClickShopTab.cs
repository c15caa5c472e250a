/*
 * When activated, sends ClickTab with this tab's shopTab to eventListener, and no receiver is
 * required.
 */
using UnityEngine;

public class ClickShopTab : MonoBehaviour
{
	public SHOP_TAB shopTab = SHOP_TAB.GACHA;
	public GameObject eventListener;
	
	void OnActivate(bool isActive)
	{
		if(isActive)
		{
			eventListener.SendMessage("ClickTab", shopTab, SendMessageOptions.DontRequireReceiver);
		}
	}
}
