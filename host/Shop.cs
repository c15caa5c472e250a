// The shop screen as the lobby_shop scene holds it (part of the scene map): ShopMain's tabs, the item list of the
// open tab, the friends a gift goes to and the store picker.
using System;
using StandIn;
using UnityEngine;
using static Prefabs;

public static class ShopParts
{
	// On ShopMain's template (Scenes' lobby_shop). The tabs: checkbox i opens tab i + 1 of the list (ClickShopTab on
	// activation), one checked at a time. The list: a grid of shop slots in a draggable panel. The gift friends (a
	// grid of friend rows whose button sends ClickGift) and the store picker, each on its own camera, hidden.
	public static void Main(GameObject go)
	{
		GameObject panel = Child(go, "itemPanel");
		panel.AddComponent<UIDraggablePanel>();
		GameObject grid = Part(panel, "itemList", typeof(UIGrid), typeof(ShopItemList));
		ShopItemList list = grid.GetComponent<ShopItemList>();
		list.prefab.transform.parent = null;
		list.prefab = Prefabs.ShopSlot();

		GameObject tabs = Child(go, "tabs");
		list.checkBoxes = new UICustomCheckbox[5];
		for (int i = 0; i < list.checkBoxes.Length; i++)
		{
			GameObject tab = Child(tabs, "tab" + (i + 1));
			ClickShopTab click = tab.AddComponent<ClickShopTab>();
			click.shopTab = (SHOP_TAB)(i + 1);
			click.eventListener = grid;
			list.checkBoxes[i] = tab.AddComponent<UICustomCheckbox>();
			list.checkBoxes[i].radioButtonRoot = tabs.transform;
		}

		GameObject gifts = list.giftFriendListCamera.gameObject;
		gifts.transform.parent = go.transform;
		GameObject friends = Part(gifts, "giftFriendList", typeof(UICustomGrid), typeof(GiftFriendList));
		GiftFriendList giftList = friends.GetComponent<GiftFriendList>();
		giftList.shopItemList.transform.parent = null;
		giftList.shopItemList = list;
		giftList.prefab.transform.parent = null;
		GameObject row = Engine.Build("GiftFriendListSlot", typeof(GiftFriendListSlot));
		Button(Child(row, "giftButton"), "ClickGift", row);
		giftList.prefab = row;
		Child(gifts, "closeButton").AddComponent<ClickToOpenPanel>().closeObjectList = new GameObject[] { gifts };
		gifts.SetActive(false);

		GameObject stores = list.storeSelectCamera.gameObject;
		stores.transform.parent = go.transform;
		Button(Child(stores, "googleplayButton"), "ClickGooglePlay", grid);
		Button(Child(stores, "cayenneButton"), "ClickCayenne", grid);
		stores.SetActive(false);
	}
}
