using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// A story stage readied and started as the game joins it (the lobby's dungeon map, ReadyMain with its party, one-shot
// items and start button, ClickStartGame, FriendList, the stand-in servers, LoadingMain into the level); then the
// rules the start rests on: the helpers' order, the item purchase rule and the start without keys.
[Collection("Engine")]
public class ReadyTests
{
	// Hero, a returning player past the Ready screen's tutorials, and Buddy, a Kakao friend signed in today, from the
	// lobby's stage button and the dungeon map to the Ready screen of stage 10101; before is what the world does first.
	static Player ToReady(GameRun game, Action<Player> before = null)
	{
		Player me = TutorialTests.Hero(game, new[] { "DUNGEON", "ONESHOT", "KEY" }, new[] { "ONESHOT" }, before);
		game.ClickInTurn("stageButton", "stage10101");
		game.Until(() => GameRun.Shown("ReadyMain/startButton"));
		return me;
	}

	[Fact]
	public void AStageIsStartedWithTheChosenItemAndHelperAndItsLevelLoadsWithTheParty()
	{
		using (GameRun game = new GameRun())
		{
			Player me = ToReady(game);
			Player buddy = game.server.world.ByNick("Buddy");
			Assert.Equal(new[] { "Knight", "Archer", "Mage" }, new[] { 1, 2, 3 }.Select(i => GameRun.Find("slot" + i + "/nameLabel").GetComponent<UILabel>().text));

			// The summon item, then the start: the helper picker opens with Buddy, who is taken.
			GameRun.Click("Checkbox4");
			GameRun.Click("ReadyMain/startButton");
			game.Until(() => GameRun.Shown("FriendListSlot(Clone)/useButton"));
			Assert.Equal("Friend(Buddy)", GameRun.Find("FriendListSlot(Clone)/nameLabel").GetComponent<UISysFontLabel>().Text);
			GameRun.Click("FriendListSlot(Clone)/useButton");
			GameRun.Click("FriendListSlot(Clone)/unuseButton");
			Assert.Equal(-1, SharedData.friendUsn);
			GameRun.Click("FriendListSlot(Clone)/useButton");
			Assert.Equal(buddy.usn, SharedData.friendUsn);
			Assert.True(GameRun.Shown("FriendListSlot(Clone)/unuseButton"));
			GameRun.Click("friendListCamera/startButton");

			// startgame took a key and the item's coins and rested Buddy; the level loads with the party and Buddy.
			game.Until(() => game.scene == "stage_nature" && LevelManager.instance != null && LevelManager.instance.isControlEnabled());
			Assert.Equal(me.game.key, SharedData.gameKey);
			Assert.Equal(10101, me.game.stage);
			Assert.Equal(4, UserManager.instance.myUser.life);
			Assert.Equal(3000 - CommonData.oneshotItemCoin, me.coin);
			Assert.True(me.pickupDt[buddy.usn] > 0 && UserManager.instance.GetFriend(buddy.usn).pickup_timer.remainTime > 0);
			AI hero = LevelManager.instance.GetMyPlayerAI();
			Assert.Equal(1, hero.characterId);
			Assert.Equal(new[] { 2, 3 }, new[] { 0, 1 }.Select(i => LevelManager.instance.GetDeckPlayerAI(i).characterId));
			AI helper = hero.linkedObjects[0].GetComponentsInChildren<AI>(true)[0];
			Assert.Equal(buddy.Main.ctype, helper.characterId);

			// The helper comes when summoned, for the item's 30 seconds.
			GameRun.Click("summonButton");
			Assert.True(helper.GetRootGameObject().activeSelf);
			game.Until(() => GameRun.Find("summonButton/timeLabel").GetComponent<UILabel>().text == "29");
		}
	}

	[Fact]
	public void WithoutKeysTheStartOffersTheKeyShopAndSendsNothing()
	{
		using (GameRun game = new GameRun())
		{
			Player me = ToReady(game, p =>
			{
				for (int i = 0; i < 5; i++)
					p.life.Use(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			});
			GameRun.Click("ReadyMain/startButton");
			Assert.Equal(Localization.Localize("ERROR3"), PopupUI.instance.msgLabel.Text);
			Assert.False(GameRun.Shown("friendListCamera"));
			GameRun.Click("okButton");
			Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Shop));
			Assert.Null(me.game);
		}
	}

	[Fact]
	public void AnItemIsTakenOnlyWhileTheCoinsPayForEveryItemTakenAndIsPutBackOnLeaving()
	{
		using (GameRun game = new GameRun())
		{
			ToReady(game, p => p.coin = 2 * CommonData.oneshotItemCoin + 100);
			GameRun.Click("Checkbox1");
			GameRun.Click("Checkbox2");
			Assert.True(SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.DEF_5) && SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.ATK_5));

			// A third is more than the coins: refused, with the way to the coin shop.
			GameRun.Click("Checkbox3");
			Assert.False(GameRun.Find("Checkbox3").GetComponent<UICustomCheckbox>().isChecked || SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.HEAL_10));
			Assert.Equal(Localization.Localize("SHOP1"), PopupUI.instance.msgLabel.Text);
			GameRun.Click("cancelButton");

			// One put back pays for another.
			GameRun.Click("Checkbox1");
			GameRun.Click("Checkbox3");
			Assert.Equal(1 << (int)ONESHOT_ITEM_TYPE.ATK_5 | 1 << (int)ONESHOT_ITEM_TYPE.HEAL_10, SharedData.itemInfo);

			// Back to the map: nothing is taken.
			UICustomCheckbox[] boxes = GameRun.Find("oneShotItemRoot").GetComponentsInChildren<UICustomCheckbox>();
			System.Threading.Thread.Sleep(350);
			GameRun.Click("ReadyMain/backButton");
			Assert.Equal(0, SharedData.itemInfo);
			Assert.DoesNotContain(boxes, box => box.isChecked);
		}
	}

	// Helpers whose rest is over come first; then by level (grade breaks ties) or by grade (level breaks ties); then
	// by nick.
	[Fact]
	public void HelpersReadyToHelpComeFirstThenByLevelOrByGrade()
	{
		UserData[] friends = { Friend("Ann", 1, 5, 0f), Friend("Bo", 6, 2, 0f), Friend("Cy", 6, 5, 600f), Friend("Di", 1, 2, 0f), Friend("Ed", 6, 2, 0f) };
		Assert.Equal("Ann Bo Ed Di Cy", Sorted(friends, FriendList.SortByLevel));
		Assert.Equal("Bo Ed Ann Di Cy", Sorted(friends, FriendList.SortByGrade));
	}

	// characterId 1 is a 1-star Knight, 6 a 6-star Dragoon.
	static UserData Friend(string nick, int character, int level, float rest)
	{
		UserData friend = new UserData();
		friend.nick = nick;
		friend.character = character;
		friend.level = level;
		friend.pickup_timer.remainTime = rest;
		return friend;
	}

	static string Sorted(UserData[] friends, Comparison<object> order)
	{
		object[] list = friends.Cast<object>().ToArray();
		Array.Sort(list, order);
		return string.Join(" ", list.Select(f => ((UserData)f).nick));
	}
}
