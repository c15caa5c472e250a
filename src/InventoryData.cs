/// <summary>
/// One owned item; its equipment data and set come from the equipment table.
/// </summary>
public class InventoryData
{
	public long isn;
	public int item_id;

	public EquipData data
	{
		get { return EquipDataManager.GetEquipData(item_id); }
	}

	// null when the item belongs to no set
	public SetAbilData setData
	{
		get { return EquipDataManager.GetSetDataByEquip(item_id); }
	}
}
