/*
 * Each public method sends its arguments through Write, so every event becomes one Debug.Log line
 * of the form "NMLog.<name> <values>". Nothing is kept or counted between calls.
 */
using UnityEngine;

/// <summary>
/// Play-log events. Nothing in the game reads them back; each is written to the log.
/// </summary>
public static class NMLog
{
	private static void Write(string name, params object[] values)
	{
		// Values are joined with single spaces using their ToString, so enums print as names and
		// bools as True or False. GameEnd(100, 3) logs "NMLog.GameEnd 100 3 0 0", and a method
		// with no values leaves a trailing space.
		Debug.Log("NMLog." + name + " " + string.Join(" ", values));
	}

	public static void Login() { Write("Login"); }
	public static void WithdrawCancel() { Write("WithdrawCancel"); }
	public static void GameStart(int cashBefore) { Write("GameStart", cashBefore); }
	/// <summary>
	/// a and b default to 0 and are always written, so every GameEnd line carries four values.
	/// </summary>
	public static void GameEnd(int coin, int count, int a = 0, int b = 0) { Write("GameEnd", coin, count, a, b); }
	public static void SurvivalPlay() { Write("SurvivalPlay"); }
	public static void SurvivalReward(REWARD_TYPE type, int count) { Write("SurvivalReward", type, count); }
	public static void SellChar(int csn, int weaponCount, int coin) { Write("SellChar", csn, weaponCount, coin); }
	public static void EquipItem(int csn, long weaponIsn, long armorIsn) { Write("EquipItem", csn, weaponIsn, armorIsn); }
	public static void SellItem(int coinGained, long isn, int itemId) { Write("SellItem", coinGained, isn, itemId); }
	public static void GetPickupFPoint(int amount) { Write("GetPickupFPoint", amount); }
	public static void GiftFPoint(long usn) { Write("GiftFPoint", usn); }
	public static void InviteFriend(string userid) { Write("InviteFriend", userid); }
	public static void MissionComplete(int missionId) { Write("MissionComplete", missionId); }
	public static void GetCoin(int coin, bool retry) { Write("GetCoin", coin, retry); }
	public static void GetItem(long isn, int itemId, bool retry) { Write("GetItem", isn, itemId, retry); }
	public static void GetChar(int csn, int ctype, bool retry) { Write("GetChar", csn, ctype, retry); }
	public static void BuyChar(int csn, int ctype, int price, ITEM_PRICE_TYPE priceType) { Write("BuyChar", csn, ctype, price, priceType); }
	public static void BuyItem(long isn, int itemType, int price, ITEM_PRICE_TYPE priceType) { Write("BuyItem", isn, itemType, price, priceType); }
	public static void BuyBooster(int shopId, int price) { Write("BuyBooster", shopId, price); }
	public static void BuyCoin(int shopId, int price) { Write("BuyCoin", shopId, price); }
	public static void BuyLife(int shopId, int price, ITEM_PRICE_TYPE priceType) { Write("BuyLife", shopId, price, priceType); }
}
