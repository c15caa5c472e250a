/*
 * Checks how the user manager fills the signed-in user, the friend list and tutorial progress from
 * server replies and friend data, on a lobby fixture disposed after each test. Sign-in and
 * requests go through the fixture, and the reply text is then parsed directly. The tutorial test
 * waits in wall-clock time as well as frames, because its reply reaches the receiver only later.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

// The signed-in user's data from the game server stand-in's replies (login, friendlist) and the Kakao SDK answers,
// and the tutorial steps kept through the server (on the lobby's fixture).
[Collection("Engine")]
public class UserTests : IDisposable
{
	readonly LobbyTests lobby = new LobbyTests();

	public void Dispose()
	{
		lobby.Dispose();
	}

	[Fact]
	public void LoginFillsTheUserAndItsParty()
	{
		lobby.SignIn("1001", "Tester");

		UserData me = UserManager.instance.myUser;
		Assert.False(string.IsNullOrEmpty(me.sid));
		Assert.True(me.usn > 0);
		Assert.Equal("Tester", me.nick);
		Assert.Equal("1001", me.kakaoUserData.userid);
		Assert.Equal(4, me.character_list.Count); // the party and the stage tutorial's hero
		// The csn character and slot 1 must be the very same object, not equal copies.
		Assert.Same(UserManager.instance.GetCharCsn(me.csn), UserManager.instance.GetSlotCharacterData(1));
		Assert.NotNull(UserManager.instance.GetSlotCharacterData(3));
	}

	[Fact]
	public void KakaoFriendsGetTheirGameSideFromTheFriendList()
	{
		// Friend data is parsed before sign-in. The second entry has app_user set to false.
		UserManager.instance.ParseFriends("[{\"userid\":\"1002\",\"name\":\"Friend\",\"profile_image_url\":\"\",\"channelkey\":\"1002\"},"
			+ "{\"userid\":\"1003\",\"name\":\"Contact\",\"app_user\":false}]");
		lobby.SignIn("1001", "Tester");
		UserData friend = UserManager.instance.GetFriendList()[0];
		// Before the friend list request the friend has no game side yet, so its usn is still 0.
		Assert.Equal(0, friend.usn);

		// Parsing merges into the existing friend object rather than replacing it, as the Same
		// check below proves.
		UserManager.instance.ParseFriendList(lobby.Ask("friendlist?sid=" + UserManager.instance.myUser.sid + "&login=1&fid=1002"));

		UserData[] friends = UserManager.instance.GetFriendList();
		Assert.Equal(3, friends.Length); // and the seeded players' requests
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
		lobby.SignIn("1001", "Tester");
		Assert.False(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.EQUIP));

		Receiver receiver = new GameObject("receiver").AddComponent<Receiver>();
		UserManager.instance.SetTutorial(TUTORIAL_STEP.EQUIP, receiver.gameObject, "onDone");
		// The step counts as completed locally at once, before any reply arrives.
		Assert.True(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.EQUIP));
		// Polls up to 500 frames with a 5 ms sleep each, giving the reply about 2.5 seconds to
		// reach onDone.
		for (int i = 0; i < 500 && receiver.text == null; i++)
		{
			Engine.Step(0.02f);
			System.Threading.Thread.Sleep(5);
		}
		Assert.Contains("coin", receiver.text);

		// The server keeps it: a new login still has it.
		UserManager.instance.Clear();
		lobby.SignIn("1001", "Tester");
		Assert.True(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.EQUIP));
		Assert.False(UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.ENCHANT));
	}

	public class Receiver : MonoBehaviour
	{
		public string text;

		/// <summary>
		/// Named by the string given to SetTutorial. It keeps the reply text for the test to read.
		/// </summary>
		void onDone(string reply)
		{
			text = reply;
		}
	}
}
