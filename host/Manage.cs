// The Manage screen as the lobby_manage scene holds it (part of the scene map): ManageMain with the owned characters'
// list, the party's three slots with the picked slot's character, the character info (on its own camera, with its
// buttons), the equip list with its set items (each on its own camera) and the level-up result; and the rows those
// lists make.
using StandIn;
using UnityEngine;
using static Prefabs;

public static class ManageParts
{
	// On ManageMain's template (Scenes' lobby_manage).
	public static void Main(GameObject go)
	{
		ManageMain main = go.GetComponent<ManageMain>();
		ManageCharacterList characters = main.characterList;

		// The owned characters: a card each; a touch opens its info.
		main.myCharacterList.prefab.transform.parent = null;
		main.myCharacterList.prefab = CharacterSlot();

		// The character info, hidden until a card is touched: its buttons send their Click* to it, the Run* to the list.
		GameObject info = Part(characters.infoCamera.gameObject, "characterInfo", typeof(MyCharacterInfo));
		MyCharacterInfo panel = info.GetComponent<MyCharacterInfo>();
		Prefabs.CharacterInfo(panel);
		Stars(panel.gradeGauge);
		Button(panel.selectBtn.gameObject, "ClickSelect", info);
		Button(panel.changeBtn.gameObject, "ClickSelect", info);
		Button(panel.unselectBtn.gameObject, "ClickUnselect", info);
		Button(Child(info, "levelUpBtn"), "ClickRandomLevelUp", info);
		Button(Child(info, "infoCloseButton"), "Close", info);
		Button(panel.ultimateEnchantBtn.gameObject, "RunUltimateEnchant", characters.gameObject);
		Button(Child(info, "enchantBtn"), "RunEnchant", characters.gameObject);
		Button(Child(info, "mixBtn"), "RunMix", characters.gameObject);
		Button(Child(info, "equipBtn"), "RunEquip", characters.gameObject);
		Button(Child(info, "sellBtn"), "RunSell", characters.gameObject);
		main.characterInfoUI.transform.parent = null;
		main.characterInfoUI = characters.infoCamera.gameObject;
		characters.infoCamera.gameObject.SetActive(false);

		// The party: slots 1 to 3 (the info's Select marks them, the slot touched takes the character); the picked
		// slot's character beside them, with its own level-up.
		GameObject party = panel.teamPanel.gameObject;
		party.transform.parent = go.transform;
		for (int i = 1; i <= 3; i++)
		{
			TagCharacterSlot slot = Part(party, "slot" + i, typeof(TagCharacterSlot)).GetComponent<TagCharacterSlot>();
			slot.slotIndex = i;
			Card(slot);
			// The card shows while the slot holds a character, the empty mark otherwise; the select mark when asked.
			Under(slot.baseSlotObject, slot.nameLabel, slot.levelLabel, slot.enchantLabel, slot.texture, slot.gradeGauge, slot.atkTypeIcons, slot.outlineSprite);
			slot.selectSlotObject.SetActive(false);
		}
		GameObject tag = Part(go, "tagCharacterInfo", typeof(TagCharacterInfo));
		TagCharacterInfo tagInfo = tag.GetComponent<TagCharacterInfo>();
		Under(tagInfo.infoSlot, tagInfo.levelLabel, tagInfo.nameLabel, tagInfo.gradeLabel, tagInfo.enchantLabel, tagInfo.hpLabel,
			tagInfo.atkLabel, tagInfo.defLabel, tagInfo.expGauge, tagInfo.expLabel, tagInfo.skillIcons);
		Prefabs.SkillIcons(tagInfo.skillIcons);
		Button(Child(tagInfo.infoSlot, "levelUpButton"), "ClickLevelUp", tag);
		tagInfo.levelUpPanel.transform.parent = null;
		tagInfo.levelUpPanel = main.levelUpPanel;

		// The level-up result: hidden; a touch closes it.
		main.levelUpPanel.gameObject.SetActive(false);

		// The equip list, on its camera (hidden until RunEquip): the owned items not worn, for the info's character; a
		// row's set button opens the set's items on their own camera.
		GameObject equip = characters.equipCamera.gameObject;
		GameObject equipPanel = Part(equip, "equipPanel", typeof(UIDraggablePanel));
		EquipmentList list = main.equipmentList;
		list.transform.parent = equipPanel.transform;
		list.gameObject.AddComponent<UIGrid>();
		list.characterList.transform.parent = null;
		list.characterList = characters;
		list.prefab.transform.parent = null;
		list.prefab = EquipmentRow();
		GameObject sets = list.setItemCamera.gameObject;
		sets.transform.parent = equip.transform;
		GameObject setPanel = Part(sets, "setItemPanel", typeof(UIDraggablePanel));
		GameObject setGrid = Part(setPanel, "setItemList", typeof(UIGrid), typeof(SetItemList));
		SetItemList setList = setGrid.GetComponent<SetItemList>();
		setList.setDesc.transform.parent = sets.transform;
		setList.equipmentList.transform.parent = null;
		setList.equipmentList = list;
		setList.prefab.transform.parent = null;
		setList.prefab = Engine.Build("SetItemListSlot", typeof(SetItemListSlot));
		Panel(Child(sets, "setCloseButton"), new GameObject[0], sets);
		sets.SetActive(false);
		Panel(Child(equip, "equipCloseButton"), new GameObject[0], equip);
		equip.SetActive(false);
	}

	// An owned character's card (the list's prefab): its picture, name, level, grade, attack type; a touch sends
	// ClickCharacter to the list.
	static GameObject CharacterSlot()
	{
		GameObject slot = Engine.Build("MyCharacterSlot", typeof(CharacterSlotBase));
		Card(slot.GetComponent<CharacterSlotBase>());
		slot.AddComponent<ClickMessageToParent>().methodName = "ClickCharacter";
		return slot;
	}

	// A card's grade stars and its attack type's icons (in AttackType order).
	static void Card(CharacterSlotBase card)
	{
		Stars(card.gradeGauge);
		UIAtkTypeIcons icons = card.atkTypeIcons;
		icons.icons = new UISprite[4];
		for (int i = 0; i < 4; i++)
			icons.icons[i] = Part(icons.gameObject, ((AttackType)i).ToString(), typeof(UISprite)).GetComponent<UISprite>();
	}

	internal static void Stars(UIImageGauge gauge)
	{
		for (int i = 1; i <= 6; i++)
			Part(gauge.gameObject, "star" + i, typeof(UISprite));
	}

	// An item's row: its texts; equip, sell and set send their Click* to it.
	static GameObject EquipmentRow()
	{
		GameObject row = Engine.Build("EquipmentListSlot", typeof(EquipmentListSlot));
		EquipmentListSlot slot = row.GetComponent<EquipmentListSlot>();
		Button(slot.equipButton.gameObject, "ClickEquip", row);
		Button(slot.sellButton.gameObject, "ClickSell", row);
		Button(slot.setButton.gameObject, "ClickSet", row);
		return row;
	}
}
