using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The shop through the host's scene map (lobby_shop: ShopMain, ShopItemList building its ShopItemSlots) in the lobby,
// against the stand-in servers, on the lobby's fixture (a returning user: 3000 coins, 50 gems, 3 characters).
[Collection("Engine")]
public class ShopTests : IDisposable
{
	readonly LobbyTests lobby = new LobbyTests();
	ShopItemList list;

	public void Dispose()
	{
		lobby.Dispose();
	}

	// Into the lobby from the title; the shop-event popups of the given kinds were already seen today.
	void EnterLobby(params string[] seenToday)
	{
		lobby.SignInReturning("3001", "Shopper");
		SharedData.isEnteredFromTitle = true;
		foreach (string key in seenToday)
			PlayerPrefs.SetString(key, DateTime.Today.Ticks.ToString());
		lobby.EnterLobby();
	}

	// The shop opened on a tab as OpenShopTab does, or a tab clicked; until the list shows these items.
	void Open(SHOP_TAB tab, string items, bool click = false)
	{
		if (click)
			GameRun.Click("tabs/tab" + (int)tab);
		else
		{
			GameObject button = new GameObject("shopButton");
			button.AddComponent<OpenShopTab>().shopTab = tab;
			UICamera.Click(button);
		}
		list = (ShopItemList)UnityEngine.Object.FindObjectOfType(typeof(ShopItemList));
		lobby.Until(() => string.Join(", ", Slots().Select(s => s.nameLabel.text)) == items);
	}

	ShopItemSlot[] Slots()
	{
		return list.GetComponentsInChildren<ShopItemSlot>();
	}

	// The buy button of the (first) item of that name.
	void Buy(string name)
	{
		Buy(Slots().First(s => s.nameLabel.text == name));
	}

	static void Buy(ShopItemSlot slot)
	{
		Assert.True(UICamera.Click(slot.GetComponentInChildren<ClickMessageToParent>().gameObject));
	}

	static UserData Me
	{
		get { return UserManager.instance.myUser; }
	}

	static string Popup
	{
		get { return PopupUI.instance.rootCamera.gameObject.activeSelf ? PopupUI.instance.msgLabel.Text : null; }
	}

	[Fact]
	public void ACoinGachaBoughtFromTheListLowersTheCoinsAndAddsTheCharacter()
	{
		EnterLobby("ShopBuyEventDate");
		Open(SHOP_TAB.GACHA, "Premium Gacha, Normal Gacha, Friend Gacha, Mage");
		// The first purchase's offer comes with the shop.
		lobby.Until(() => LobbyMain.instance.shopBuyEvent.okBtn.gameObject.activeInHierarchy);
		GameRun.Click("okBtn");

		Buy("Normal Gacha");
		RewardCharacterUI gacha = RewardCharacterUI.instance;
		Assert.Equal("1000", gacha.priceInfo.priceLabel.text);
		GameRun.Click("RewardCharacterUI(Clone)/rootCamera/buyButton");
		lobby.Until(() => Me.coin == 2000 && Me.character_list.Count == 4);
		CharacterData got = Me.character_list[3];
		Assert.InRange(A.CharacterTable.GetGrade(got.character), 1, 4);
		Assert.Equal(A.CharacterTable.GetName(got.character), gacha.gachaNameLabel.text);
		lobby.Until(() => ((ShopMain)UnityEngine.Object.FindObjectOfType(typeof(ShopMain))).coinLabel.text == "2,000");
	}

	[Fact]
	public void ACharacterCardSpendsTheGemsThenAGachaThatCannotBeAffordedShowsTheShortfallAndLeadsToTheGemTab()
	{
		EnterLobby("ShopBuyEventDate", "FirstBuyDate");
		Open(SHOP_TAB.GACHA, "Premium Gacha, Normal Gacha, Friend Gacha, Mage");
		Buy("Mage");
		Assert.Equal("LV1[FFFFFF] Mage", CharacterBuyPopupUI.instance.nameLabel.text);
		GameRun.Click("CharacterBuyPopupUI(Clone)/rootCamera/onPressOkButton");
		lobby.Until(() => Me.cash == 0 && Me.character_list.Count == 4);
		Assert.Equal(3, Me.character_list[3].character);
		Assert.Equal("Mage", RewardCharacterUI.instance.gachaNameLabel.text);
		GameRun.Click("RewardCharacterUI(Clone)/rootCamera/okButton");

		// The gacha's price is checked when it is confirmed: 30 gems are missing; nothing is sent.
		Buy("Premium Gacha");
		GameRun.Click("RewardCharacterUI(Clone)/rootCamera/buyButton");
		Assert.False(RewardCharacterUI.instance.gameObject.activeSelf);
		Assert.Equal(Localization.Localize("SHOP3"), Popup);
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");
		Open(SHOP_TAB.CASH, "Crystal x10, Crystal x60, Crystal x10, Crystal x60");
		Assert.Equal(4, Me.character_list.Count);
	}

	[Fact]
	public void TheFriendPointGachaNeedsFriendPointsAndTheFriendsPointsPickedUpBuyACharacter()
	{
		EnterLobby("ShopBuyEventDate", "FirstBuyDate");
		lobby.Until(() => LobbyMain.instance.friendShipRewardPanel.activeSelf);
		Open(SHOP_TAB.GACHA, "Premium Gacha, Normal Gacha, Friend Gacha, Mage");
		// No friend points yet: the confirm shows the shortfall and nothing is sent.
		Buy("Friend Gacha");
		Assert.Equal("10", RewardCharacterUI.instance.priceInfo.priceLabel.text);
		GameRun.Click("RewardCharacterUI(Clone)/rootCamera/buyButton");
		Assert.Equal(Localization.Localize("SHOP4"), Popup);
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");
		Assert.Equal(3, Me.character_list.Count);

		// The friend's 10 points picked up in the lobby buy it: the label drops by the price, a character of grade 1 to 4.
		GameRun.Click("ShopMain/backButton");
		GameRun.Click("pickupButton");
		lobby.Until(() => Me.friendship == 10);
		Open(SHOP_TAB.GACHA, "Premium Gacha, Normal Gacha, Friend Gacha, Mage");
		ShopMain shop = (ShopMain)UnityEngine.Object.FindObjectOfType(typeof(ShopMain));
		Assert.Equal("10/1000", shop.friendPointLabel.text);
		Buy("Friend Gacha");
		GameRun.Click("RewardCharacterUI(Clone)/rootCamera/buyButton");
		lobby.Until(() => Me.character_list.Count == 4 && shop.friendPointLabel.text == "0/1000");
		Assert.InRange(A.CharacterTable.GetGrade(Me.character_list[3].character), 1, 4);
	}

	[Fact]
	public void TheServersDiscountsAndBonusesAreMergedIntoTheTabsAndTheDiscountIsCharged()
	{
		lobby.server.world.shop.First(e => e.tab == 1 && e.id == 1).sale_price = 20;
		lobby.server.world.shop.First(e => e.tab == 3 && e.id == 21).sale_bonus = 500;
		EnterLobby("ShopBuyEventDate", "FirstBuyDate");
		Open(SHOP_TAB.GACHA, "Premium Gacha, Normal Gacha, Friend Gacha, Mage");
		ShopItemSlot premium = Slots()[0], normal = Slots()[1];
		Assert.True(premium.discount[1].activeSelf && !normal.discount[1].activeSelf);
		Assert.Equal("20", premium.discount[1].GetComponent<UILabel>().text);
		Assert.Equal("30", premium.priceLabel.text);

		// The gacha shows the discounted price (a price without discount: the list price), and charges it.
		Buy("Premium Gacha");
		Assert.Equal("20", RewardCharacterUI.instance.priceInfo.priceLabel.text);
		GameRun.Click("RewardCharacterUI(Clone)/rootCamera/buyButton");
		lobby.Until(() => Me.cash == 30 && Me.character_list.Count == 4);
		Assert.InRange(A.CharacterTable.GetGrade(Me.character_list[3].character), 2, 6);
		GameRun.Click("RewardCharacterUI(Clone)/rootCamera/okButton");

		// The bonus shows on its item only, and comes with it: 1000 gold + 500.
		Open(SHOP_TAB.COIN, "Gold x1000, Gold x6000, Lucky Box", true);
		Assert.Equal("+500", Slots()[0].bonusLabel.text);
		Assert.True(Slots()[0].bonusLabel.gameObject.activeInHierarchy && !Slots()[1].bonusLabel.gameObject.activeInHierarchy);
		Buy("Gold x1000");
		Assert.Equal(string.Format(Localization.Localize("SHOP7"), "Gold x1000"), Popup);
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");
		lobby.Until(() => Me.coin == 4500 && Me.cash == 20);
	}

	[Fact]
	public void TheLuckyBoxGivesOneRewardADay()
	{
		EnterLobby("ShopBuyEventDate", "FirstBuyDate");
		Open(SHOP_TAB.COIN, "Gold x1000, Gold x6000, Lucky Box");
		Buy("Lucky Box");
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");
		// One of friend points, gems, a key or coins (500 of them): paid with 500 coins.
		lobby.Until(() => RewardItemUI.instance.countLabel.text != string.Empty);
		Assert.Equal(Localization.Localize("REWARDNAME10_1"), RewardItemUI.instance.titleLabel.text);
		Assert.Contains(Me.coin, new[] { 2500, 3000 });
		GameRun.Click("RewardItemUI(Clone)/rootCamera/closeButton");
		Buy("Lucky Box");
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");
		lobby.Until(() => Popup == Localization.Localize("ERROR38"));
		Assert.Contains(Me.coin, new[] { 2500, 3000 });
	}

	[Fact]
	public void StorePurchasesFromTheLobbysOfferTheGemTabAndAGiftEndUnpaidWithNothingCredited()
	{
		EnterLobby("FirstBuyDate");
		// The lobby's offer (store product 1001, with its bonus; it comes after the friend points' pickup): the store
		// does not take the payment.
		lobby.Until(() => LobbyMain.instance.friendShipRewardPanel.activeSelf);
		GameRun.Click("pickupButton");
		ShopBuyEvent offer = LobbyMain.instance.shopBuyEvent;
		lobby.Until(() => offer.buyBtn.gameObject.activeInHierarchy && !ProgressUI.IsVisible());
		GameRun.Click("buyBtn");
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");
		lobby.Until(() => Popup == Localization.Localize("SHOP9"));
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");

		// The special offer's button opens the gem tab (each product also as a gift); its product ends the same way.
		GameRun.Click("closeBtn");
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");
		GameRun.Click("shopBtn");
		Open(SHOP_TAB.CASH, "Crystal x10, Crystal x60, Crystal x10, Crystal x60");
		Assert.Equal("4.99", Slots()[1].priceLabel.text);
		Buy("Crystal x60");
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");
		lobby.Until(() => Popup == Localization.Localize("SHOP9"));
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");

		// And a gift to a friend who plays (a Kakao friend): the friend is picked from the list, the gift confirmed.
		UserManager.instance.ParseFriends("[{\"userid\":\"93001\",\"name\":\"Friend\",\"profile_image_url\":\"\",\"channelkey\":\"93001\"}]");
		UserManager.instance.ParseFriendList(lobby.Ask("friendlist?sid=" + Me.sid + "&fid=93001"));
		Assert.True(Slots()[2].giftSprite.gameObject.activeSelf && !Slots()[0].giftSprite.gameObject.activeSelf);
		Buy(Slots()[2]);
		lobby.Until(() => GameRun.Find("GiftFriendListSlot(Clone)") != null);
		Assert.Equal("Friend", GameRun.Find("GiftFriendListSlot(Clone)").GetComponent<GiftFriendListSlot>().nameLabel.Text);
		GameRun.Click("GiftFriendListSlot(Clone)/giftButton");
		Assert.Equal(string.Format(Localization.Localize("SHOP11"), "Friend", "Crystal x10"), Popup);
		GameRun.Click("PopupUI(Clone)/rootCamera/okButton");
		lobby.Until(() => Popup == Localization.Localize("SHOP9"));

		Assert.False(ProgressUI.IsVisible());
		Assert.Equal(50, Me.cash);
		Assert.Equal(3, Me.character_list.Count);
		Assert.Contains("\"cash\":50", lobby.Ask("billingverify?sid=" + Me.sid + "&storetype=googleplay&purchases="));
	}
}
