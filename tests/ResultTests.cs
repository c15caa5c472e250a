using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The story stage's result as the host joins it: a stage cleared from the lobby, the game-over reply applied, a chest
// opened, the result screen and its way back to the lobby; then the chests' matching of the server's reward and the
// lobby screen each result button leads to, on the result panel as sceneBase holds it (the host's ResultParts), and
// the level of every stage Next and Prev reach.
[Collection("Engine")]
public class ResultTests
{
	[Fact]
	public void AClearedStageShowsTheServersRewardsAChestAndLeadsToTheNextStage()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Hero");
			game.ClickInTurn("stageButton", "stage10101", "ReadyMain/startButton", "friendListCamera/startButton", "autoButton");

			// Cleared: the reply's coins and the party's exp are the server's; the chests wait for a pick.
			game.Until(() => GameRun.Shown("selectText"));
			Player player = game.server.world.BySid(UserManager.instance.myUser.sid);
			UserData me = UserManager.instance.myUser;
			Assert.Equal(player.coin, me.coin);
			Assert.True(player.Main.exp > 0);
			Assert.Equal(player.Main.exp, UserManager.instance.GetCharCsn(me.csn).exp);
			int cash = me.cash;

			// A chest's reward is added as the server gave it; a retry costs cash and opens one of the two left.
			foreach (string box in new[] { "box1", "box0" })
			{
				for (int i = 0; i < 20; i++)
					Engine.Step(0.05f);
				GameRun.Click(box);
				game.Until(() => GameRun.Shown("retryObject/retryButton") || GameRun.Shown("stageRewardPanel/nextButton"));
				Assert.Equal(player.coin, me.coin);
				Assert.Equal(player.chars.Count, me.character_list.Count);
				Assert.Equal(player.items.Count, UserManager.instance.inventory.Count);
				if (box == "box1")
				{
					GameRun.Click("retryObject/retryButton");
					game.Until(() => GameRun.Shown("selectText"));
				}
			}
			Assert.Equal(cash - CommonData.rewardRetryCash, me.cash);
			Assert.Equal(player.cash, me.cash);
			Assert.Single(player.drops);
			GameRun.Click("stageRewardPanel/nextButton");

			// The result: the clear time, a new record, the coins picked up, the rewards won.
			game.Until(() => StageResult.instance.coinLabel.text == LevelScoreData.instance.coin.ToString());
			Assert.Equal(TimerManager.GetTimeString(player.clearTimes[10101]), StageResult.instance.timeLabel.text);
			game.Until(() => StageResult.instance.newRecordTexture.gameObject.activeSelf);
			Assert.True(GameRun.Shown("StageResult/reward0") && GameRun.Shown("StageResult/reward1"));

			// Next: the lobby's Ready screen of the next stage, over the dungeon screen.
			GameRun.Click("StageResult/nextButton");
			game.Until(() => game.scene.StartsWith("lobby_") && LobbySceneBase.IsCurrentScene(LobbyScene.Ready) && SharedData.stageIndex == 10102);
			Assert.Equal(10101, me.stage);
			GameRun.Click("ReadyMain/backButton");
			Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Dungeon));
		}
	}

	// ---- the chests

	[Fact]
	public void AChestGivesTheCardThatMatchesTheServersReward()
	{
		using (new GameRun())
		{
			UserManager.instance.Clear();
			const string drops = "[{\"coin\":300},{\"item\":1001},{\"character\":5}]";

			// Coins by their amount: the coin total is the server's; two chests are left to retry.
			StageResultRewardMain chests = Chests(drops);
			chests.SendMessage("onSuccessGetItem", "{\"addcoin\":300,\"coin\":3300,\"balance_cash\":40}");
			Assert.Equal(3300, UserManager.instance.myUser.coin);
			Assert.Equal(40, UserManager.instance.myUser.cash);
			Assert.True(chests.retryObject.activeSelf);
			Assert.Equal("300", Won(chests));

			// An item by its id, a character by its kind: each is added to the user's.
			chests = Chests(drops);
			chests.SendMessage("onSuccessGetItem", "{\"item\":{\"item_id\":1001,\"isn\":77},\"coin\":3000}");
			Assert.Equal(1001, UserManager.instance.inventory.Single(i => i.isn == 77).item_id);
			Assert.Equal("Iron Sword", Won(chests));
			chests = Chests(drops);
			chests.SendMessage("onSuccessGetItem", "{\"character\":{\"ctype\":5,\"csn\":9,\"new_char_hist\":true},\"coin\":3000}");
			Assert.Equal(5, UserManager.instance.GetCharCsn(9).character);
			Assert.Equal("Paladin", Won(chests));

			// A reward sent to the inbox (check_message) is matched by its id, added to nothing, and noticed.
			chests = Chests(drops);
			chests.SendMessage("onSuccessGetItem", "{\"check_message\":1,\"char_id\":5,\"character\":null,\"coin\":3000}");
			Assert.Single(UserManager.instance.myUser.character_list);
			Assert.Equal(Localization.Localize("ERROR40"), chests.errorLabel.text);
			Assert.Equal("Paladin", Won(chests));

			// A reward that matches no chest: no retry, only Next.
			chests = Chests(drops);
			chests.SendMessage("onSuccessGetItem", "{\"addcoin\":5,\"coin\":3005}");
			Assert.False(chests.retryObject.activeSelf);
			Assert.True(chests.nextButton.activeSelf);
		}
	}

	// A new result panel with the chests of a cleared stage's game-over reply.
	static StageResultRewardMain Chests(string drops)
	{
		LevelResultUIPanel panel = Panel(10101, 0, true);
		panel.SendMessage("OnSuccess", "{\"coin\":3000,\"cash\":50,\"dropitemlist\":" + drops + "}");
		return panel.stageRewardPanel;
	}

	// The reward the result screen shows after the chests.
	static string Won(StageResultRewardMain chests)
	{
		UICamera.Click(chests.retryObject.activeSelf ? chests.retryObject.transform.GetChild(1).gameObject : chests.nextButton);
		return StageResult.instance.rewardItems[0].nameLabel.text;
	}

	// ---- the way back

	[Fact]
	public void EachResultButtonLeadsToItsLobbyScreen()
	{
		using (new GameRun())
		{
			// A first clear goes on to the next stage, a replay to the same one; a failed game one stage back, or replays
			// (a stage with a clear reward too).
			Assert.Equal(LobbyEnterBehavior.Dungeon_Next, After("ClickNext", 10101, 0, true));
			Assert.Equal(LobbyEnterBehavior.Dungeon_Replay, After("ClickReplay", 10101, 0, true));
			Assert.Equal(LobbyEnterBehavior.Dungeon_Prev, After("ClickNext", 10102, 10101, false));
			Assert.Equal(LobbyEnterBehavior.Dungeon_Replay, After("ClickReplay", 10102, 10101, false));
			Assert.Equal(LobbyEnterBehavior.Dungeon_Replay, After("ClickReplay", 20105, 20104, false));

			// The first clear of a theme's last stage announces the next theme and leads to the dungeon screen.
			Assert.Equal(LobbyEnterBehavior.Dungeon, After("ClickNext", 20110, 20109, true));
			Assert.Equal(ClearRewardNoticeType.Reward, SharedData.clearRewardNoticeType);
			Assert.Equal(StageTheme.Darkness, SharedData.unlockedStageTheme);
			// So does the first clear of a stage with a clear reward (1, 5, 10; in Nature only 10), Replay too.
			Assert.Equal(LobbyEnterBehavior.Dungeon, After("ClickNext", 20105, 20104, true));
			Assert.Equal(ClearRewardNoticeType.Notify, SharedData.clearRewardNoticeType);
			Assert.Equal(LobbyEnterBehavior.Dungeon, After("ClickReplay", 20101, 10110, true));
			Assert.Equal(LobbyEnterBehavior.Dungeon_Next, After("ClickNext", 10105, 10104, true));
			Assert.Equal(ClearRewardNoticeType.None, SharedData.clearRewardNoticeType);
			// A stage cleared before raises nothing and goes on.
			Assert.Equal(LobbyEnterBehavior.Dungeon_Next, After("ClickNext", 20110, 20205, true));
			Assert.Equal(20205, UserManager.instance.myUser.stage);
		}
	}

	// Every stage the dungeon map shows, and every stage Next and Prev step to from those (as LobbyMain steps them),
	// has a level that the stage's level manager loads.
	[Fact]
	public void EveryStageTheMapNextAndPrevReachLoadsItsLevel()
	{
		using (new GameRun())
		{
			List<int> stages = ReadyParts.Dungeon(new GameObject("DungeonMain")).GetComponentsInChildren<ClickStage>().Select(s => s.stageIndex).ToList();
			for (int i = 0; i < stages.Count; i++)
				foreach (int reached in new[] { CommonUtil.GetNextStageIndex(stages[i]), CommonUtil.GetPrevStageIndex(stages[i]) })
					if (!stages.Contains(reached))
						stages.Add(reached);
			Assert.Equal(6 * 10, stages.Count);
			foreach (int stage in stages)
			{
				SharedData.stageIndex = stage;
				Assert.NotEmpty(Engine.Build("LevelManager", typeof(LevelManager)).GetComponent<LevelManager>().levelList);
			}
		}
	}

	static LobbyEnterBehavior After(string button, int stage, int clearedStage, bool cleared)
	{
		LevelResultUIPanel panel = Panel(stage, clearedStage, cleared);
		panel.SendMessage("OnSuccess", "{}");
		panel.SendMessage(button);
		return SharedData.lobbyEnterBehavior;
	}

	// The result panel of a game of that stage as sceneBase holds it, shown: the user has cleared up to clearedStage.
	static LevelResultUIPanel Panel(int stage, int clearedStage, bool cleared)
	{
		Engine.Prefabs["test/LevelUIManager"] = () =>
		{
			GameObject ui = Engine.Build("LevelUIManager", typeof(LevelUIManager));
			ResultParts.Level(ui.GetComponent<LevelUIManager>());
			return ui;
		};
		Object.Instantiate(Resources.Load("test/LevelUIManager", typeof(GameObject)));
		Engine.Build("LevelScoreData", typeof(LevelScoreData)).GetComponent<LevelScoreData>().isCleared = cleared;
		SharedData.stageIndex = stage;
		SharedData.clearRewardNoticeType = ClearRewardNoticeType.None;
		UserManager.instance.myUser.stage = clearedStage;
		LevelResultUIPanel panel = LevelUIManager.instance.resultPanel;
		panel.gameObject.SetActive(true);
		return panel;
	}
}
