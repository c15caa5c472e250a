using LitJson;
using UnityEngine;

/// <summary>
/// The player's three party slots (TagCharacterSlot children). Tapping a slot selects it and tells the screen
/// (UI_SELECT_CHARACTER_SLOT with "slotIndex" and "data"). A character info's Select shows the slots' select
/// marks; the slot then tapped takes that character ("selectchar" request). On a party change (UI_PARTY_CHANGED, as the
/// server answered it) the slots and the picked slot's character follow.
/// </summary>
public class MyPartyPanel : MonoBehaviour
{
	// The character waiting for a slot (0: none).
	private int selectCsn_;
	// The slot last tapped (0: none).
	private int slotIndex_;

	void Start()
	{
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_PARTY_CHANGED, gameObject, "UpdateParty");
	}

	public void UnselectCharacterSlot()
	{
		HideSelectButtons();
	}

	void SelectCharacterSlot(int slotIndex)
	{
		slotIndex_ = slotIndex;
		if (selectCsn_ != 0)
		{
			// The slot's character is told once the server has answered (UpdateParty).
			SendSelect(selectCsn_, slotIndex);
			HideSelectButtons();
			return;
		}

		foreach (TagCharacterSlot slot in GetComponentsInChildren<TagCharacterSlot>())
			slot.Select(slot.slotIndex == slotIndex);
		SendSlot(slotIndex);
	}

	void UpdateParty()
	{
		foreach (TagCharacterSlot slot in GetComponentsInChildren<TagCharacterSlot>())
			slot.SetData(UserManager.instance.GetSlotCharacterData(slot.slotIndex));
		if (slotIndex_ != 0)
			SendSlot(slotIndex_);
	}

	void SendSlot(int slotIndex)
	{
		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_SELECT_CHARACTER_SLOT);
		evt.arguments.Add("slotIndex", slotIndex);
		evt.arguments.Add("data", UserManager.instance.GetSlotCharacterData(slotIndex));
		SingletonMono<EventManager>.Instance.dispatchEvent(evt);
	}

	void HideSelectButtons()
	{
		selectCsn_ = 0;
		foreach (TagCharacterSlot slot in GetComponentsInChildren<TagCharacterSlot>())
			slot.Select(false);
	}

	void ClickSelectCharacter(int csn)
	{
		selectCsn_ = csn;
		foreach (TagCharacterSlot slot in GetComponentsInChildren<TagCharacterSlot>())
			slot.Select(true);
	}

	/// <summary>
	/// Empties the character's slot (the first slot is never emptied).
	/// </summary>
	void ClickUnselectCharacter(int csn)
	{
		SendSelect(0, csn == UserManager.instance.myUser.slot2csn ? 2 : 3);
	}

	/// <summary>
	/// Puts csn into the slot; if it held another slot, the two swap.
	/// </summary>
	private void SendSelect(int csn, int slotIndex)
	{
		UserData user = UserManager.instance.myUser;
		int[] slots = new int[] { 0, user.csn, user.slot2csn, user.slot3csn };
		for (int i = 1; i <= 3; i++)
		{
			if (csn != 0 && slots[i] == csn)
				slots[i] = slots[slotIndex];
		}
		slots[slotIndex] = csn;

		string url = "selectchar?sid=" + user.sid;
		url += "&csn=" + slots[1];
		url += "&slot2csn=" + slots[2];
		url += "&slot3csn=" + slots[3];
		WWWUtil.instance.Get(url, gameObject, "onSuccessSelect", "LoadTitle");
	}

	void onSuccessSelect(string text)
	{
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "csn"))
				UserManager.instance.myUser.csn = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "slot2csn"))
				UserManager.instance.myUser.slot2csn = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "slot3csn"))
				UserManager.instance.myUser.slot3csn = JsonUtil.GetValueInt(reader);
		}

		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_PARTY_CHANGED));
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
	}
}
