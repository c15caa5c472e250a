using System;
using System.Net.Http;
using StandIn;
using UnityEngine;
using Xunit;

// The character table as the screens read it, over the data files shipped in src/Resources/text/data.
[Collection("Engine")]
public class TablesTests
{
	public TablesTests()
	{
		Engine.Reset();
	}

	[Fact]
	public void StatusAtALevelComesFromTheTableOfTheAttackType()
	{
		// Archer (id 2) attacks: statusAttack.txt level 3; past the last level the last row holds.
		sStatusData status = A.CharacterTable.GetStatus(1, 2, 3, CharacterType.Player, false);
		Assert.Equal(120, status.hp);
		Assert.Equal(20, status.atk);
		Assert.Equal(3, status.def);
		Assert.Equal(24, A.CharacterTable.GetStatus(1, 2, 99, CharacterType.Player, false).atk);
		// Knight (id 1) defends: statusDefense.txt level 1.
		Assert.Equal(150, A.CharacterTable.GetStatus(1, 1, 1, CharacterType.Player, false).hp);
	}

	[Fact]
	public void LevelFollowsTheCumulativeExp()
	{
		// levelUpGoldList.txt: level 2 starts at 100 exp, 3 at 250, 4 at 450, 5 (the cap) at 700.
		Assert.Equal(1, A.CharacterTable.GetLevelFromExp(0));
		Assert.Equal(1, A.CharacterTable.GetLevelFromExp(99));
		Assert.Equal(2, A.CharacterTable.GetLevelFromExp(100));
		Assert.Equal(3, A.CharacterTable.GetLevelFromExp(449));
		Assert.Equal(5, A.CharacterTable.GetLevelFromExp(700));
		Assert.Equal(5, A.CharacterTable.GetLevelFromExp(100000));
		Assert.Equal(5, A.CharacterTable.maxLevelCap);
		// The exp gauge of level 3 runs from where level 2 ends to where level 3 ends.
		Assert.Equal(250, A.CharacterTable.GetCharacterExp(2));
		Assert.Equal(450, A.CharacterTable.GetCharacterExp(3));
	}

	[Fact]
	public void SellPriceGoesByGrade()
	{
		// Mage (id 3) is grade 3; TB_M_CHAR_SELL_PRICE.txt pays 500 for grade 3; unknown ids pay nothing.
		Assert.Equal(3, A.CharacterTable.GetGrade(3));
		Assert.Equal(500, A.CharacterTable.GetSellPrice(3));
		Assert.Equal(0, A.CharacterTable.GetSellPrice(999));
	}

	// The cash shop popup as the stage result opens it (ShopPopupUI.instance.Show()): it asks the game server stand-in
	// for the shop events, then lists tab 5 of shopItemList.txt (USD prices are in cents).
	[Fact]
	public void CashShopListsTabFiveOfTheDataFile()
	{
		GameServer server = new GameServer();
		ServerInfo.url = "http://127.0.0.1:" + server.Start(0) + "/";
		try
		{
			string login = new HttpClient().GetStringAsync(ServerInfo.url + "login?userid=2001&img_url=&channelkey=2001&nick=Shopper&ver=1.00&platform=Android&isguest=true").Result;
			UserManager.instance.Clear();
			UserManager.instance.ParseLogin(Uri.UnescapeDataString(login));
			// The scene's overlays: the loading overlay (its camera) and the popup with its grid and slot prefab.
			Engine.Build("camera", typeof(UICamera)).transform.parent = Engine.Build("ProgressUI", typeof(ProgressUI)).transform;
			GameObject popup = Engine.Build("ShopPopupUI", typeof(ShopPopupUI));
			GameObject grid = Engine.Build("grid", typeof(UIGrid));
			grid.transform.parent = popup.transform;
			popup.GetComponent<ShopPopupUI>().prefab = SlotTemplate();

			ShopPopupUI.instance.Show();
			ShopItemSlot[] slots = new ShopItemSlot[0];
			for (int i = 0; i < 200 && slots.Length == 0; ++i)
			{
				System.Threading.Thread.Sleep(10);
				Engine.Step(0.02f);
				slots = grid.GetComponentsInChildren<ShopItemSlot>(true);
			}

			Assert.Equal(new[] { "Crystal x10", "Crystal x60" }, Array.ConvertAll(slots, s => s.nameLabel.text));
			Assert.Equal(new[] { "0.99", "4.99" }, Array.ConvertAll(slots, s => s.priceLabel.text));
		}
		finally
		{
			server.Stop();
		}
	}

	// A shop slot as its prefab is made: a name label per slot type and the bonus label in its own holder.
	static GameObject SlotTemplate()
	{
		GameObject slot = Engine.Build("ShopItemSlot", typeof(ShopItemSlot));
		ShopItemSlot s = slot.GetComponent<ShopItemSlot>();
		s.slotTypeObj = new[] { Engine.Build("normal", typeof(UILabel)), Engine.Build("card", typeof(UILabel)) };
		foreach (GameObject o in s.slotTypeObj)
			o.transform.parent = slot.transform;
		GameObject bonus = new GameObject("bonus");
		bonus.transform.parent = slot.transform;
		s.bonusLabel.transform.parent = bonus.transform;
		return slot;
	}
}
