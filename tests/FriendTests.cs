using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using LitJson;
using StandIn;
using UnityEngine;
using Xunit;

// The friend screen as the lobby's scene map makes it (FriendMain, MyFriendList, its tabs and rows) against the game
// server stand-in: the tabs, friendship points, requests, search and adding friends, and the messages of the results.
[Collection("Engine")]
public class FriendTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly string url;
	readonly string prefs = Path.GetTempFileName();

	public FriendTests()
	{
		Engine.Reset();
		File.Delete(prefs);
		Engine.PrefsPath = prefs;
		url = "http://127.0.0.1:" + server.Start(0) + "/";
		ServerInfo.url = url;
		Activity.Install();
		Prefabs.Register();
		Engine.SceneLoader = Scenes.Load;
	}

	public void Dispose()
	{
		server.Stop();
		Engine.Reset();
		File.Delete(prefs);
	}

	string Ask(string request)
	{
		return Uri.UnescapeDataString(new HttpClient().GetStringAsync(url + request).Result);
	}

	// A player of the stand-in's world signing in (created on the first time): its login reply.
	JsonData Player(string userid, string nick)
	{
		return JsonMapper.ToObject(Ask("login?userid=" + userid + "&img_url=&channelkey=" + userid + "&nick=" + nick + "&ver=1.00&platform=Android&isguest=true"));
	}

	// "Me" signs in with the sign-in stand-in's Kakao friends (1002 plays, 1003 does not), the friend screen's
	// tutorial done, and goes from the lobby to the friend screen; before is what the world does first.
	MyFriendList OpenFriendScreen(Action<string> before = null)
	{
		string sid = Player("4001", "Me")["sid"].ToString();
		if (before != null)
			before(sid);
		UserManager.instance.Clear();
		UserManager.instance.ParseFriends(Settings.Get("friends"));
		UserManager.instance.ParseLogin(Ask("login?userid=4001&img_url=&channelkey=4001&ver=1.00&platform=Android&isguest=true"));
		UserManager.instance.ParseFriendList(Ask("friendlist?sid=" + UserManager.instance.myUser.sid + "&login=1&fid=1002"));
		UserManager.instance.SetTutorial(TUTORIAL_STEP.FRIEND);
		Application.LoadLevel("lobby_main");
		Until(() => LobbySceneBase.instance != null && LobbySceneBase.instance.friendMain != null && LobbySceneBase.IsCurrentScene(LobbyScene.Main));
		// The lobby's friend button.
		GameObject button = new GameObject("friendButton");
		button.AddComponent<ClickToSwitchScene>().scene = LobbyScene.Friend;
		Click(button);
		Engine.Step(0.05f);
		return LobbySceneBase.instance.friendMain.GetComponent<FriendMain>().friendList;
	}

	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Engine.Step(0.05f);
			Thread.Sleep(5);
		}
		Assert.True(done());
	}

	static void Click(GameObject go)
	{
		Assert.True(UICamera.Click(go), go.name);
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

	// Clicks a tab and lets its replies come.
	static void Tab(int number)
	{
		Click(Find("tabs/Checkbox" + number));
		for (int i = 0; i < 10; i++)
		{
			Engine.Step(0.05f);
			Thread.Sleep(5);
		}
	}

	// The names on the rows of that kind shown now.
	static string Rows<T>() where T : Component
	{
		List<string> names = new List<string>();
		foreach (T row in (T[])UnityEngine.Object.FindObjectsOfType(typeof(T)))
			names.Add(row.GetComponentInChildren<UISysFontLabel>().Text);
		return string.Join(", ", names);
	}

	// The popup's text once it shows; OK closes it.
	static string Popup()
	{
		Until(() => PopupUI.instance.rootCamera.gameObject.activeSelf);
		string text = PopupUI.instance.msgLabel.Text;
		Click(PopupUI.instance.okButton);
		return text;
	}

	[Fact]
	public void AFriendWhoAskedIsAcceptedAndGetsFriendshipPoints()
	{
		MyFriendList list = OpenFriendScreen(me => Ask("addfriend?sid=" + Player("4002", "Ally")["sid"] + "&nick=Me"));
		Assert.Equal("Friend (user1002)", Rows<MyFriendListSlot>());

		Tab(4);
		Assert.Equal("Ally", Rows<MyFriendListSlot>());
		Click(Find("acceptBtn"));
		Assert.Equal("Be friends with Ally?", Popup());
		Until(() => Rows<MyFriendListSlot>() == string.Empty);
		Assert.Equal("0 requests", list.leftDescLabel.text);

		Tab(3);
		Assert.Equal("Ally", Rows<MyFriendListSlot>());
		Assert.Equal("1 friends", list.leftDescLabel.text);
		Click(Find("sendBtn"));
		Assert.Equal("Send friend points to Ally?", Popup());
		// Sent: the button gives way to the cooldown, and Ally has the points to pick up.
		Until(() => Find("sendBtn") == null && Find("timeObjectPoint") != null);
		Assert.Equal(1, (int)Player("4002", "Ally")["friendship_recv_cnt"]);
	}
}
