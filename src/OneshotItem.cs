using UnityEngine;

/// <summary>
/// A one-shot item's checkbox on the Ready screen (under ReadyMain.oneShotItemRoot, Checkbox1..6): checked, the item
/// is bought with the next start (SharedData.itemInfo, "&amp;itemid=n"); the coins must pay for every item checked.
/// </summary>
public class OneshotItem : MonoBehaviour
{
	public ONESHOT_ITEM_TYPE itemType;

	void OnEnable()
	{
		// The items kept from the last start (LobbyMain's replay) show checked.
		GetComponent<UICustomCheckbox>().isChecked = SharedData.CheckItemInfo(itemType);
	}

	void OnActivate(bool isChecked)
	{
		if (isChecked == SharedData.CheckItemInfo(itemType))
			return;

		if (isChecked && SharedData.GetOneshotItemPrice() + CommonData.oneshotItemCoin > UserManager.instance.myUser.coin)
		{
			GetComponent<UICustomCheckbox>().isChecked = false;
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP1"), gameObject, "MoveToCoinShop");
			return;
		}

		SharedData.SetItemInfo(itemType, isChecked);
	}

	/// <summary>
	/// Leaving the Ready screen puts the item back.
	/// </summary>
	void OnBack()
	{
		GetComponent<UICustomCheckbox>().isChecked = false;
	}
}
