using System;
using System.IO;
using System.Linq;
using UnityEngine;
using StandIn;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class StageScratch : IDisposable
{
	static readonly string resources = Engine.DataRoot;
	string dataRoot_;
	ITestOutputHelper o;
	public StageScratch(ITestOutputHelper o) { this.o = o; Engine.Reset(); SharedData.Reset(); Time.timeScale = 1f; Prefabs.Register(); Engine.SceneLoader = Scenes.Load; }
	public void Dispose() { Engine.Reset(); Engine.DataRoot = resources; if (dataRoot_ != null) Directory.Delete(dataRoot_, true); }
	static void Copy(string from, string to) { Directory.CreateDirectory(to); foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f))); foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d))); }

	[Fact]
	public void Explore()
	{
		dataRoot_ = Path.Combine(Path.GetTempPath(), "scratch" + Guid.NewGuid().ToString("N"));
		Copy(resources, dataRoot_);
		File.WriteAllText(Path.Combine(dataRoot_, "text", "level", "10197.txt"), @"[
{""level"":""stage_a"",""startpoint"":-1,""endpoint"":1,""detail"":[
 {""round"":[{""mobs"":[{""point"":""1"",""mob"":""102"",""level"":1,""keymob"":true,""sight"":10,""keeper"":1},
   {""point"":""2"",""mob"":""102"",""level"":1,""keymob"":true,""sight"":10,""switch"":1}]}]},
 {""round"":[{""mobs"":[{""point"":""3"",""mob"":""103"",""level"":1,""keymob"":true,""sight"":10}]}]}]},
{""level"":""stage_b"",""startpoint"":-1,""endpoint"":-1,""detail"":[
 {""round"":[{""mobs"":[{""point"":""1"",""mob"":""103"",""level"":1,""keymob"":true,""sight"":10}]}]}]}
]");
		Engine.DataRoot = dataRoot_;
		UserManager.instance.Clear();
		foreach (int id in new[] { 1, 2, 3 }) { CharacterData c = new CharacterData(); c.csn = id; c.character = id; UserManager.instance.AddCharacter(c); }
		UserManager.instance.myUser.csn = 1; UserManager.instance.myUser.slot2csn = 2; UserManager.instance.myUser.slot3csn = 3;
		SharedData.stageIndex = 10197;
		SharedData.autoPlay = true;
		Scenes.Load("sceneBase", false);
		string last = "";
		for (float t = 0; t < 120f && !(LevelManager.instance != null && LevelManager.instance.IsGameOver()); t += 1f / 30f)
		{
			Engine.Step(1f / 30f);
			if (LevelManager.instance == null || LevelRoundData.instance == null || !LevelManager.instance.isControlEnabled()) continue;
			string s = "level " + LevelManager.instance.currentLevel + " round " + LevelRoundData.instance.GetCurrentRound() + " mobs " + string.Join(",", LevelRoundData.instance.GetMobAIList().Select(a => a.characterId + (a.IsDead() ? "x" : ""))) + " hero " + LevelManager.instance.GetMyPlayerAI()?.GetPosition() + " control " + LevelManager.instance.isControlEnabled() + " gateObstacle " + ((LevelGate)UnityEngine.Object.FindObjectOfType(typeof(LevelGate)))?.transform.GetChild(0).gameObject.activeSelf + " switchCollider " + ((LevelSwitch)UnityEngine.Object.FindObjectOfType(typeof(LevelSwitch)))?.GetComponentInChildren<SphereCollider>()?.enabled;
			if (s.Split(" hero ")[0] + s.Split(" control ")[1] != last.Split(" hero ")[0] + (last.Contains(" control ") ? last.Split(" control ")[1] : "")) o.WriteLine(t.ToString("0.0") + " " + s);
			last = s;
		}
		o.WriteLine("end: " + last + " cleared " + LevelScoreData.instance.isCleared);
	}
}
