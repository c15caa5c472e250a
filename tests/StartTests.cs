using System;
using System.IO;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

// The start path as the host runs it (scene map, prefab map, the activity, the typed lines), against the stand-in
// servers on free ports; and the nickname rules of the title.
[Collection("Engine")]
public class StartTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly ChatServer chat = new ChatServer();
	readonly string prefs = Path.GetTempFileName();
	string scene;

	public StartTests()
	{
		Engine.Reset();
		File.Delete(prefs);
		Engine.PrefsPath = prefs;
		int port = server.Start(0);
		chat.FindUser = server.FindUser;
		chat.Start(0);
		Settings.Set("chat_port", chat.Port.ToString());
		PatchSystem.url = "http://127.0.0.1:" + port + "/patch/";
		Activity.Install();
		Settings.Set("service_target", "TEST");
		Prefabs.Register();
		Engine.SceneLoader = (name, additive) =>
		{
			scene = name;
			Console.WriteLine("[scene] " + name + " stage done " + UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.STAGE) + " nick " + UserManager.instance.myUser.nick + " t=" + Time.time);
			Scenes.Load(name, additive);
		};
	}

	public void Dispose()
	{
		Engine.Reset();
		server.Stop();
		chat.Stop();
		File.Delete(prefs);
	}

	// Frames (and real time for the replies) until the condition holds.
	void Until(Func<bool> done)
	{
		for (int i = 0; i < 2000 && !done(); i++)
		{
			Engine.Step(0.05f);
			Thread.Sleep(2);
		}
		Assert.True(done(), "in scene " + scene);
	}

	// The active object of that name ("a/b": b under a), as the host's typed lines find it.
	static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		foreach (GameObject go in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			if (go.name == names[names.Length - 1] && (names.Length == 1 || (go.transform.parent != null && go.transform.parent.name == names[0])))
				return go;
		return null;
	}

	static bool Shown(string name)
	{
		return Find(name) != null;
	}

	static void Click(string name)
	{
		Assert.True(UICamera.Click(Find(name)), name);
	}

	static void Type(string name, string text)
	{
		Find(name).GetComponent<UIInput>().text = text;
	}

	[Fact]
	public void ANewUserNamesItselfAndGoesToTheTutorialStageAReturningOneToTheLobby()
	{
		Application.LoadLevel("logo");
		Until(() => Shown("eulaPanel/agree"));
		Click("agree");
		Until(() => Shown("kakaoLoginButton"));
		Click("kakaoLoginButton");
		Until(() => Shown("touchObj"));
		Click("button");
		Until(() => Shown("nicknamePanel/create"));
		Type("nicknameInput", "Hero");
		Click("create");
		Click("okButton");
		Until(() => scene == "sceneBase");
		Assert.Equal(0, SharedData.stageIndex);
		Until(() => Shown("TutorialUI/descBox"));
		Assert.Equal("Hero", UserManager.instance.myUser.nick);

		// The tutorial's end (LevelManager_Tutorial, its last step) marks the step and goes to the lobby.
		UserManager.instance.SetTutorial(TUTORIAL_STEP.STAGE, null, string.Empty);
		LevelManager.instance.ExitGame();
		Until(() => scene == "lobby_main" && LobbyMain.instance != null);

		// Back at the title, the kept sign-in goes on by itself: the returning user goes to the lobby.
		LevelLoaderUtil.LoadTitleLevel();
		Until(() => Shown("touchObj"));
		Click("touchObj");
		Until(() => scene == "lobby_main" && LobbyMain.instance != null && LobbyMain.instance.nickLabel.Text == "Hero");
		Until(() => LobbyMain.instance.coinLabel.text == string.Format("{0:#,###0}", UserManager.instance.myUser.coin));
	}
}
