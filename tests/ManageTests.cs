using System;
using System.Linq;
using LitJson;
using StandIn;
using UnityEngine;
using Xunit;

// The Manage screen through the host's scene map (lobby_manage: ManageMain, its character list and info, the party
// slots, the equip list) in the lobby, against the stand-in servers, on the lobby's fixture (a returning user: 3000
// coins, 50 gems, the characters 1 Knight, 2 Archer, 3 Mage in the party, an Iron Sword).
[Collection("Engine")]
public class ManageTests : IDisposable
{
	readonly LobbyTests lobby = new LobbyTests();

	public void Dispose()
	{
		lobby.Dispose();
	}

	static UserData Me
	{
		get { return UserManager.instance.myUser; }
	}

	// From the lobby's Main screen to Manage, until the list shows the user's characters.
	void EnterManage(string userid)
	{
		lobby.SignInReturning(userid, "Manager");
		SharedData.isEnteredFromTitle = false;
		lobby.EnterLobby();
		GameRun.Click("manageButton");
		lobby.Until(() => Cards().Length == Me.character_list.Count);
	}

	static CharacterSlotBase[] Cards()
	{
		return GameRun.Find("myCharacterList").GetComponentsInChildren<CharacterSlotBase>();
	}

	// The card of that character touched, until its info shows it.
	MyCharacterInfo Open(int character)
	{
		Assert.True(UICamera.Click(Cards().First(c => c.data.character == character).gameObject));
		MyCharacterInfo info = (MyCharacterInfo)UnityEngine.Object.FindObjectOfType(typeof(MyCharacterInfo));
		Engine.Step(0.05f); // the info fills itself in its next frame
		lobby.Until(() => info != null && info.nameLabel.text.EndsWith(A.CharacterTable.GetName(character)));
		return info;
	}

	// What the server keeps: the user's next sign-in.
	JsonData Login(string userid)
	{
		return JsonMapper.ToObject(lobby.Ask("login?userid=" + userid + "&img_url=&channelkey=" + userid + "&ver=1.00&platform=Android&isguest=true"));
	}

	[Fact]
	public void TheListShowsTheCharactersAPartyChangeIsSavedAnItemIsWornAndASaleAddsThePrice()
	{
		EnterManage("5001");
		Assert.Equal(new[] { "Knight", "Archer", "Mage" }, Cards().Select(c => c.nameLabel.text));

		// The Mage's info: out of the party (slot 3 emptied, kept by the server).
		MyCharacterInfo info = Open(3);
		int mage = info.data.csn;
		GameRun.Click("unselectBtn");
		lobby.Until(() => Me.slot3csn == 0);
		Assert.NotNull(GameRun.Find("slot3/emptySlotObject"));

		// Its weapon: the Iron Sword from the equip list.
		info = Open(3);
		GameRun.Click("equipBtn");
		lobby.Until(() => Label("EquipmentListSlot(Clone)/nameLabel") == "Iron Sword");
		GameRun.Click("EquipmentListSlot(Clone)/equipButton");
		lobby.Until(() => info.data.weaponId == 1001 && GameRun.Find("EquipmentListSlot(Clone)") == null);
		Assert.Equal(1f, info.weaponSlot.iconTexture.alpha);
		GameRun.Click("equipCloseButton");

		// Sold: 500 coins (grade 3), gone from the list and from the server with its sword.
		GameRun.Click("sellBtn");
		Assert.Equal(string.Format(Localization.Localize("LOBBY10"), 3, 500), PopupUI.instance.msgLabel.Text);
		GameRun.Click("okButton");
		lobby.Until(() => Cards().Length == 2);
		Assert.Equal(3500, Me.coin);
		Assert.Equal("3,500", Main().coinLabel.text);
		Assert.Null(UserManager.instance.GetCharCsn(mage));

		// The Archer to slot 1 (its info's change, then the slot): the Knight takes its slot 2.
		int knight = Me.csn, archer = Me.slot2csn;
		Open(2);
		GameRun.Click("changeBtn");
		GameRun.Click("slot1");
		lobby.Until(() => Me.csn == archer && Me.slot2csn == knight);
		Assert.Equal("Archer", Label("slot1/baseSlotObject/nameLabel"));
		JsonData user = Login("5001");
		Assert.Equal(new[] { archer, knight, 0 }, new[] { (int)user["csn"], (int)user["slot2csn"], (int)user["slot3csn"] });
		Assert.Equal(3500, (int)user["coin"]);
		Assert.Equal(2, user["character_list"].Count);
		Assert.Equal(0, user["item_list"].Count);
	}

	[Fact]
	public void TheCardsTheInfoAndThePartySlotShowTheLevelsStatusFromTheTablesAndALevelUpRaisesIt()
	{
		EnterManage("5002");
		// The Archer's card: level 1, grade 2, attack type Attack.
		CharacterSlotBase card = Cards().First(c => c.data.character == 2);
		Assert.Equal("LV1", card.levelLabel.text);
		Assert.Equal(2, Shown(card.gradeGauge));
		Assert.Equal(new[] { "Attack" }, card.atkTypeIcons.icons.Where(i => i.gameObject.activeSelf).Select(i => i.name));

		// Its info: the row of level 1 in statusAttack.txt, no exp yet, its one skill; party slot 2 shows the same.
		MyCharacterInfo info = Open(2);
		Assert.Equal("[EEAC4D]LV1[FFFFFF] Archer", info.nameLabel.text);
		Assert.Equal("Attack", info.atkTypeLabel.text);
		Assert.Equal("100 16 2", info.hpLabel.text + " " + info.atkLabel.text + " " + info.defLabel.text);
		Assert.Equal(2, Shown(info.gradeGauge));
		Assert.Equal("0%", info.expLabel.text);
		Assert.Equal(1, info.skillIcons.GetComponentsInChildren<MyCharacterSkillIcon>().Length);
		GameRun.Click("slot2");
		TagCharacterInfo tag = GameRun.Find("tagCharacterInfo").GetComponent<TagCharacterInfo>();
		Assert.Equal("Archer X2 100 16 2", tag.nameLabel.text + " " + tag.gradeLabel.text + " " + tag.hpLabel.text + " " + tag.atkLabel.text + " " + tag.defLabel.text);

		// A random level-up for 30 gems: 1 to 3 levels up, the new level's row (hp +10, atk +2 a level).
		GameRun.Click("levelUpBtn");
		Assert.Equal(string.Format(Localization.Localize("LOBBY7"), 30), PopupUI.instance.msgLabel.Text);
		GameRun.Click("okButton");
		MyCharacterLevelUpPanel result = Main().levelUpPanel;
		lobby.Until(() => result.gameObject.activeSelf);
		int level = info.data.level;
		Assert.InRange(level, 2, 4);
		Assert.Equal("LV1 > LV" + level, result.levelLabel.text);
		Assert.Equal(20, Me.cash);
		Assert.Equal((100 + 10 * (level - 1)) + " " + (16 + 2 * (level - 1)), info.hpLabel.text + " " + info.atkLabel.text);
		Assert.Equal("[EEAC4D]LV" + level, tag.levelLabel.text);
		GameRun.Click("levelUpPanel");
		Assert.False(result.gameObject.activeSelf);

		// At the cap the gauge shows MAX and no level-up is offered.
		info.data.exp = A.CharacterTable.GetCharacterExp(A.CharacterTable.maxLevelCap - 1);
		GameRun.Click("infoCloseButton");
		info = Open(2);
		Assert.Equal("MAX", info.expLabel.text);
		GameRun.Click("levelUpBtn");
		Assert.Equal(Localization.Localize("ERROR12"), PopupUI.instance.msgLabel.Text);
		GameRun.Click("okButton");

		// Short of gems: the cash shop is offered instead.
		GameRun.Click("infoCloseButton");
		Open(1);
		GameRun.Click("levelUpBtn");
		GameRun.Click("okButton");
		Assert.Equal(Localization.Localize("SHOP3"), PopupUI.instance.msgLabel.Text);
		GameRun.Click("okButton");
		lobby.Until(() => LobbySceneBase.IsCurrentScene(LobbyScene.Shop));
		Assert.Equal(20, Me.cash);
	}

	[Fact]
	public void APartyCharacterIsNotSoldAnItemSoldFromTheEquipListPaysItsPriceAndEnchantTakesTheCharacter()
	{
		EnterManage("5003");
		Open(1);
		GameRun.Click("sellBtn");
		Assert.Equal(Localization.Localize("ERROR17"), PopupUI.instance.msgLabel.Text);
		GameRun.Click("okButton");
		Assert.Equal(3, Cards().Length);

		// The Iron Sword's set: the sword and the armor of the Iron Set.
		GameRun.Click("equipBtn");
		lobby.Until(() => Label("EquipmentListSlot(Clone)/nameLabel") == "Iron Sword");
		GameRun.Click("EquipmentListSlot(Clone)/setButton");
		lobby.Until(() => string.Join(", ", GameRun.Find("setItemList").GetComponentsInChildren<SetItemListSlot>().Select(s => s.nameLabel.text)) == "Iron Sword, Iron Armor");
		Assert.Equal(EquipDataManager.GetSetData(1).desc, Label("setItemCamera/setDesc"));
		GameRun.Click("setCloseButton");

		// Sold for its price, 100 coins: gone from the list and from the server.
		GameRun.Click("EquipmentListSlot(Clone)/sellButton");
		Assert.Equal(string.Format(Localization.Localize("LOBBY10"), "Iron Sword", 100), PopupUI.instance.msgLabel.Text);
		GameRun.Click("okButton");
		lobby.Until(() => UserManager.instance.inventory.Count == 0 && GameRun.Find("EquipmentListSlot(Clone)") == null);
		Assert.Equal("3,100", Main().coinLabel.text);
		JsonData user = Login("5003");
		Assert.Equal(3100, (int)user["coin"]);
		Assert.Equal(0, user["item_list"].Count);

		// The info's enchant opens the enchant screen on its character.
		GameRun.Click("equipCloseButton");
		GameRun.Click("enchantBtn");
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Enchant));
		Assert.Equal(EnchantMain.ENCHANT_MODE.ENCHANT, EnchantMain.instance.mode);
		Assert.Equal(1, EnchantMain.instance.targetCharacterData.character);
	}

	[Fact]
	public void ThePickedSlotShowsThePartyTheServerAnsweredAndTheSellQuestionNamesTheGrade()
	{
		EnterManage("5004");
		int archer = Me.slot2csn;
		GameRun.Click("slot2");
		TagCharacterInfo tag = GameRun.Find("tagCharacterInfo").GetComponent<TagCharacterInfo>();
		Assert.Equal("Archer", tag.nameLabel.text);

		// The Mage takes the picked slot 2 (the Archer its slot 3): the slot's info shows the Mage once the server answers.
		Open(3);
		GameRun.Click("changeBtn");
		GameRun.Click("slot2");
		lobby.Until(() => Me.slot3csn == archer);
		Assert.Equal("Mage", tag.nameLabel.text);

		// The Archer out of the party and sold (grade 2, 200 coins): the slot's info still shows the Mage.
		Open(2);
		GameRun.Click("unselectBtn");
		lobby.Until(() => Me.slot3csn == 0);
		Open(2);
		GameRun.Click("sellBtn");
		Assert.Equal("Sell this 2-star hero for 200 coins?", PopupUI.instance.msgLabel.Text);
		GameRun.Click("okButton");
		lobby.Until(() => Cards().Length == 2);
		Assert.Equal("Mage", tag.nameLabel.text);
	}

	static ManageMain Main()
	{
		return LobbySceneBase.instance.manageMain.GetComponent<ManageMain>();
	}

	static string Label(string path)
	{
		GameObject go = GameRun.Find(path);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	// The stars of a grade gauge that are shown.
	static int Shown(UIImageGauge gauge)
	{
		return gauge.GetComponentsInChildren<UISprite>().Length;
	}
}
