/// <summary>
/// One shop entry of shopItemList.txt. A struct: the readers fill one value and add a copy per
/// entry.
/// </summary>
public struct ShopItemData
{
	public int id;
	public string name;
	public string desc;
	public string icon;
	public int price;
	public ITEM_PRICE_TYPE priceType;
	public string itemid;
	public int bonus_value;
	public int discounted_price;
	public int tabIdx;
	public SHOP_SLOT_TYPE slotType;
	public int characterId;
	public bool isGift;

	public void Clear()
	{
		this = default(ShopItemData);
	}
}
