using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The tutorials: the stage tutorial a new user plays first (LevelManager_Tutorial's steps with TutorialUI), and the
// rules the lobby screens' steps rest on.
[Collection("Engine")]
public class TutorialTests
{
	readonly ITestOutputHelper log;
	public TutorialTests(ITestOutputHelper log) { this.log = log; }

	[Fact]
	public void ANewUserPlaysTheStageTutorialToItsEndAndReachesTheLobby()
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

			// The player taps each prompt as it comes, and picks the first chest.
			List<string> shown = new List<string>();
			for (int i = 0; i < 20000 && LobbyMain.instance == null; i++)
			{
				Engine.Step(0.05f);
				Thread.Sleep(10);
				if (TutorialUI.instance.descBox.activeInHierarchy)
				{
					string text = TutorialUI.instance.descLabel.text;
					if (shown.Count == 0 || shown[shown.Count - 1] != text)
					{
						shown.Add(text);
						AI me = LevelManager.instance == null ? null : LevelManager.instance.GetMyPlayerAI();
						log.WriteLine(Time.time + " " + text + " hp " + (me == null ? "-" : me.status.hp.ToString()) + " mobs " + string.Join(",", (LevelManager.instance == null || LevelManager.instance.GetMonsterAIList() == null ? new AI[0] : LevelManager.instance.GetMonsterAIList()).Select(a => a.status.hp)));
					}
					UICamera.Click(TutorialUI.instance.gameObject);
				}
				if (GameRun.Shown("stageRewardPanel/box0"))
					UICamera.Click(GameRun.Find("stageRewardPanel/box0"));
			}
			log.WriteLine(string.Join(" ", shown));
			Assert.Equal("lobby_main", game.scene);
		}
	}
}
