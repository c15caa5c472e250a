using System.Collections.Generic;
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

// The tutorials: the stage tutorial a new user plays first (LevelManager_Tutorial's steps with TutorialUI), and the
// rules the lobby screens' steps rest on (a step done but not finished resumes; completed steps do not show again).
[Collection("Engine")]
public class TutorialTests
{
	[Fact]
	public void ANewUserPlaysTheStageTutorialStepByStepAndLandsInTheLobbyWithTheStepCompleted()
	{
		using (GameRun game = new GameRun())
		{
			game.Start();
			GameRun.Click("touchObj");
			game.Until(() => GameRun.Shown("nicknamePanel/create"));
			GameRun.Type("nicknameInput", "Newbie");
			GameRun.Click("create");
			GameRun.Click("okButton");
			game.Until(() => TutorialUI.instance.descBox.activeInHierarchy);
			Assert.IsType<LevelManager_Tutorial>(LevelManager.instance);

			// The player taps each prompt as it shows, and picks the first chest when the chests are offered.
			List<string> pages = Tap(() =>
			{
				if (GameRun.Shown("stageRewardPanel/box0"))
					UICamera.Click(GameRun.Find("stageRewardPanel/box0"));
				return LobbyMain.instance != null;
			});

			// Every step in order: the moves, the attacks, the door to the second part, the skill, the tag when the hero is
			// hurt, the boss, then the chest's pages; the last one completed the step on the server.
			Assert.Equal(Pages(Enumerable.Range(1, 25).ToArray()), pages);
			Assert.NotNull(LobbyMain.instance);
			Player me = game.server.world.ByNick("Newbie");
			// The step's request goes out as the game exits to the lobby; the server may take it a few frames later.
			game.Until(() => me.tutorial.Contains("STAGE"));
			Assert.True(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.STAGE));
			// The chest's hero is the account's one outside the party, for the Manage screen's first steps.
			Assert.Equal(GameWorld.TutorialHero, me.chars.Single(c => c.csn != me.csn && c.csn != me.slot2csn && c.csn != me.slot3csn).ctype);
		}
	}

	// Hero (settings' user), past the stage tutorial with the given steps done and finished, and Buddy, a Kakao friend
	// signed in today; the shop's offers were seen today.
	internal static Player Hero(GameRun game, string[] done, string[] finished, System.Action<Player> before = null)
	{
		string hero = LitJson.JsonMapper.ToObject(Settings.Get("user"))["userid"].ToString();
		game.Ask("login?userid=1002&img_url=&channelkey=1002&nick=Buddy&ver=1.0.0&platform=Android&isguest=true");
		game.Ask("login?userid=" + hero + "&img_url=&channelkey=" + hero + "&nick=Hero&ver=1.0.0&platform=Android&isguest=true");
		Player me = game.server.world.ByUserid(hero);
		me.tutorial.UnionWith(done);
		me.tutorialFinish.UnionWith(finished);
		if (before != null)
			before(me);
		PlayerPrefs.SetString("ShopBuyEventDate", System.DateTime.Today.Ticks.ToString());
		PlayerPrefs.SetString("FirstBuyDate", System.DateTime.Today.Ticks.ToString());
		game.ToLobby("Hero");
		return me;
	}

	// The pages shown while the player taps each as it comes, until done: frames with a little real time each (a page
	// takes half a second of real time to appear).
	static List<string> Tap(System.Func<bool> done)
	{
		List<string> pages = new List<string>();
		for (int i = 0; i < 20000 && !done(); i++)
		{
			Engine.Step(0.05f);
			Thread.Sleep(10);
			if (!TutorialUI.instance.descBox.activeInHierarchy)
				continue;
			if (pages.Count == 0 || pages[pages.Count - 1] != TutorialUI.instance.descLabel.text)
				pages.Add(TutorialUI.instance.descLabel.text);
			UICamera.Click(TutorialUI.instance.gameObject);
		}
		return pages;
	}

	// A new login of the same user.
	static void Relogin(GameRun game, Player me)
	{
		UserManager.instance.Clear();
		UserManager.instance.ParseLogin(game.Ask("login?userid=" + me.userid + "&img_url=&channelkey=" + me.userid + "&ver=1.0.0&platform=Android&isguest=true"));
	}

	// The texts of these pages.
	static IEnumerable<string> Pages(params int[] steps)
	{
		return steps.Select(n => Localization.Localize("TUTORIAL" + n));
	}

	// Ready's one-shot step (stage 10101): shown once and marked done; the start it leads to goes straight into the
	// stage and finishes it (ClickStartGame). Once finished, Ready shows nothing and a start opens the helper list.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheOneShotStepShowsOnceAndItsStartFinishesIt(bool finished)
	{
		using (GameRun game = new GameRun())
		{
			string[] done = { "STAGE", "DUNGEON", "KEY" };
			Player me = Hero(game, finished ? done.Concat(new[] { "ONESHOT" }).ToArray() : done, finished ? new[] { "ONESHOT" } : new string[0]);
			SharedData.stageIndex = 10101;
			LobbySceneBase.instance.SwitchScene(LobbyScene.Ready);
			game.Until(() => GameRun.Shown("ReadyMain/startButton"));
			if (finished)
			{
				for (int i = 0; i < 20; i++)
					Engine.Step(0.05f);
				Assert.False(TutorialUI.instance.descBox.activeInHierarchy);
				GameRun.Click("ReadyMain/startButton");
				game.Until(() => GameRun.Shown("FriendListSlot(Clone)/useButton"));
				return;
			}

			game.Until(() => TutorialUI.instance.descBox.activeInHierarchy);
			Assert.True(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.ONESHOT));
			Assert.True(UserManager.instance.isFinishTutorial(TUTORIAL_STEP.ONESHOT));
			bool helpers = false;
			Assert.Equal(Pages(500, 501, 502, 503, 504), Tap(() => (helpers |= GameRun.Shown("FriendListSlot(Clone)/useButton")) || game.scene == "stage_nature"));
			Assert.False(helpers);
			Assert.False(UserManager.instance.isFinishTutorial(TUTORIAL_STEP.ONESHOT));
			game.Until(() => me.tutorialFinish.Contains("ONESHOT"));
			Assert.Equal(10101, me.game.stage);
		}
	}

	// The survival mode's steps: the Games screen's pages lead to Ready's, whose last starts the first survival game,
	// which completes the step (the server marks it: no call of the client does); the next login has it.
	[Fact]
	public void TheSurvivalStepsRunFromTheGamesScreenToTheFirstSurvivalGame()
	{
		using (GameRun game = new GameRun())
		{
			Player me = Hero(game, new[] { "STAGE", "DUNGEON", "KEY", "ONESHOT" }, new[] { "ONESHOT" });
			LobbySceneBase.instance.SwitchScene(LobbyScene.GameMode);
			game.Until(() => GameRun.Shown("survivorButton"));
			GameRun.Click("survivorButton");
			game.Until(() => TutorialUI.instance.descBox.activeInHierarchy);
			Assert.Equal(Pages(Enumerable.Range(1900, 8).ToArray()), Tap(() => game.scene == "stage_survivor"));
			Assert.Contains("SURVIVOR", me.tutorial);

			Relogin(game, me);
			Assert.True(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.SURVIVOR));
		}
	}

	// The helper list's hints follow the steps the server marks: after autoplay (a game ended with it), a ready friend
	// is picked and the stage started with them, which completes the summon step; after that, with no friend ready, the
	// make-friend hint leads to the friend screen.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheHelperListHintsFollowTheAutoplayAndSummonSteps(bool summoned)
	{
		using (GameRun game = new GameRun())
		{
			string[] done = { "STAGE", "DUNGEON", "KEY", "ONESHOT", "AUTOPLAY" };
			Player me = Hero(game, summoned ? done.Concat(new[] { "SUMMON" }).ToArray() : done, new[] { "ONESHOT" },
				p => { if (summoned) p.pickupDt[game.server.world.ByNick("Buddy").usn] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600; });
			SharedData.stageIndex = 10101;
			LobbySceneBase.instance.SwitchScene(LobbyScene.Ready);
			game.Until(() => GameRun.Shown("ReadyMain/startButton"));
			GameRun.Click("ReadyMain/startButton");
			game.Until(() => TutorialUI.instance.descBox.activeInHierarchy);

			if (summoned)
			{
				Assert.Equal(Pages((int)TUTORIAL_STEP.MAKEFRIEND_TUTORIAL), Tap(() => LobbySceneBase.IsCurrentScene(LobbyScene.Friend)));
				game.Until(() => me.tutorial.Contains("MAKEFRIEND"));
				return;
			}
			Assert.Equal(Pages((int)TUTORIAL_STEP.FRIEND_SELECT, (int)TUTORIAL_STEP.FRIEND_SELECT_USE, (int)TUTORIAL_STEP.FRIEND_SELECT_START),
				Tap(() => game.scene == "stage_nature"));
			Assert.Equal(game.server.world.ByNick("Buddy").usn, SharedData.friendUsn);
			Assert.Contains("SUMMON", me.tutorial);
		}
	}

	// Manage resumes the enchant tutorial Ready began (ENCHANT done, not finished): a hero already enchanted goes to its
	// last page, whose end finishes it with its reward. Then Manage shows nothing, and a new login keeps it finished.
	[Fact]
	public void ManageResumesTheEnchantStepUntilTheCallThatFinishesIt()
	{
		using (GameRun game = new GameRun())
		{
			Player me = Hero(game, new[] { "STAGE", "DUNGEON", "ONESHOT", "KEY", "ENCHANT" }, new[] { "ONESHOT" }, p => p.chars[0].enchant = 1);
			Assert.True(UserManager.instance.isFinishTutorial(TUTORIAL_STEP.ENCHANT));

			LobbySceneBase.instance.SwitchScene(LobbyScene.Manage);
			Assert.Equal(Pages(711), Tap(() => me.tutorialFinish.Contains("ENCHANT") && RewardItemUI.instance.closeButton.gameObject.activeInHierarchy));
			Assert.False(UserManager.instance.isFinishTutorial(TUTORIAL_STEP.ENCHANT));

			Assert.True(UICamera.Click(RewardItemUI.instance.closeButton.gameObject));
			LobbySceneBase.instance.SwitchScene(LobbyScene.Manage);
			for (int i = 0; i < 20; i++)
				Engine.Step(0.05f);
			Assert.False(TutorialUI.instance.descBox.activeInHierarchy);

			Relogin(game, me);
			Assert.True(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.ENCHANT));
			Assert.False(UserManager.instance.isFinishTutorial(TUTORIAL_STEP.ENCHANT));
		}
	}
}
