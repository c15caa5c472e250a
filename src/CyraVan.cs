using UnityEngine;

/// <summary>
/// Purchase logging. Nothing here reads it back, so each call only logs.
/// </summary>
public static class CyraVan
{
	public static void BuyCancel(int price, int error, string tid)
	{
		Debug.Log("CyraVan.BuyCancel " + price + " " + error + " " + tid);
	}

	public static void BuyCash(int itemNo, int price, string tid, string mac, bool bonus)
	{
		Debug.Log("CyraVan.BuyCash " + itemNo + " " + price + " " + tid + " " + bonus);
	}

	public static void GiftCash(long fusn, int itemNo, int price, string tid, string mac)
	{
		Debug.Log("CyraVan.GiftCash " + fusn + " " + itemNo + " " + price + " " + tid);
	}
}
