using System.Linq;
using StandIn;
using Xunit;

// PvP as the game joins it: from the lobby's PvP mode, the Ready screen's start button (ClickStartGame) sends the party
// through PVPClient to the PvP server stand-in; its opponent search result reaches ClickStartGame, which keeps the
// opponent and starts the match (pvpstart or pvpnewbiestart, sceneBase_pvp and its arena); the match is played to its
// end and its result sent.
[Collection("Engine")]
public class PvpTests
{
	// Once the lobby takes touches: its mode screen, that mode's button (once its ranking, and so the rating the lineup is
	// sent with, has come), then the Ready screen, until its start button's PvP client is in that state.
	static void ToReady(GameRun game, string modeButton, PVPClient.State state)
	{
		game.Until(() => LobbySceneBase.instance.GetComponent<UICamera>().IsCollisionEnabled());
		GameRun.Click("gameModeButton");
		game.Until(() => GameRun.Shown(modeButton));
		GameRun.Click(modeButton);
		game.Until(() => GameRun.Shown("readyButton") && null != UnityEngine.Object.FindObjectOfType(typeof(RankListSlot)));
		GameRun.Click("readyButton");
		game.Until(() => GameRun.Shown("startButton"));
		PVPClient client = GameRun.Find("startButton").GetComponent<ClickStartGame>().pvpClient;
		game.Until(() => client.GetConnectionStatus() == state);
	}

	[Fact]
	public void AnOpponentFoundStartsTheMatchThroughClickStartGameWhichIsPlayedToItsEndAndItsResultSent()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Ann");
			Player me = game.server.world.BySid(UserManager.instance.myUser.sid);
			ToReady(game, "pvpButton", PVPClient.State.Login);
			GameRun.Click("startButton");

			// Alone on the PvP server, Ann meets the seeded player rated nearest her 1,000: three against three in the arena.
			game.Until(() => game.scene == "stage_pvp" && LevelManager.instance.GetEnemyAIList().Length == 3);
			Assert.IsType<LevelManager_PvP>(LevelManager.instance);
			Assert.Equal("pvp", me.game.mode);
			Assert.Equal(game.server.world.ByNick("Ranker30").usn, UserManager.instance.remote_userinfo.usn);
			Assert.Equal("Ranker30", UserManager.instance.remote_userinfo.nick);
			Assert.Equal(3, LevelManager.instance.GetPvPAIList().Length);
			AI enemy = LevelManager.instance.GetEnemyAI(1);
			GameRun.Click("enemyCamera1");
			Assert.Same(enemy.GetRootGameObject(), TargetSwitchCamera.instance.switchObject);

			// The end: one team all dead; the result is enemies dead minus own dead; a win is sent as gameover.
			game.Until(() => me.pvpPlays == 1);
			int ownDead = LevelManager.instance.GetPvPAIList().Count(ai => ai.IsDead());
			int enemyDead = LevelManager.instance.GetEnemyAIList().Count(ai => ai.IsDead());
			bool won = enemyDead == 3 && ownDead < 3;
			Assert.True(won || ownDead == 3);
			Assert.Equal(enemyDead - ownDead, LevelManager.instance.GetResult());
			Assert.Equal(won, LevelScoreData.instance.isCleared);
			Assert.Equal(won ? 1020 : 980, me.rating);
		}
	}

	[Fact]
	public void TheNewcomersButtonSendsTheLineupToTheLowRankSearchWhoseSeededOpponentsMatchStartsWithPvpnewbiestart()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Ann");
			Player me = game.server.world.BySid(UserManager.instance.myUser.sid);
			ToReady(game, "pvpNewbieButton", PVPClient.State.Login);
			GameRun.Click("startButton");

			// In the low rank, the seeded player whose newbie rating is nearest Ann's 1,000: its party, slot by slot.
			game.Until(() => game.scene == "stage_pvp");
			Assert.Equal("pvpnewbie", me.game.mode);
			Player seed = game.server.world.ByNick("Ranker30");
			Assert.Equal(seed.usn, UserManager.instance.remote_userinfo.usn);
			for (int slot = 0; slot < 3; slot++)
			{
				CharacterData theirs = UserManager.instance.remote_userinfo.character_list[slot];
				Assert.Equal(new object[] { seed.chars[slot].ctype, 2, (StrategyType)((seed.usn + slot) % 3) },
					new object[] { theirs.character, theirs.level, theirs.strategyType });
			}
		}
	}

	// The server refuses a start (its lives were used elsewhere); the next start, once it has lives again, sends one
	// pvpstart: one life is used.
	[Fact]
	public void AStartAfterARefusedOneSendsOneStartRequest()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Ann");
			Player me = game.server.world.BySid(UserManager.instance.myUser.sid);
			ToReady(game, "pvpButton", PVPClient.State.Login);
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			lock (game.server.world)
				while (me.pvp.Use(now)) { }
			GameRun.Click("startButton");
			game.Until(() => PopupUI.instance.msgLabel.Text == Localization.Localize("ERROR3"));
			GameRun.Click("cancelButton");

			lock (game.server.world)
				me.pvp.count = me.pvp.max;
			GameRun.Click("startButton");
			game.Until(() => game.scene == "stage_pvp" && LevelManager.instance.GetEnemyAIList().Length == 3);
			Assert.Equal(me.pvp.max - 1, me.pvp.count);
		}
	}

	[Fact]
	public void WithoutAPvpServerLoginOrWithoutAFullPartyNoLineupIsSentAndNoMatchStarts()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Ann");
			Player me = game.server.world.BySid(UserManager.instance.myUser.sid);
			game.pvp.Stop();
			ToReady(game, "pvpButton", PVPClient.State.NotConnected);
			GameRun.Click("startButton");
			Assert.Equal(Localization.Localize("ERROR21"), PopupUI.instance.msgLabel.Text);
			GameRun.Click("okButton");

			// Slots 2 and 3 must both hold a character.
			UserManager.instance.myUser.slot3csn = 0;
			GameRun.Click("startButton");
			Assert.Equal(Localization.Localize("LOBBY20"), PopupUI.instance.msgLabel.Text);
			Assert.Null(me.game);
			Assert.Equal(5, UserManager.instance.myUser.pvp_life);
		}
	}
}
