using System;
using UnityEngine;
using StandIn;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class SurvivorTests : IDisposable
{
	readonly ITestOutputHelper output;
	public SurvivorTests(ITestOutputHelper output)
	{
		this.output = output;
		Engine.Reset();
		SharedData.Reset();
		SharedData.autoPlay = false;
		Time.timeScale = 1f;
		Prefabs.Register();
		Engine.SceneLoader = Scenes.Load;
	}

	public void Dispose()
	{
		Engine.Reset();
		SharedData.autoPlay = false;
	}

	[Fact]
	public void Experiment()
	{
		UserManager.instance.Clear();
		CharacterData hero = new CharacterData();
		hero.csn = 1;
		hero.character = 1;
		UserManager.instance.AddCharacter(hero);
		UserManager.instance.myUser.csn = 1;
		SharedData.stageIndex = 1;
		Scenes.Load("sceneBase", false);
		string last = "";
		for (float t = 0; t < 300f; t += 1f / 30f)
		{
			Engine.Step(1f / 30f);
			LevelManager lm = LevelManager.instance;
			if (lm == null || !lm.isControlEnabled() && LevelRoundData.instance.GetCurrentRound() < 1 && lm.GetMyPlayerAI() == null) continue;
			string s = lm.GetType().Name + " theme " + lm.currentTheme + " round " + (LevelRoundData.instance == null ? -9 : LevelRoundData.instance.GetCurrentRound())
				 + " over " + lm.IsGameOver()
				+ " hero " + (lm.GetMyPlayerAI() == null ? "-" : lm.GetMyPlayerAI().status.hp.ToString()) + " score " + (LevelScoreData.instance == null ? -1 : LevelScoreData.instance.baseScore + LevelScoreData.instance.bonusScore);
			if (s != last) { output.WriteLine(((int)t) + "s " + s); last = s; }
			if (lm.IsGameOver()) break;
		}
	}
}
