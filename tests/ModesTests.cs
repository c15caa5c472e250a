using System;
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

// The game modes (GamesMain in lobby_games, opened by the GameMode screen's mode buttons) against the stand-in server's
// rankings, from the start fixture (GameRun: a returning user "Hero" in lobby_main).
[Collection("Engine")]
public class ModesTests : IDisposable
{
	readonly GameRun game = new GameRun();
	GamesMain games;

	public void Dispose()
	{
		game.Dispose();
	}

	// Into the lobby; Hero has played survival once (best 1500: second, behind Hunter) in the current ranking period, which
	// the others may end.
	Player Start(int others = 0, bool periodEnded = false)
	{
		game.ToLobby("Hero");
		lock (game.server.world)
		{
			Player me = game.server.world.ByNick("Hero");
			me.survivalBest = 1500;
			me.survivalPlays = 1;
			for (int i = 1; i <= others; i++)
			{
				Player p = game.server.world.NewPlayer("p" + i, "Player" + i);
				p.survivalBest = i;
				p.survivalPlays = 1;
			}
			if (periodEnded)
				game.server.world.periodEnd = 0;
			return me;
		}
	}

	// A mode button of the GameMode screen (from the lobby or back from a mode); until its rank and a page of the ranking
	// (topped by that nick) show.
	void Open(string button, string top)
	{
		bool clicked = false;
		game.Until(() => clicked = clicked || GameRun.Shown(button) || (GameRun.Shown("gameModeButton") && UICamera.Click(GameRun.Find("gameModeButton"))));
		GameRun.Click(button);
		Engine.Step(0.05f);
		games = LobbySceneBase.instance.gamesMain.GetComponent<GamesMain>();
		game.Until(() => Rows().Length > 0 && Rows()[0].nickLabel.Text == top);
	}

	// Back to the GameMode screen (LobbySceneBase takes one Back in 0.3 s).
	static void Back()
	{
		Thread.Sleep(300);
		GameRun.Click("backButton");
	}

	RankListSlot[] Rows()
	{
		return games.rankList.GetComponentsInChildren<RankListSlot>();
	}

	string Ranks()
	{
		return Rows().Length == 0 ? "" : Rows()[0].rankLabel.text + ".." + Rows().Last().rankLabel.text;
	}

	// A finger pulling the list's rows by dy (up: towards the next page).
	void Drag(float dy)
	{
		GameObject row = Rows()[0].gameObject;
		UICamera.Press(row, true);
		UICamera.Drag(row, new Vector2(0f, dy));
		UICamera.Press(row, false);
		Engine.Step(0.05f);
	}

	[Fact]
	public void EachModeShowsMyRankAndARankingPageAndTheLastPeriodsRewardGoesIntoTheCoins()
	{
		Player me = Start(0, true);
		me.rating = 1020; // and a regular PvP game, won
		me.pvpPlays = 1;
		Open("survivorButton", "Hunter");
		SurvivorLabel survivor = games.modeData[(int)GAME_MODE.SURVIVOR].GetComponent<SurvivorLabel>();
		Assert.Equal("2", survivor.rankLabel.text);
		Assert.Equal("Rank (67%)", survivor.rankStaticLabel.text);
		Assert.Equal("Hunter, Hero, Rival", string.Join(", ", Rows().Select(r => r.nickLabel.Text)));

		// Hero ended the last period second: its reward (the table's survivor ranks 2-3: 500 coins) waits, and is taken.
		Assert.True(games.rewardButton.gameObject.activeSelf);
		GameRun.Click("rewardButton");
		game.Until(() => games.rewardResultPanel.gameObject.activeSelf);
		Assert.Equal(3500, UserManager.instance.myUser.coin);
		Assert.Equal(3500, me.coin);
		Assert.Equal("500 coins", games.rewardResultPanel.itemSlots[0].textLabel.text);
		Assert.False(games.rewardButton.gameObject.activeSelf);
		GameRun.Click("rewardResultPanel/closeButton");

		// The other modes: the players who have played them are listed; in both versus modes the seeded ones fill more
		// than a page. The newcomers' panel shows its own standing: none for Hero, who has played regular PvP only.
		Back();
		Open("pvpButton", "Ranker60");
		Assert.Equal("1,020", games.modeData[(int)GAME_MODE.PVP].GetComponent<PVPLabel>().scoreLabel.text);
		Assert.Equal("1,300", Rows()[0].scoreLabel.text);
		Assert.Equal("1..50", Ranks());
		Back();
		Open("bossButton", "Hunter");
		Assert.Equal("-", games.modeData[(int)GAME_MODE.BOSS].GetComponent<BossModeLabel>().rankLabel.text);
		Assert.Equal("1,000", Rows()[0].scoreLabel.text);
		Back();
		Open("pvpNewbieButton", "Ranker60");
		PVPNewbieLabel newbie = games.modeData[(int)GAME_MODE.PVPNEWBIE].GetComponent<PVPNewbieLabel>();
		Assert.Equal(new[] { "-", "1,000", "0" }, new[] { newbie.rankLabel.text, newbie.scoreLabel.text, newbie.playCountLabel.text });
	}

	// Pages of fifty: pulling past the end asks the next page, past the start the previous one (none before page 1, none
	// after a short page), one request at a time; around me is the page I am on.
	[Fact]
	public void PagesFollowThePullOneRequestAtATime()
	{
		Start(120);
		Open("survivorButton", "Hunter");
		Assert.Equal("1..50", Ranks());

		// Previous before page 1, and previous while the next page is on its way: refused (the server holds its replies).
		lock (game.server.world)
		{
			Drag(-3300);
			Drag(3200);
			Drag(-3300);
		}
		game.Until(() => Ranks() == "51..100");
		for (int i = 0; i < 20; i++)
		{
			Thread.Sleep(5);
			Engine.Step(0.05f);
		}
		Assert.Equal("51..100", Ranks());

		// A short page is the last: no next after it, so the previous goes out.
		Drag(3200);
		game.Until(() => Ranks() == "101..123");
		lock (game.server.world)
		{
			Drag(3200);
			Drag(-3300);
		}
		game.Until(() => Ranks() == "51..100");

		// Around me: Hero is second, on page 1.
		GameRun.Click("myRankCheckbox");
		game.Until(() => Ranks() == "1..50");
	}

	// The reward button shows when a reward of the last period is not taken (any _yn false) and there was a rank or a
	// game in it.
	[Fact]
	public void TheRewardButtonShowsForAnUntakenRewardOfARankOrGamesInTheLastPeriod()
	{
		Start();
		Open("survivorButton", "Hunter");
		Assert.False(games.rewardButton.gameObject.activeSelf);
		foreach (var reply in new[] {
			new { prev = "\"prev_rank\":2,\"prev_play_cnt\":0", flags = "\"reward_rank_yn\":false,\"reward_playcnt_yn\":true,\"reward_yn\":true", shown = true },
			new { prev = "\"prev_rank\":0,\"prev_play_cnt\":3", flags = "\"reward_rank_yn\":true,\"reward_playcnt_yn\":false,\"reward_yn\":true", shown = true },
			new { prev = "\"prev_rank\":2,\"prev_play_cnt\":3", flags = "\"reward_rank_yn\":true,\"reward_playcnt_yn\":true,\"reward_yn\":false", shown = true },
			new { prev = "\"prev_rank\":2,\"prev_play_cnt\":3", flags = "\"reward_rank_yn\":true,\"reward_playcnt_yn\":true,\"reward_yn\":true", shown = false },
			new { prev = "\"prev_rank\":0,\"prev_play_cnt\":0", flags = "\"reward_rank_yn\":false,\"reward_playcnt_yn\":false,\"reward_yn\":false", shown = false } })
		{
			games.SendMessage("onSuccessMyData", "{\"myrank\":{\"rank\":1,\"score\":5000,\"user_cnt\":3," + reply.prev + "," + reply.flags + "}}");
			Assert.Equal(reply.shown, games.rewardButton.gameObject.activeSelf);
		}
	}

	// Honor for a character ticket of 3 to 6 stars: goods index n costs honorNum[n - 1]; with too little honor the exchange
	// closes with ERROR34. The ticket waits in the message box, where its read draws a character of its stars.
	[Fact]
	public void HonorBuysAStarTicketAtItsPriceAndNotBelowIt()
	{
		Player me = Start();
		me.honor = UserManager.instance.myUser.honor = 300000;
		Open("bossButton", "Hunter");
		GameRun.Click("honorButton");
		GameRun.Click("star5Button");
		Assert.Equal(Localization.Localize("ERROR34"), PopupUI.instance.msgLabel.Text);
		Assert.False(GameRun.Shown("honorChanging"));
		GameRun.Click("okButton");

		GameRun.Click("honorButton");
		GameRun.Click("star4Button");
		Engine.Step(0.05f);
		HonorChanging exchange = GameRun.Find("honorChanging").GetComponent<HonorChanging>();
		Assert.Equal("4", exchange.starLabel.text);
		Assert.Equal("300000", exchange.changingHonorLabel.text);
		GameRun.Click("exchangeButton");
		game.Until(() => UserManager.instance.myUser.honor == 0);
		Assert.Equal(0, me.honor);
		// The 4-star ticket (REWARD_TYPE CHARACTER_GACHA4) is shown.
		Assert.Equal(Localization.Localize("REWARDNAME24"), RewardItemUI.instance.countLabel.text);

		// A reply may hold more than one reward: a second one shown over the first still gives the lobby its touches back.
		games.SendMessage("onSuccessChangeHonor", "{\"msg_type\":23}");
		UICamera.Click(RewardItemUI.instance.closeButton.gameObject);
		Assert.True(LobbySceneBase.instance.GetComponent<UICamera>().IsCollisionEnabled());
		Back();
		Back();
		GameRun.Click("messageButton");
		game.Until(() => GameRun.Find("messageList").GetComponentsInChildren<MessageListSlot>().Any(m => m.data.msg_type == 24));
		MessageListSlot ticket = GameRun.Find("messageList").GetComponentsInChildren<MessageListSlot>().First(m => m.data.msg_type == 24);
		UICamera.Click(ticket.GetComponentInChildren<ClickMessageToParent>().gameObject); // its read button
		UICamera.Click(RewardCharacterUI.instance.buyButton.gameObject);
		game.Until(() => UserManager.instance.myUser.character_list.Exists(c => A.CharacterTable.GetGrade(c.character) == 4));
		Assert.Contains(me.chars, c => A.CharacterTable.GetGrade(c.ctype) == 4);
	}
}
