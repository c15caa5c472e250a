/*
 * When enabled, fills a grid with the set's weapon and armor entries at the same position as the
 * chosen item, whose id is read from EquipmentList. When disabled, it clears the grid.
 */
using UnityEngine;

public class SetItemList : MonoBehaviour {

	public GameObject prefab;
	public EquipmentList equipmentList;
	public UILabel setDesc;

	void OnEnable() {
		int setItemId = equipmentList.setItemId;
		UpdateUI(setItemId);
	}
	
	void OnDisable() {
		GetComponent<UIGrid>().Clear();
	}
	
	void UpdateUI(int setItemId)
	{
		SetAbilData data = EquipDataManager.GetSetDataByEquip(setItemId);
		if(data == null) return;

		// The item's position in either list, where a match in armors overrides one in weapons.
		// For example, an item at weapons index 2 creates entries for weapons[2] and armors[2].
		int idx = -1;
		for(int i = 0; i < data.weapons.Count; ++i)
		{
			if(data.weapons[i] == setItemId) idx = i;
		}
		
		for(int i = 0; i < data.armors.Count; ++i)
		{
			if(data.armors[i] == setItemId) idx = i;
		}
		
		if(idx == -1)
		{
			return;
		}

		GameObject obj;

		obj = (GameObject)Instantiate(prefab);
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.SendMessage("SetData", data.weapons[idx]);

		obj = (GameObject)Instantiate(prefab);
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.SendMessage("SetData", data.armors[idx]);

		// Repositioning the grid and resetting the panel lays out the two new entries and returns
		// the scroll to its start position.
		GetComponent<UIGrid>().repositionNow = true;
		
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		panel.ResetPosition();

		// 진형 효과 서술
		setDesc.text = data.desc;
	}
}
