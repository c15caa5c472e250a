/*
 * A party slot that labels itself with slotIndex and shows the user's character in that slot, or
 * an empty placeholder. It re-reads the slot on each enable, and its highlight object doubles as
 * its selection state. On click it sends SelectCharacterSlot with its index to the MyPartyPanel on
 * its parent or grandparent.
 */
using UnityEngine;

public class TagCharacterSlot : CharacterSlotBase
{
	public GameObject baseSlotObject;
	public GameObject emptySlotObject;
	public GameObject selectSlotObject;
	
	public int slotIndex = 0;
	
	void Start()
	{
		labelObject.SetActive(true);
		SetLabelText(slotIndex.ToString());
	}
	
	void OnEnable()
	{
		UpdateUI();
	}
	
	protected override void UpdateUI()
	{
		data_ = UserManager.instance.GetSlotCharacterData(slotIndex);
				
		if(data_ == null)
		{
			baseSlotObject.SetActive(false);
			emptySlotObject.SetActive(true);
		}
		else
		{
			baseSlotObject.SetActive(true);
			emptySlotObject.SetActive(false);
			
			// The base drawing runs only when data_ is not null.
			base.UpdateUI();
		}
	}
	
	public bool IsSelected()
	{
		return selectSlotObject.activeSelf;
	}
	
	public void Select(bool bSelect)
	{
		selectSlotObject.SetActive(bSelect);
	}
	
	protected virtual void OnClick()
	{
		MyPartyPanel partyPanel = transform.parent.GetComponent<MyPartyPanel>();
		if(null == partyPanel)
			partyPanel = transform.parent.parent.GetComponent<MyPartyPanel>();
		
		if(null != partyPanel)
			partyPanel.SendMessage("SelectCharacterSlot", slotIndex);
	}
}
