using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

// The game as the host runs it, for tests: the scene map, the prefab map and the activity, the stand-in servers
// (game, the two chat ranges, PvP) on free ports, PlayerPrefs in a temp file; the host's typed lines (click, type) and frame steps.
// A test makes one (using), then ToLobby(nick), or Start() and the title's own buttons.
public class GameRun : IDisposable
{
	public readonly GameServer server = new GameServer();
	public readonly ChatServer chat = new ChatServer(), chat2 = new ChatServer { FirstChannel = 1001 };
	public readonly PvpServer pvp = new PvpServer();
	public readonly string url;
	public string scene;
	readonly string prefs = Path.GetTempFileName(), keptPrefs = Engine.PrefsPath;

	public GameRun()
	{
		Engine.Reset();
		ServerInfo.chat_server_list.Clear(); // the version file's chat servers, read again at the title (a new game)
		File.Delete(prefs);
		Engine.PrefsPath = prefs;
		Time.timeScale = 1f;
		url = "http://127.0.0.1:" + server.Start(0) + "/";
		chat.FindUser = chat2.FindUser = pvp.FindUser = server.FindUser;
		pvp.Seed(server.world);
		chat.Start(0);
		chat2.Start(0);
		pvp.Start(0);
		Settings.Set("chat_port", chat.Port.ToString());
		Settings.Set("chat_port2", chat2.Port.ToString());
		Settings.Set("pvp_port", pvp.Port.ToString());
		PatchSystem.url = url + "patch/";
		Activity.Install();
		Prefabs.Register();
		Engine.SceneLoader = (name, additive) =>
		{
			scene = name;
			Scenes.Load(name, additive);
		};
	}

	public void Dispose()
	{
		Engine.Reset();
		server.Stop();
		chat.Stop();
		chat2.Stop();
		pvp.Stop();
		File.Delete(prefs);
		Engine.PrefsPath = keptPrefs;
		Localization.textFromWeb = null;
		Localization.Reload();
	}

	// Frames (and real time for the servers' replies) until the condition holds.
	public void Until(Func<bool> done)
	{
		for (int i = 0; i < 3000 && !done(); i++)
		{
			Engine.Step(0.05f);
			Thread.Sleep(2);
		}
		Assert.True(done(), "still in scene " + scene);
	}

	// Each button clicked in turn, as soon as it shows.
	public void ClickInTurn(params string[] buttons)
	{
		foreach (string button in buttons)
		{
			bool clicked = false;
			Until(() => clicked = clicked || (Shown(button) && UICamera.Click(Find(button))));
		}
	}

	// The active object of that name ("a/b": b under a), as the host's typed lines find it.
	public static GameObject Find(string path)
	{
		return Program.Find(path);
	}

	public static bool Shown(string path)
	{
		return Find(path) != null;
	}

	public static void Click(string path)
	{
		Assert.True(UICamera.Click(Find(path)), path);
	}

	public static void Type(string path, string text)
	{
		Find(path).GetComponent<UIInput>().text = text;
	}

	// A game request as the server's public API takes it (a GET with the query as it is); the reply text.
	public string Ask(string request)
	{
		using (HttpClient http = new HttpClient())
			return Uri.UnescapeDataString(http.GetStringAsync(url + request).Result);
	}

	// From the logo to the title's connect button: the terms and the sign-in button the first time.
	public void Start()
	{
		Application.LoadLevel("logo");
		Until(() => scene == "title");
		Engine.Step(0.05f);
		Until(() => Shown("eulaPanel/agree") || Shown("touchObj"));
		if (Shown("eulaPanel/agree"))
		{
			Click("eulaPanel/agree");
			Click("kakaoLoginButton");
		}
		Until(() => Shown("touchObj"));
	}

	// The signed-in user (settings' "user") as a returning player named nick who has played the tutorial stage,
	// in lobby_main.
	public void ToLobby(string nick)
	{
		string userid = LitJson.JsonMapper.ToObject(Settings.Get("user"))["userid"].ToString();
		string login = Ask("login?userid=" + userid + "&img_url=&channelkey=" + userid + "&nick=" + nick + "&ver=1.0.0&platform=Android&isguest=true");
		Ask("settutorial?sid=" + LitJson.JsonMapper.ToObject(login)["sid"] + "&step=STAGE");
		Start();
		Click("touchObj");
		Until(() => LobbyMain.instance != null && LobbyMain.instance.nickLabel.Text == nick);
	}
}

// The start path through the title as the host joins it, and the title's nickname rules.
[Collection("Engine")]
public class StartTests
{
	[Fact]
	public void AReturningUserSignsInAndReachesTheLobbyWithItsNameAndCurrencies()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Hero");
			UserData me = UserManager.instance.myUser;
			Assert.Equal(3000, me.coin);
			game.Until(() => LobbyMain.instance.coinLabel.text == "3,000" && LobbyMain.instance.cashLabel.text == me.cash.ToString());
		}
	}

	[Fact]
	public void ANewUserNamesItselfByTheRulesAndStartsInTheTutorialStage()
	{
		using (GameRun game = new GameRun())
		{
			game.Start();
			GameRun.Click("touchObj");
			game.Until(() => GameRun.Shown("nicknamePanel/create"));
			Localization.textFromWeb += "\nTITLE12 = \uac00";
			Localization.Reload();

			// Blank: ignored without a word.
			GameRun.Type("nicknameInput", "  ");
			GameRun.Click("create");
			Assert.False(GameRun.Shown("okButton"));
			// Each refusal with its TITLE message.
			foreach (string[] refusal in new[] { new[] { "xBadWordx", "TITLE7" }, new[] { "ab!", "TITLE8" }, new[] { "a", "TITLE9" },
				new[] { "abcdefghijklmno", "TITLE9" }, new[] { "ab\uac00", "TITLE11" } })
			{
				GameRun.Type("nicknameInput", refusal[0]);
				GameRun.Click("create");
				Assert.Equal(Localization.Localize(refusal[1]), PopupUI.instance.msgLabel.Text);
				GameRun.Click("okButton");
				Assert.False(GameRun.Shown("okButton"));
			}

			// An accepted name is confirmed, then sent: the new user goes to stage 0.
			GameRun.Type("nicknameInput", " Hero ");
			GameRun.Click("create");
			Assert.Equal(string.Format(Localization.Localize("TITLE10"), "Hero"), PopupUI.instance.msgLabel.Text);
			GameRun.Click("okButton");
			game.Until(() => game.scene == "sceneBase");
			Assert.Equal(0, SharedData.stageIndex);
			Assert.Equal("Hero", UserManager.instance.myUser.nick);
		}
	}
}
