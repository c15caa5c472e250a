/*
 * One entry in the set view. SetData stores an equipment id, and the icon and labels are filled
 * from EquipDataManager the first time the entry becomes visible.
 */
using UnityEngine;

public class SetItemListSlot : MonoBehaviour {

	public UITexture iconTexture;
	public UILabel gradeLabel;
	public UILabel nameLabel;
	public UILabel descLabel;

	private int itemId_ = 0;
	/// <summary>
	/// The entry is built once, so a later SetData does not redraw it.
	/// </summary>
	private bool isInit_ = false;
	
	void OnVisible(bool visible)
	{
		if(isInit_) return;
		if(visible) UpdateUI();
	}
	
	private void UpdateUI()
	{
		isInit_ = true;

		EquipData data = EquipDataManager.GetEquipData(itemId_);
		
		// data를 이용한 UI 갱신..
		iconTexture.mainTexture = AssetBundleLoader.Load(data.iconpath, typeof(Texture)) as Texture; 
		gradeLabel.text = "X" + data.grade;
		nameLabel.text = data.name; 
		descLabel.text = data.desc;
	}
	
	// on CreateListSlot message
	private void SetData(int itemId)
	{
		itemId_ = itemId;
	}
}
