using System;
using System.Collections.Generic;
using System.Threading;
using LitJson;
using StandIn;
using UnityEngine;
using Xunit;
using static GameRun;

// The friend screen as the lobby's scene map makes it (FriendMain, MyFriendList, its tabs and rows) against the game
// server stand-in (the lobby's fixture): the tabs, friendship points, requests, search and adding friends, and the
// messages of the results.
[Collection("Engine")]
public class FriendTests : IDisposable
{
	readonly LobbyTests lobby = new LobbyTests();

	public void Dispose()
	{
		lobby.Dispose();
	}

	string Ask(string request)
	{
		return lobby.Ask(request);
	}

	// A player of the stand-in's world signing in (created the first time): its login reply.
	JsonData Player(string userid, string nick)
	{
		return JsonMapper.ToObject(Ask("login?userid=" + userid + "&img_url=&channelkey=" + userid + "&nick=" + nick + "&ver=1.00&platform=Android&isguest=true"));
	}

	// Another player asks Me to be friends; with Me's session, Me accepts.
	void AsksMe(string userid, string nick, string acceptingSid = null)
	{
		JsonData other = Player(userid, nick);
		Ask("addfriend?sid=" + other["sid"] + "&nick=Me");
		if (acceptingSid != null)
			Ask("acceptfriend?sid=" + acceptingSid + "&fusn=" + other["usn"]);
	}

	// "Me" signs in with the sign-in stand-in's Kakao friends (1002 plays, 1003 does not) and the friend screen's
	// tutorial done, and is in the lobby; before is what the world does first (given Me's session).
	void SignIn(Action<string> before = null)
	{
		string sid = Player("4001", "Me")["sid"].ToString();
		if (before != null)
			before(sid);
		UserManager.instance.ParseFriends(Settings.Get("friends"));
		UserManager.instance.ParseLogin(Ask("login?userid=4001&img_url=&channelkey=4001&ver=1.00&platform=Android&isguest=true"));
		UserManager.instance.ParseFriendList(Ask("friendlist?sid=" + UserManager.instance.myUser.sid + "&login=1&fid=1002"));
		UserManager.instance.SetTutorial(TUTORIAL_STEP.FRIEND);
		Application.LoadLevel("lobby_main");
		lobby.Until(() => LobbySceneBase.instance != null && LobbySceneBase.instance.friendMain != null && LobbySceneBase.IsCurrentScene(LobbyScene.Main));
	}

	// The lobby's friend button.
	static MyFriendList OpenFriendScreen()
	{
		GameObject button = new GameObject("friendButton");
		button.AddComponent<ClickToSwitchScene>().scene = LobbyScene.Friend;
		Click(button);
		UnityEngine.Object.Destroy(button);
		Frames();
		return LobbySceneBase.instance.friendMain.GetComponent<FriendMain>().friendList;
	}

	static void Frames()
	{
		for (int i = 0; i < 10; i++)
		{
			Engine.Step(0.05f);
			Thread.Sleep(5);
		}
	}

	static void Click(GameObject go)
	{
		Assert.True(UICamera.Click(go), go.name);
	}

	// Clicks a tab and lets its replies come.
	static void Tab(int number)
	{
		Click(Find("tabs/Checkbox" + number));
		Frames();
	}

	// The names on the rows of that kind shown now, in their order (sorted: in name order).
	static string Rows<T>(bool sorted = false) where T : Component
	{
		List<string> names = new List<string>();
		foreach (T row in (T[])UnityEngine.Object.FindObjectsOfType(typeof(T)))
			names.Add(row.GetComponentInChildren<UISysFontLabel>().Text);
		if (sorted)
			names.Sort(string.CompareOrdinal);
		return string.Join(", ", names);
	}

	// Types a nick in the search field of the requests tab and searches, until the row found (or none) shows.
	void Search(string nick, bool found = true)
	{
		Find("inputText").GetComponent<UIInput>().text = nick;
		Click(Find("searchButton"));
		lobby.Until(() => Rows<GameFriendInviteListSlot>() == (found ? nick : string.Empty));
	}

	// The popup's text once it shows; OK closes it.
	string Popup()
	{
		lobby.Until(() => PopupUI.instance.rootCamera.gameObject.activeSelf);
		string text = PopupUI.instance.msgLabel.Text;
		Click(PopupUI.instance.okButton);
		return text;
	}

	[Fact]
	public void AFriendWhoAskedIsAcceptedAndGetsFriendshipPoints()
	{
		SignIn(me => AsksMe("4002", "Ally"));
		MyFriendList list = OpenFriendScreen();
		Assert.Equal("Friend (user1002)", Rows<MyFriendListSlot>());

		// Beside the seeded players' requests to each new user.
		Tab(4);
		Assert.Equal("Ally, Hunter, Rival", Rows<MyFriendListSlot>());
		Click(Find("acceptBtn"));
		Assert.Equal("Be friends with Ally?", Popup());
		lobby.Until(() => Rows<MyFriendListSlot>() == "Hunter, Rival");
		Assert.Equal("2 requests", list.leftDescLabel.text);

		Tab(3);
		Assert.Equal("Ally", Rows<MyFriendListSlot>());
		Assert.Equal("1 friends", list.leftDescLabel.text);
		Click(Find("sendBtn"));
		Assert.Equal("Send friend points to Ally?", Popup());
		// Sent: the button gives way to the cooldown, and Ally has the points to pick up.
		lobby.Until(() => Find("sendBtn") == null && Find("timeObjectPoint") != null);
		Assert.Equal(1, (int)Player("4002", "Ally")["friendship_recv_cnt"]);
	}

	[Fact]
	public void EachTabShowsItsPartAndItsRows()
	{
		SignIn(me =>
		{
			AsksMe("4002", "Ally", me);
			Player("4003", "Bob");
		});
		MyFriendList list = OpenFriendScreen();
		// First the Kakao friends who play.
		Assert.True(list.listPanel.activeSelf);
		Assert.False(list.rightDescLabel.gameObject.activeSelf);
		Assert.Equal("Friend (user1002)", Rows<MyFriendListSlot>());

		Tab(3);
		Assert.True(list.listPanel.activeSelf);
		Assert.True(list.rightDescLabel.gameObject.activeSelf);
		Assert.Equal("Ally", Rows<MyFriendListSlot>());

		// The requests (the seeded players') and five players recommended: neither friends, nor who asked, nor Me.
		Tab(4);
		Assert.True(list.acceptPanel.activeSelf);
		Assert.False(list.listPanel.activeSelf);
		Assert.Equal("Hunter, Rival", Rows<MyFriendListSlot>());
		lobby.Until(() => System.Text.RegularExpressions.Regex.IsMatch(Rows<GameFriendInviteListSlot>(true), "^((Bob|Ranker[0-9]+)(, |$)){5}$"));

		// The Kakao contacts who do not play, with the invitations sent; an invitation counts.
		Tab(1);
		Assert.True(list.invitePanel.activeSelf);
		Assert.False(list.acceptPanel.activeSelf);
		Assert.Equal(string.Empty, Rows<GameFriendInviteListSlot>());
		Assert.Equal("Contact", Rows<KakaoFriendListSlot>());
		FriendInvitePanel invite = list.invitePanel.GetComponent<FriendInvitePanel>();
		Assert.Equal("0", invite.inviteCountLabel.text);
		Assert.Equal("6-star Dragoon", invite._rewardCharacterLabel.text);
		Click(Find("inviteBtn"));
		Assert.Equal("Invitation sent! A thank-you gift is in your messages.", Popup());
		Assert.Equal("1", invite.inviteCountLabel.text);
		Assert.False(Find("inviteBtn").GetComponent<UIButton>().isEnabled);
	}

	[Fact]
	public void FromTheReadyScreenTheInvitationCountPicksTheTab()
	{
		SignIn();
		LobbySceneBase lobby = LobbySceneBase.instance;
		// Not known yet: asked for (none sent), and the invitations are shown.
		UserManager.instance.myUser.invite_cnt = -1;
		lobby.SwitchScene(LobbyScene.Ready);
		MyFriendList list = OpenFriendScreen();
		this.lobby.Until(() => list.kakaoInviteCheck.isChecked);
		Assert.Equal(0, UserManager.instance.myUser.invite_cnt);
		Assert.Equal(FRIEND_TAB.INVITE, MyFriendList.curTab);

		// Back to Ready, and again with 40 invitations sent: the requests are shown.
		Thread.Sleep(350);
		lobby.SwitchToPrevScene();
		Frames();
		UserManager.instance.myUser.invite_cnt = 40;
		OpenFriendScreen();
		Assert.True(list.inviteCheck.isChecked);
		Assert.Equal(FRIEND_TAB.REQUESTED, MyFriendList.curTab);
	}

	[Fact]
	public void AddingAFoundPlayerShowsTheServersAnswer()
	{
		SignIn(me => Player("4002", "Bob"));
		string me = UserManager.instance.myUser.sid;
		// Elsewhere, after this sign-in: Carl and Me became friends, Me asked Dan.
		AsksMe("4003", "Carl", me);
		Player("4004", "Dan");
		Ask("addfriend?sid=" + me + "&nick=Dan");
		OpenFriendScreen();
		Tab(4);

		// Rival (a seeded player) had asked: friends at once.
		Search("Rival");
		Click(Find("addBtn"));
		Popup();
		Assert.Equal("Rival is now your friend.", Popup());

		Search("Bob");
		Click(Find("addBtn"));
		Assert.Equal("Be friends with Bob?", Popup());
		Assert.Equal("A friend request was sent to Bob.", Popup());
		Assert.Equal(string.Empty, Rows<GameFriendInviteListSlot>());
		Assert.Equal(FRIEND_STATE.REQUEST, Array.Find(UserManager.instance.GetFriendList(), u => u.nick == "Bob").buddystate);

		Search("Carl");
		Click(Find("addBtn"));
		Popup();
		Assert.Equal("Carl is already your friend.", Popup());
		Search("Dan");
		Click(Find("addBtn"));
		Popup();
		Assert.Equal("You already asked Dan.", Popup());

		// No such player: nothing is listed.
		Search("Nobody", false);
	}

	[Fact]
	public void ARequestIsRefusedAndFriendsAreRemovedWithinTheDailyCount()
	{
		SignIn(me =>
		{
			AsksMe("4002", "Ally");
			// Five friends removed elsewhere today; Eve stays.
			for (int i = 0; i < FriendRequests.DeletesADay; i++)
			{
				AsksMe("410" + i, "Old" + i, me);
				Ask("deletefriend?sid=" + me + "&fusn=" + Player("410" + i, "Old" + i)["usn"]);
			}
			AsksMe("4009", "Eve", me);
		});
		OpenFriendScreen();

		Tab(4);
		Click(Find("deleteBtn"));
		Assert.Equal("Refuse the request from Ally?", Popup());
		lobby.Until(() => Rows<MyFriendListSlot>() == "Hunter, Rival");
		Assert.DoesNotContain("Ally", Ask("friendlist?sid=" + UserManager.instance.myUser.sid));

		Tab(3);
		Click(Find("deleteBtn"));
		Assert.Equal("Remove Eve from your friends?", Popup());
		Assert.Equal("You cannot remove more friends today.", Popup());
		Assert.Equal("Eve", Rows<MyFriendListSlot>());
	}

	// The seeded players ask each new user: one accepted, one refused; a visit shows the player's main character, each
	// visit its own. A Kakao friend's row has no delete button (its tab has none).
	[Fact]
	public void TheSeededPlayersAskAndAVisitShowsTheirMainCharacter()
	{
		SignIn(me => lobby.server.world.ByNick("Hunter").Main.level = 5);
		MyFriendList list = OpenFriendScreen();
		Assert.Null(Find("deleteBtn"));
		Click(Find("visitBtn"));
		MyCharacterInfo info = UserInfoMain.instance.GetComponentInChildren<MyCharacterInfo>();
		lobby.Until(() => info.nameLabel.text == "[EEAC4D]LV1[FFFFFF] Knight");
		Assert.Equal(A.CharacterTable.GetGrade(info.data.character), info.gradeGauge.GetComponentsInChildren<UISprite>().Length);
		Assert.Equal("150", info.hpLabel.text);
		Click(Find("backButton"));
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Friend));

		Tab(4);
		Assert.Equal("Hunter, Rival", Rows<MyFriendListSlot>());
		Assert.Equal("2 requests", list.leftDescLabel.text);
		Click(Find("acceptBtn"));
		Assert.Equal("Be friends with Hunter?", Popup());
		lobby.Until(() => Rows<MyFriendListSlot>() == "Rival");
		Click(Find("deleteBtn"));
		Assert.Equal("Refuse the request from Rival?", Popup());
		lobby.Until(() => Rows<MyFriendListSlot>() == string.Empty);

		Tab(3);
		Assert.Equal("Hunter", Rows<MyFriendListSlot>());
		Click(Find("visitBtn"));
		lobby.Until(() => info.nameLabel.text == "[EEAC4D]LV5[FFFFFF] Knight");
	}

	[Fact]
	public void APlayersInfoComesFromTheirRowOrTheirName()
	{
		SignIn(me => AsksMe("4002", "Ally", me));
		OpenFriendScreen();
		Click(Find("friendPointTip"));
		Assert.Equal("Friend points come from your friends.", TooltipUI.instance.titleLabel.text);

		Tab(3);
		Click(Find("visitBtn"));
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.UserInfo));
		Assert.Equal("Ally", UserInfoMain.instance.userData.nick);

		// A name in the chat: the player found, whom Me can ask (Rival had asked: friends at once).
		FriendInfoPopup.instance.SearchUser("Rival");
		lobby.Until(() => FriendInfoPopup.instance.rootCamera.gameObject.activeSelf);
		Assert.Equal("ID Rival", FriendInfoPopup.instance.msgLabel.Text);
		Assert.Equal("Rival", UserInfoMain.instance.userData.nick);
		Click(Find("AddFriendButton"));
		Assert.Equal("Be friends with Rival?", Popup());
		Assert.Equal("Rival is now your friend.", Popup());
	}
}
