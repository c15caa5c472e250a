using System;
using System.Net.Http;
using LitJson;
using StandIn;
using UnityEngine;
using Xunit;

// The signed-in user's data from the game server stand-in's replies (login, friendlist) and the Kakao SDK answers,
// and the tutorial steps kept through the server.
[Collection("Engine")]
public class UserTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly int port;
	readonly HttpClient http = new HttpClient();
	readonly string url;

	public UserTests()
	{
		Engine.Reset();
		port = server.Start(0);
		url = "http://127.0.0.1:" + port + "/";
		UserManager.instance.Clear();
	}

	public void Dispose()
	{
		server.Stop();
		Engine.Reset();
	}

	// A game request sent plainly (GET): the stand-in answers with the URL-escaped reply text.
	string Ask(string request)
	{
		string body = http.GetStringAsync(url + request).Result;
		return Uri.UnescapeDataString(body);
	}

	void SignIn(string userid, string nick)
	{
		UserManager.instance.ParseLocalUser(new JsonReader("{\"userid\":\"" + userid + "\",\"name\":\"" + nick + "\",\"profile_image_url\":\"\",\"channelkey\":\"" + userid + "\"}"), true);
		UserManager.instance.ParseLogin(Ask("login?userid=" + userid + "&img_url=&channelkey=" + userid + "&nick=" + nick + "&ver=1.00&platform=Android&isguest=true"));
	}

	[Fact]
	public void LoginFillsTheUserAndItsParty()
	{
		SignIn("1001", "Tester");

		UserData me = UserManager.instance.myUser;
		Assert.False(string.IsNullOrEmpty(me.sid));
		Assert.True(me.usn > 0);
		Assert.Equal("Tester", me.nick);
		Assert.Equal("1001", me.kakaoUserData.userid);
		Assert.Equal(4, me.character_list.Count); // the party and the stage tutorial's hero
		Assert.Same(UserManager.instance.GetCharCsn(me.csn), UserManager.instance.GetSlotCharacterData(1));
		Assert.NotNull(UserManager.instance.GetSlotCharacterData(3));
	}

	[Fact]
	public void KakaoFriendsGetTheirGameSideFromTheFriendList()
	{
		UserManager.instance.ParseFriends("[{\"userid\":\"1002\",\"name\":\"Friend\",\"profile_image_url\":\"\",\"channelkey\":\"1002\"},"
			+ "{\"userid\":\"1003\",\"name\":\"Contact\",\"app_user\":false}]");
		SignIn("1001", "Tester");
		UserData friend = UserManager.instance.GetFriendList()[0];
		Assert.Equal(0, friend.usn);

		UserManager.instance.ParseFriendList(Ask("friendlist?sid=" + UserManager.instance.myUser.sid + "&login=1&fid=1002"));

		UserData[] friends = UserManager.instance.GetFriendList();
		Assert.Single(friends);
		Assert.Same(friend, friends[0]);
		Assert.True(friend.isKakaoFriend);
		Assert.True(friend.usn > 0);
		Assert.Equal("Friend", friend.kakaoUserData.name);
		Assert.False(string.IsNullOrEmpty(friend.nick));
		Assert.Equal(FRIEND_STATE.ISFRIEND, friend.buddystate);
		Assert.Same(friend, UserManager.instance.GetFriend(friend.usn));
		Assert.Equal("1003", Assert.Single(UserManager.instance.oz).userid);
	}

	[Fact]
	public void ATutorialStepIsCompletedThroughTheServer()
	{
		SignIn("1001", "Tester");
		Assert.False(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.EQUIP));

		ServerInfo.url = url;
		Prefabs.Register();
		Receiver receiver = new GameObject("receiver").AddComponent<Receiver>();
		UserManager.instance.SetTutorial(TUTORIAL_STEP.EQUIP, receiver.gameObject, "onDone");
		Assert.True(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.EQUIP));
		for (int i = 0; i < 500 && receiver.text == null; i++)
		{
			Engine.Step(0.02f);
			System.Threading.Thread.Sleep(5);
		}
		Assert.Contains("coin", receiver.text);

		// The server keeps it: a new login still has it.
		UserManager.instance.Clear();
		SignIn("1001", "Tester");
		Assert.True(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.EQUIP));
		Assert.False(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.ENCHANT));
	}

	public class Receiver : MonoBehaviour
	{
		public string text;

		void onDone(string reply)
		{
			text = reply;
		}
	}
}
