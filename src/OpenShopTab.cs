/*
 * Opens the shop on shopTab, triggered by a click or by activation depending on eventMethodName.
 * Guests get an error popup. Other users switch the lobby to the Shop scene, if a lobby exists,
 * and dispatch UI_OPEN_SHOP carrying the tab.
 */
using UnityEngine;

public class OpenShopTab : MonoBehaviour
{
	public SHOP_TAB shopTab = SHOP_TAB.GACHA;
	public string eventMethodName = "OnClick";
	
	void OnActivate(bool isActive)
	{
		if(isActive)
		{
			if("OnActivate" == eventMethodName)
				MoveToShop();
		}
	}
	
	void OnClick()
	{
		// An empty eventMethodName behaves the same as OnClick.
		if(string.Empty == eventMethodName || "OnClick" == eventMethodName)
			MoveToShop();
	}
	
	void MoveToShop()
	{
		if(UserManager.instance.myUser.isGuest)
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR19"), null, string.Empty);
			return;
		}
		
		if(null != LobbySceneBase.instance)
			LobbySceneBase.instance.SwitchScene(LobbyScene.Shop, false);
		
		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
		evt.arguments.Add("param", shopTab);
		SingletonMono<EventManager>.Instance.dispatchEvent(evt);
	}
}
