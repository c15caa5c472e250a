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
		LobbyTests.Click("manageButton");
		lobby.Until(() => Cards().Length == Me.character_list.Count);
	}

	static CharacterSlotBase[] Cards()
	{
		return LobbyTests.Find("myCharacterList").GetComponentsInChildren<CharacterSlotBase>();
	}

	// The card of that character touched, until its info shows it.
	static MyCharacterInfo Open(LobbyTests lobby, int character)
	{
		Assert.True(UICamera.Click(Cards().First(c => c.data.character == character).gameObject));
		MyCharacterInfo info = (MyCharacterInfo)UnityEngine.Object.FindObjectOfType(typeof(MyCharacterInfo));
		lobby.Until(() => info != null && info.nameLabel.text.EndsWith(A.f.bbg(character)));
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
		MyCharacterInfo info = Open(lobby, 3);
		int mage = info.data.csn;
		LobbyTests.Click("unselectBtn");
		lobby.Until(() => Me.slot3csn == 0);

		// Its weapon: the Iron Sword from the equip list.
		info = Open(lobby, 3);
		LobbyTests.Click("equipBtn");
		lobby.Until(() => LobbyTests.Find("EquipmentListSlot(Clone)/nameLabel") != null && LobbyTests.Find("EquipmentListSlot(Clone)/nameLabel").GetComponent<UILabel>().text == "Iron Sword");
		LobbyTests.Click("EquipmentListSlot(Clone)/equipButton");
		lobby.Until(() => info.data.weaponId == 1001 && LobbyTests.Find("EquipmentListSlot(Clone)") == null);
		Assert.Equal(1f, info.weaponSlot.iconTexture.alpha);
		LobbyTests.Click("equipCloseButton");

		// Sold: 500 coins (grade 3), gone from the list and from the server with its sword.
		LobbyTests.Click("sellBtn");
		Assert.Equal(string.Format(Localization.Localize("LOBBY10"), 3, 500), PopupUI.instance.msgLabel.Text);
		LobbyTests.Click("okButton");
		lobby.Until(() => Cards().Length == 2);
		Assert.Equal(3500, Me.coin);
		Assert.Equal("3,500", main().coinLabel.text);
		Assert.Null(UserManager.instance.GetCharCsn(mage));
		JsonData user = Login("5001");
		Assert.Equal(0, (int)user["slot3csn"]);
		Assert.Equal(3500, (int)user["coin"]);
		Assert.Equal(2, user["character_list"].Count);
		Assert.Equal(0, user["item_list"].Count);
	}

	static ManageMain main()
	{
		return LobbySceneBase.instance.manageMain.GetComponent<ManageMain>();
	}
}
