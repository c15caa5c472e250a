using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The own-character list of the Manage screen: one slot (prefab, a CharacterSlotBase) per owned character,
/// rebuilt when shown and on UI_UPDATE (a level-up, a sale, a party change). A touch on a slot (its
/// ClickMessageToParent sends ClickCharacter with its transform) opens that character's info: UI_CLICK_CHARACTER
/// with "data" and "scene", which ManageCharacterList reads. Back needs nothing from it, as from ManageCharacterList.
/// </summary>
public class MyCharacterList : MonoBehaviour
{
	public GameObject prefab;

	private List<GameObject> slots_ = new List<GameObject>();

	void Start()
	{
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateList");
	}

	void OnEnable()
	{
		UpdateList();
	}

	void OnBack()
	{
	}

	void UpdateList()
	{
		foreach (GameObject slot in slots_)
			Destroy(slot);
		slots_.Clear();

		foreach (CharacterData data in UserManager.instance.myUser.character_list)
		{
			GameObject slot = NGUITools.AddChild(gameObject, prefab);
			slot.GetComponent<CharacterSlotBase>().data = data;
			slots_.Add(slot);
		}
	}

	void ClickCharacter(Transform slot)
	{
		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
		evt.arguments.Add("data", slot.GetComponent<CharacterSlotBase>().data);
		evt.arguments.Add("scene", LobbySceneBase.GetCurrentScene());
		SingletonMono<EventManager>.Instance.dispatchEvent(evt);
	}
}
