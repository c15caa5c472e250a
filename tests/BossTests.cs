using System;
using UnityEngine;
using StandIn;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class BossTests : IDisposable
{
	readonly ITestOutputHelper out_;
	public BossTests(ITestOutputHelper o)
	{
		out_ = o;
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
	}

	[Fact]
	public void Scratch()
	{
		UserManager.instance.Clear();
		CharacterData hero = new CharacterData();
		hero.csn = 1;
		hero.character = 1;
		UserManager.instance.AddCharacter(hero);
		UserManager.instance.myUser.csn = 1;
		UserManager.instance.myUser.slot2csn = 0;
		UserManager.instance.myUser.slot3csn = 0;
		SharedData.stageIndex = 70101;
		Scenes.Load("sceneBase", false);
		AI_Boss boss = null;
		string last = null;
		for (int i = 0; i < 30 * 200; i++)
		{
			Engine.Step(1f / 30f);
			if (boss == null) boss = (AI_Boss)UnityEngine.Object.FindObjectOfType(typeof(AI_Boss));
			if (boss == null || boss._skillManager == null || LevelManager.instance.GetMyPlayerAI() == null) continue;
			string s = boss._skillManager.IsUsingSkill() ? boss._skillManager.skillList[boss._skillManager.GetUsingSkillIndex()].aniName : "-";
			AI h = LevelManager.instance.GetMyPlayerAI();
			string line = string.Format("{0:0.0} {1} mobs {6} hero {2} state {3} score {4} banner {5}", ((LevelManager_Boss)LevelManager.instance).ElapsedPlayTime, s, h.status.hp, boss.IsTargetedState() ? "T" : boss.IsIdleState() ? "I" : "?", LevelScoreData.instance.baseScore, LevelUIManager.instance.bossPhasePanel.gameObject.activeSelf ? LevelUIManager.instance.bossPhasePanel._messageLabel.text : "", LevelRoundData.instance.GetMobAIList().Length);
			if (line.Substring(line.IndexOf(' ')) != last) { out_.WriteLine(line); last = line.Substring(line.IndexOf(' ')); }
			if (LevelManager.instance.IsGameOver() && i % 30 == 0) { out_.WriteLine("gameover " + LevelUIManager.instance.resultPanel.gameObject.activeSelf); }
			if (LevelUIManager.instance.resultPanel.bossResultPanel.gameObject.activeSelf) { out_.WriteLine("result " + LevelUIManager.instance.resultPanel.bossResultPanel._gamePoint.text); break; }
		}
	}
}
