using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;
using static Prefabs;

// The boss raid as the game joins it: from the boss mode the raid starts (bossstart), LevelManager_Boss runs the boss
// stage, AI_Boss fights with the skills of its phases (the host's boss: Prefabs.Boss; its stage: BossParts) until
// the hero falls, and bossend reports the points the result shows (and the honor they add, which the boss panel shows).
// Then the rules the boss's choice and hits rest on.
[Collection("Engine")]
public class BossTests : IDisposable
{
	public BossTests()
	{
		Engine.Reset();
		SharedData.Reset();
		Time.timeScale = 1f;
		Prefabs.Register();
		Engine.SceneLoader = Scenes.Load;
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	// The boss stage 70101 with the knight as hero, from sceneBase, until the fight has begun.
	static void StartRaid()
	{
		BattleTests.LoadStage(70101);
		BattleTests.Run(5f, () => null != Boss() && Boss().IsTargetedState());
		Assert.True(Boss().IsTargetedState());
	}

	static AI_Boss Boss()
	{
		return (AI_Boss)UnityEngine.Object.FindObjectOfType(typeof(AI_Boss));
	}

	static LevelManager_Boss Level()
	{
		return LevelManager.instance as LevelManager_Boss;
	}

	// The phase of the boss at that time.
	static BossPhase PhaseAt(AI_Boss boss, float time)
	{
		BossPhase reached = null;
		foreach (BossPhase phase in boss._bossAttackPhases)
			if (phase.timeCondition <= time)
				reached = phase;
		return reached;
	}

	static bool InPhase(BossPhase phase, string skill)
	{
		foreach (BossSkillPattern pattern in phase.attackPatterns)
			foreach (BossUseSkillRate rate in pattern.useSkillRates)
				if (rate.skillName == skill && rate.rate > 0)
					return true;
		return false;
	}

	[Fact]
	public void ARaidFromTheBossModeFightsThroughThePhasesAndReportsItsPoints()
	{
		using (GameRun game = new GameRun())
		{
			// A player who has seen the boss tutorial: boss mode, Ready, start.
			game.ToLobby("Hero");
			UserManager.instance.SetTutorial(TUTORIAL_STEP.BOSS);
			game.ClickInTurn("gameModeButton", "bossButton", "readyButton", "startButton");
			game.Until(() => null != Level() && Level().isControlEnabled() && null != Boss());
			Assert.Equal(70101, SharedData.stageIndex);
			Assert.Equal(2, UserManager.instance.myUser.boss_life);

			// The boss uses the skills of its phase, each phase announced; when the last begins the hero goes for the
			// boss (its first skill), until the hero falls.
			AI_Boss boss = Boss();
			List<string> banners = new List<string>();
			HashSet<string> used = new HashSet<string>();
			game.Until(() =>
			{
				string label = LevelUIManager.instance.bossPhasePanel._messageLabel.text;
				if (LevelUIManager.instance.bossPhasePanel.gameObject.activeSelf && !banners.Contains(label))
				{
					banners.Add(label);
					if (banners.Count == 3)
						GameRun.Click("skill0");
				}
				if (boss._skillManager.IsUsingSkill())
				{
					string skill = boss._skillManager.skillList[boss._skillManager.GetUsingSkillIndex()].aniName;
					if (used.Add(skill + "@" + PhaseAt(boss, Level().ElapsedPlayTime).phaseMessageID))
						Assert.True(InPhase(PhaseAt(boss, Level().ElapsedPlayTime), skill), skill + " at " + Level().ElapsedPlayTime);
				}
				return LevelUIManager.instance.resultPanel.bossResultPanel.gameObject.activeSelf;
			});

			Assert.True(LevelManager.instance.GetMyPlayerAI().IsDead());
			Assert.Equal(new[] { "The golem wakes up!", "The golem calls the rocks down!", "The golem is furious!" }, banners);
			foreach (string skill in new[] { "attack01@BOSS_PHASE1", "skill02@BOSS_PHASE2", "skill04@BOSS_PHASE2", "skill03@BOSS_PHASE3" })
				Assert.Contains(skill, used);
			// The boss loses no hp: the damage dealt to it is the score, reported and shown.
			Assert.Equal(boss.status.maxhp, boss.status.hp);
			int points = LevelScoreData.instance.baseScore;
			Assert.True(points > 0);
			BossLevelResultPanel result = LevelUIManager.instance.resultPanel.bossResultPanel;
			Assert.Equal(points.ToString(), result._gamePoint.text);
			Assert.Equal(points.ToString(), result._totalPoint.text);
			Assert.Equal("1", result._totalPlayCount.text);
			Assert.Contains("\"score\":" + points, game.Ask("getbossrank?sid=" + UserManager.instance.myUser.sid));
			GameRun.Click("bossOkButton");
			game.Until(() => game.scene == "lobby_history" && GameRun.Shown("GamesMain"));
			Assert.Equal(GAME_MODE.BOSS, GamesMain.GetMode());
			// The points went to the honor, which the boss panel shows.
			Assert.Equal(points.ToString("#,###0"), GameRun.Find("GamesMain/boss/honorLabel").GetComponent<UILabel>().text);
		}
	}

	// A phase without a banner, of the host's patterns (Prefabs.Phase, Pattern).
	static BossPhase Phase(float time, params BossSkillPattern[] patterns)
	{
		return Prefabs.Phase(time, null, patterns);
	}

	[Fact]
	public void TheBossTakesTheLastPhaseReachedAndItsPatternsInTurn()
	{
		StartRaid();
		AI_Boss boss = Boss();
		float now = Level().ElapsedPlayTime;

		// The last phase whose time has come; its patterns in turn, round again; a rate of 0 is never picked.
		boss._bossAttackPhases = new BossPhase[] { Phase(0f, Pattern("attack01", 100)), Phase(now, Pattern("skill01", 100), Pattern("skill02", 0, "skill04", 5)),
			Phase(now + 100f, Pattern("skill03", 100)) };
		Assert.Equal(new[] { "skill01", "skill04", "skill01" }, new[] { boss.SelectSkill(), boss.SelectSkill(), boss.SelectSkill() });

		// Before the first phase nothing; the phases are read in their order, up to the first one still to come.
		boss._bossAttackPhases = new BossPhase[] { Phase(now + 100f, Pattern("skill03", 100)) };
		Assert.Null(boss.SelectSkill());
		boss._bossAttackPhases = new BossPhase[] { Phase(0f, Pattern("attack01", 100)), Phase(now + 100f, Pattern("skill03", 100)), Phase(0f, Pattern("skill04", 100)) };
		Assert.Equal("attack01", boss.SelectSkill());

		// Only rates of 0: the boss stands by (a name of no skill: BossAttack uses nothing).
		boss._bossAttackPhases = new BossPhase[] { Phase(0f, Pattern("attack01", 0, "skill01", 0)) };
		Assert.Equal("Standby", boss.SelectSkill());

		// Rates 30 and 70: a roll of 0..99, below 30 the first.
		boss._bossAttackPhases = new BossPhase[] { Phase(0f, Pattern("attack01", 30, "skill01", 70)) };
		UnityEngine.Random.seed = 24;
		List<string> expected = new List<string>(), picked = new List<string>();
		for (int i = 0; i < 50; i++)
			expected.Add(UnityEngine.Random.Range(0, 100) < 30 ? "attack01" : "skill01");
		UnityEngine.Random.seed = 24;
		for (int i = 0; i < 50; i++)
			picked.Add(boss.SelectSkill());
		Assert.Equal(expected, picked);
		Assert.Contains("attack01", picked);
		Assert.Contains("skill01", picked);
	}

	[Fact]
	public void TheBossHitsOnlyWithinTheRadiusOfItsAttackPointOrRockPlusTheHeros()
	{
		StartRaid();
		AI_Boss boss = Boss();
		AI hero = LevelManager.instance.GetMyPlayerAI();
		GameObject heroRoot = hero.GetRootGameObject();
		float agent = heroRoot.GetComponentInChildren<NavMeshAgent>().radius;

		// Two of skill02's falling rocks (radius 1.5), the hero just inside the reach of one and just outside the
		// other's: once they have fallen, only the first hits.
		GameObject rain = (GameObject)Array.Find(boss.aniData, clip => clip.aniName == "skill02").signals[0].objectReferenceParameter;
		GameObject rockPrefab = (GameObject)rain.GetComponent<BossAttackPropRandom>()._propPrefab[0];
		float reach = rockPrefab.GetComponent<BossAttackPropSingle>()._attackRadius + agent;
		heroRoot.transform.position = new Vector3(20f, 0f, 0f);
		List<float> hits = new List<float>();
		foreach (float x in new[] { 20f + reach - 0.1f, 20f - reach - 0.1f })
		{
			BossAttackPropSingle rock = ((GameObject)UnityEngine.Object.Instantiate(rockPrefab, new Vector3(x, 0f, 0f), Quaternion.identity)).GetComponent<BossAttackPropSingle>();
			rock.Target = heroRoot;
			rock.OnHitCallback = (aniName, target) => hits.Add(x);
		}
		for (int i = 0; i < 75; i++)
			Engine.Step(1f / 30f);
		Assert.Equal(new[] { 20f + reach - 0.1f }, hits);

		// attack01's event at attack point 0: the hero just outside its radius plus the hero's is not hit, just
		// inside it is.
		BossAttackManager attacks = boss.GetComponent<BossAttackManager>();
		GameObject point = BossAttackPointManager.Instance._attackPointers[0];
		reach = point.GetComponent<BossAttackPointerTrigger>()._radius + agent;
		AnimationEvent evt = new AnimationEvent();
		evt.animationState = boss.GetRootGameObject().GetComponentInChildren<Animation>()["attack01"];
		evt.intParameter = 0;
		int hp = hero.status.hp;
		heroRoot.transform.position = point.transform.position + new Vector3(reach + 0.1f, 0f, 0f);
		attacks.AttackProcess(evt);
		Assert.Equal(hp, hero.status.hp);
		heroRoot.transform.position = point.transform.position + new Vector3(reach - 0.1f, 0f, 0f);
		attacks.AttackProcess(evt);
		Assert.True(hero.status.hp < hp);
	}
}
