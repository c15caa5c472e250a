using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Survivor mode: a run from the lobby's survivor screen (the host's scenes and prefabs, the stand-in servers), its
// rounds and stage files through LevelManager_Survivor, the end reported and ranked; then the rules the run rests on.
[Collection("Engine")]
public class SurvivorTests : IDisposable
{
	public void Dispose()
	{
		Engine.Reset();
	}

	// The hero kills every monster of the round at one blow each.
	static void KillRound()
	{
		AI hero = LevelManager.instance.GetMyPlayerAI();
		foreach (AI mob in LevelRoundData.instance.GetMobAIList())
			hero.SendHitMessage(BattleTests.Hit(1000f), mob.GetRootGameObject());
	}

	static bool RoundStarted(int round)
	{
		return LevelManager.instance != null && LevelManager.instance.IsUpdateEnabled() && LevelRoundData.instance.GetCurrentRound() == round
			&& LevelRoundData.instance.GetMobAIList().Length > 0 && LevelRoundData.instance.GetMobAIList().All(ai => !ai.IsDead());
	}

	static string Text(string path)
	{
		return GameRun.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void ARunGoesFromRoundToRoundAndStageToStageUntilTheHeroFallsThenItsPointsAndRoundAreRanked()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Hero");
			Player me = game.server.world.ByNick("Hero");
			foreach (Player other in game.server.world.players.Where(p => p != me))
				other.nick = "Challenger";
			game.ClickInTurn("gameModeButton", "survivorButton", "readyButton", "ReadyMain/startButton");
			game.Until(() => LevelManager.instance is LevelManager_Survivor && RoundStarted(1));
			Assert.Equal(1, LevelManager.instance.currentTheme);
			// The hero outlasts the rounds' waits for the server's replies (real time), and still falls to one blow.
			AI hero = LevelManager.instance.GetMyPlayerAI();
			hero.status.hp = hero.status.maxhp = 900;

			// Stage file 1-1: round 1, then round 2 with a boss whose bar shows a random player (nick cut to 8 letters).
			KillRound();
			game.Until(() => RoundStarted(2));
			Assert.Equal("2", LevelUIManager.instance.roundLabel.text);
			game.Until(() => GameRun.Shown("survivalBossHPBar/nick") && Text("survivalBossHPBar/nick") == "Challeng...");

			// After its last round the next stage file (2-1) goes on with round 3.
			KillRound();
			game.Until(() => LevelManager.instance.currentTheme == 2 && RoundStarted(3));

			// The hero falls: the points and round go to the server, and the result shows them with the play count.
			LevelRoundData.instance.GetMobAIList()[0].SendHitMessage(BattleTests.Hit(1000f), hero.GetRootGameObject());
			game.Until(() => GameRun.Shown("panelObject/exitButton"));
			int points = LevelScoreData.instance.baseScore + LevelScoreData.instance.bonusScore;
			Assert.Equal(3, me.survivalRound);
			Assert.Equal(points, me.survivalBest);
			Assert.Equal("3", Text("panelObject/roundLabel"));
			Assert.Equal(string.Format("{0:#,###0}", points), Text("panelObject/bestScoreLabel"));
			Assert.Equal("1", Text("panelObject/playCountLabel"));
			Assert.True(GameRun.Shown("panelObject/bestTexture"));

			// Back in the lobby's survivor screen the player's row holds the new score.
			GameRun.Click("panelObject/exitButton");
			game.Until(() => GameRun.Shown("survivor/scoreLabel") && Text("survivor/scoreLabel") == string.Format("{0:#,###0}", points));
			Assert.Equal(4, UserManager.instance.myUser.survivor_life);
		}
	}

	// ---- the rules, on a survivor stage without servers

	static void StartSurvivor()
	{
		Engine.Reset();
		Time.timeScale = 1f;
		Prefabs.Register();
		Engine.SceneLoader = Scenes.Load;
		BattleTests.LoadStage(1);
		Run(() => RoundStarted(1));
	}

	static void Run(Func<bool> until)
	{
		BattleTests.Run(20f, until);
		Assert.True(until());
	}

	[Fact]
	public void MonstersGrowByHalfAfterAMinuteInTheRoundUntilTheNextRound()
	{
		StartSurvivor();
		AI goblin = LevelRoundData.instance.GetMobAIList()[0];
		int atk = goblin.status.atk, def = goblin.status.def;

		LevelScoreData.instance.elapsedRoundTime = 59.9f;
		Assert.Equal(atk, goblin.status.atk);
		Engine.Step(0.2f);
		Assert.Equal(Mathf.RoundToInt(atk * 1.5f), goblin.status.atk);
		Assert.Equal(Mathf.RoundToInt(def * 1.5f), goblin.status.def);

		KillRound();
		Run(() => RoundStarted(2));
		Assert.Equal(0f, LevelManager.instance.GetPowerUpRate());
	}

	[Fact]
	public void TheSkipItemStartsAtTheSecondStageFile()
	{
		SharedData.Reset();
		SharedData.SetItemInfo(ONESHOT_ITEM_TYPE.SKIP, true);
		StartSurvivor();
		Assert.Equal(2, LevelManager.instance.currentTheme);
		Assert.Equal(3, LevelRoundData.instance.GetMobAIList()[0].data.level);
	}

	[Fact]
	public void AScoreUnderTheRecordKeepsTheBestScoreWithoutTheRecordMark()
	{
		StartSurvivor();
		UserManager.instance.myUser.bestscore = 2000;
		LevelResultUIPanel result = LevelUIManager.instance.resultPanel;
		result.gameObject.SetActive(true);
		result.SendMessage("OnSuccess", "{\"scoreboard\":[],\"record-broken?\":false,\"points\":500,\"coin\":10,\"addcoin\":4,\"play_cnt\":7}");
		Assert.Equal("2,000", result.bestScoreLabel.text);
		Assert.Equal("500", result.scoreLabel.text);
		Assert.Equal("7", result.playCountLabel.text);
		Assert.Equal(2000, UserManager.instance.myUser.bestscore);
		Assert.False(result.bestTexture.gameObject.activeSelf);
	}
}
