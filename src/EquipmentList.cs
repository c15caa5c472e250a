using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The item list of the equip popup (Manage): one slot per owned item not equipped by any character, for
/// the character selected in characterList. The slots find this component on their parent.
/// </summary>
public class EquipmentList : MonoBehaviour
{
	public UICamera setItemCamera;
	public ManageCharacterList characterList;
	public GameObject prefab;
	public int setItemId;

	private List<GameObject> slots_ = new List<GameObject>();

	void Start()
	{
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_EQUIP, gameObject, "OnEquip");
	}

	void OnEnable()
	{
		UpdateList();
	}

	// An item was equipped or sold.
	void OnEquip(CustomEventObj evt)
	{
		UpdateList();
	}

	void UpdateList()
	{
		foreach (GameObject slot in slots_)
			Destroy(slot);
		slots_.Clear();

		foreach (InventoryData item in UserManager.instance.inventory)
		{
			if (IsEquipped(item.isn))
				continue;
			GameObject slot = NGUITools.AddChild(gameObject, prefab);
			slot.SendMessage("SetData", item);
			slots_.Add(slot);
		}
	}

	bool IsEquipped(long isn)
	{
		foreach (CharacterData data in UserManager.instance.myUser.character_list)
		{
			if (data.weapon_isn == isn || data.armor_isn == isn)
				return true;
		}
		return false;
	}

	// Tutorial step 612: equips the first item of the list.
	void EquipFirst()
	{
		if (slots_.Count > 0)
			slots_[0].SendMessage("ClickEquip");
	}
}
