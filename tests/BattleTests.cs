using System;
using System.IO;
using UnityEngine;
using StandIn;
using Xunit;

// A stage of the battle as the game joins it (the host's scene map: sceneBase, then the stage file's scene with its
// start and regen points; the host's prefabs; the characters below), then the rules the fight rests on, through
// the characters the level made.
[Collection("Engine")]
public class BattleTests : IDisposable
{
	const int HeroCsn = 1;
	const int Knight = 1, Goblin = 102, Orc = 103;
	static readonly string resources = Engine.DataRoot;
	string dataRoot_;

	public BattleTests()
	{
		Engine.Reset();
		SharedData.Reset();
		SharedData.autoPlay = false;
		Time.timeScale = 1f;
		Prefabs.Register();
		RegisterPrefabs();
		Engine.SceneLoader = Scenes.Load;
	}

	public void Dispose()
	{
		Engine.Reset();
		Engine.DataRoot = resources;
		if (null != dataRoot_)
			Directory.Delete(dataRoot_, true);
	}

	// ---- the stage

	// Starts stage stageIndex with the knight as hero and steps until its first round has started.
	internal void StartStage(int stageIndex)
	{
		LoadStage(stageIndex);
		Run(5f, () => null != LevelManager.instance && LevelManager.instance.isControlEnabled());
		Assert.True(LevelManager.instance.isControlEnabled());
	}

	// The knight alone in the party, and stage stageIndex loaded: sceneBase, then the stage's scene, as the host's
	// scene map makes them (also the boss and survivor tests').
	internal static void LoadStage(int stageIndex)
	{
		UserManager.instance.Clear();
		CharacterData hero = new CharacterData();
		hero.csn = HeroCsn;
		hero.character = Knight;
		UserManager.instance.AddCharacter(hero);
		UserManager.instance.myUser.csn = HeroCsn;
		UserManager.instance.myUser.slot2csn = 0;
		UserManager.instance.myUser.slot3csn = 0;
		SharedData.stageIndex = stageIndex;
		Scenes.Load("sceneBase", false);
	}

	// Frames of 1/30 s until the condition holds or the seconds have passed.
	internal static void Run(float seconds, Func<bool> until = null)
	{
		for (float t = 0f; t < seconds; t += 1f / 30f)
		{
			if (null != until && until())
				return;
			Engine.Step(1f / 30f);
		}
	}

	// A stage file of the test, next to the game's data.
	internal void AddStage(int stageIndex, string json)
	{
		dataRoot_ = Path.Combine(Path.GetTempPath(), "battle" + Guid.NewGuid().ToString("N"));
		CopyDirectory(resources, dataRoot_);
		File.WriteAllText(Path.Combine(dataRoot_, "text", "level", stageIndex + ".txt"), json);
		Engine.DataRoot = dataRoot_;
	}

	static void CopyDirectory(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from))
			File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
		foreach (string dir in Directory.GetDirectories(from))
			CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
	}

	// A stage with one goblin that waits where it is until it is attacked.
	void StartQuietStage()
	{
		AddStage(10198, @"[{""level"":""stage_test"",""startpoint"":-1,""endpoint"":-1,""detail"":[{""round"":[{""mobs"":[
			{""point"":""1"",""mob"":""102"",""level"":1,""keymob"":true}]}]}]}]");
		StartStage(10198);
	}

	static AI Hero()
	{
		return LevelManager.instance.GetMyPlayerAI();
	}

	internal static AI Mob(int characterId)
	{
		foreach (AI ai in LevelRoundData.instance.GetMobAIList())
			if (ai.characterId == characterId)
				return ai;
		return null;
	}

	internal static HitData Hit(float damageMul)
	{
		HitData hit = new HitData();
		hit.damageMul = damageMul;
		hit.buffData = new BuffData();
		hit.buffData2 = new BuffData();
		return hit;
	}

	static BuffData Buff(BuffType type, float param1, float time)
	{
		BuffData buff = new BuffData();
		buff.type = type;
		buff.param1 = param1;
		buff.time = time;
		return buff;
	}

	// ---- the characters of the stage files (the knight, the goblin, the orc) are the host's (Prefabs), the knight's
	// skills those the rules rest on

	// The knight: its attack at three times its atk; its skill with a button (an icon) and no range raises the
	// caster's attack for 3 s.
	static void RegisterPrefabs()
	{
		Func<GameObject> knight = Engine.Prefabs["ai/ai/knight_AI.prefab"];
		Engine.Prefabs["ai/ai/knight_AI.prefab"] = () =>
		{
			GameObject go = knight();
			SkillData[] skills = go.GetComponent<SkillManager>().skillList;
			skills[0].damageMul = 3f;
			skills[1].range = 0f;
			skills[1].damageMul = 0f;
			skills[1].buffData.type = BuffType.Buff_Atk;
			skills[1].buffData.param1 = 0.5f;
			skills[1].buffData.time = 3f;
			return go;
		};
	}

	// ---- the rules

	[Fact]
	public void HeroClearsTheStageByKillingItsMonsters()
	{
		SharedData.autoPlay = true;
		StartStage(10101);
		Assert.NotNull(Mob(Goblin));
		Assert.NotNull(Mob(Orc));

		Run(60f, () => LevelScoreData.instance.isCleared && LevelManager.instance.IsGameOver());

		Assert.True(LevelManager.instance.IsGameOver());
		Assert.True(LevelScoreData.instance.isCleared);
		Assert.False(Hero().IsDead());
		Assert.True(LevelRoundData.instance.IsAllKeyMonsterDead());
	}

	[Fact]
	public void DamageOfAHitComesFromTheStatusWithItsBuffs()
	{
		StartQuietStage();
		AI hero = Hero();
		AI goblin = Mob(Goblin);
		int atk = hero.status.atk;
		int def = goblin.status.def;

		// A hit takes the attacker's atk times the hit's multiplier, less the target's def (text/data/status*.txt).
		int hp = goblin.status.hp;
		hero.SendHitMessage(Hit(1f), goblin.GetRootGameObject());
		Assert.Equal(atk - def, hp - goblin.status.hp);

		// Buff_Atk 1.0 doubles the attacker's atk, Debuff_Def 0.5 halves the target's def.
		hero._buffManager.AddBuff(Buff(BuffType.Buff_Atk, 1f, 10f));
		goblin._buffManager.AddBuff(Buff(BuffType.Debuff_Def, 0.5f, 10f));
		Assert.Equal(2 * atk, hero.status.atk);
		Assert.Equal(Mathf.RoundToInt(def * 0.5f), goblin.status.def);

		hp = goblin.status.hp;
		hero.SendHitMessage(Hit(1f), goblin.GetRootGameObject());
		Assert.Equal(2 * atk - Mathf.RoundToInt(def * 0.5f), hp - goblin.status.hp);
	}

	[Fact]
	public void ABuffOfOneTypeReplacesTheLastAndRunsOut()
	{
		StartQuietStage();
		AI hero = Hero();
		int def = hero.status.def;

		hero._buffManager.AddBuff(Buff(BuffType.Buff_Def, 1f, 10f));
		hero._buffManager.AddBuff(Buff(BuffType.Buff_Def, 0.5f, 1f));
		Assert.Equal(0.5f, hero._buffManager.GetBuffData(BuffType.Buff_Def).param1);
		Assert.Equal(Mathf.RoundToInt(def * 1.5f), hero.status.def);

		Run(1.2f);
		Assert.False(hero._buffManager.IsExist(BuffType.Buff_Def));
		Assert.Equal(def, hero.status.def);
	}

	[Fact]
	public void ASkillWaitsForItsCooldown()
	{
		StartQuietStage();
		AI hero = Hero();

		Assert.True(hero.UseSkill(1));
		Assert.False(hero._skillManager.IsUseable(1));

		Run(4.5f);
		Assert.False(hero._skillManager.IsUseable(1));
		Assert.False(hero.UseSkill(1));

		Run(0.7f);
		Assert.True(hero._skillManager.IsUseable(1));
		Assert.True(hero.UseSkill(1));
	}

	[Fact]
	public void ATriggeredMonsterComesWhenItsMasterGoesForTheHero()
	{
		// The goblin (trigger master 1) comes at the start; the orc (trigger 1) only when the goblin attacks.
		AddStage(10199, @"[{""level"":""stage_test"",""startpoint"":-1,""endpoint"":-1,""detail"":[{""round"":[{""mobs"":[
			{""point"":""1"",""mob"":""102"",""level"":1,""keymob"":true,""sight"":3,""trigmaster"":1},
			{""point"":""2"",""mob"":""103"",""level"":1,""keymob"":true,""trigger"":1}]}]}]}]");
		StartStage(10199);
		Assert.Single(LevelRoundData.instance.GetMobAIList());
		Run(2f);
		Assert.Null(Mob(Orc));

		// The hero walks into the goblin's sight.
		Hero().GetRootGameObject().transform.position = Mob(Goblin).GetPosition() + new Vector3(0f, 0f, -2f);
		Run(1f, () => null != Mob(Orc));
		Assert.NotNull(Mob(Orc));
		Assert.True(Mob(Goblin).IsTargetedState());
	}
	[Fact]
	public void AHealKeepsHealingThroughASkill()
	{
		StartQuietStage();
		AI hero = Hero();
		hero.AddHP(-50f);
		int hp = hero.status.hp;

		// The heal's three ticks of 10 % go on while the hero uses a skill.
		Assert.True(hero._skillManager.UseHeal());
		Assert.True(hero.UseSkill(1));
		Run(2.2f);
		Assert.Equal(hp + 3 * (hero.status.maxhp / 10), hero.status.hp);
	}

	[Fact]
	public void TheLastKeyMonsterFallingDuringAPauseClearsTheStageOnResume()
	{
		StartQuietStage();
		Time.timeScale = 0f;
		Hero().SendHitMessage(Hit(1000f), Mob(Goblin).GetRootGameObject());
		Run(0.5f);
		Assert.False(LevelManager.instance.IsGameOver());

		Time.timeScale = 1f;
		Run(1f, () => LevelManager.instance.IsGameOver());
		Assert.True(LevelManager.instance.IsGameOver());
	}
}
