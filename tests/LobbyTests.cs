using System;
using System.Threading;
using LitJson;
using StandIn;
using UnityEngine;
using Xunit;
using static GameRun;

// The lobby's Main screen through the host's scene map (LobbySceneBase, LobbyMain) against the stand-in servers (the
// game's run, GameRun, with the game server's address known and no one signed in: the tests sign in themselves).
[Collection("Engine")]
public class LobbyTests : IDisposable
{
	readonly GameRun game = new GameRun();

	public LobbyTests()
	{
		ServerInfo.url = game.url;
		UserManager.instance.Clear();
		// As the title leaves it: no screen to enter the lobby on (a stage of an earlier test may have set one).
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.None;
	}

	public void Dispose()
	{
		game.Dispose();
	}

	internal GameServer server
	{
		get { return game.server; }
	}

	internal string Ask(string request)
	{
		return game.Ask(request);
	}

	// Signs in as the title does (the Kakao account, then login) and returns the session id.
	internal string SignIn(string userid, string nick)
	{
		UserManager.instance.ParseLocalUser(new JsonReader("{\"userid\":\"" + userid + "\",\"name\":\"" + nick + "\",\"profile_image_url\":\"\",\"channelkey\":\"" + userid + "\"}"), true);
		UserManager.instance.ParseLogin(Ask("login?userid=" + userid + "&img_url=&channelkey=" + userid + "&nick=" + nick + "&ver=1.00&platform=Android&isguest=true"));
		return UserManager.instance.myUser.sid;
	}

	internal void Until(Func<bool> done)
	{
		game.Until(done);
	}

	// The lobby_main scene as the title loads it, until the Main screen shows the user.
	internal LobbyMain EnterLobby()
	{
		LobbyMain before = LobbyMain.instance;
		Application.LoadLevel("lobby_main");
		Until(() => LobbyMain.instance != null && LobbyMain.instance != before && LobbyMain.instance.nickLabel.Text == UserManager.instance.myUser.nick);
		return LobbyMain.instance;
	}

	// A returning user whose tutorials are done, with friend points a friend sent (today's second sign-in).
	internal void SignInReturning(string userid, string nick)
	{
		string sid = SignIn(userid, nick);
		Ask("settutorial?sid=" + sid + "&step=STAGE");
		Ask("settutorial?sid=" + sid + "&step=DUNGEON");
		server.world.ByUserid(userid).chars.RemoveAll(c => c.ctype == GameWorld.TutorialHero); // (the tutorial's hero sold)
		string friend = JsonMapper.ToObject(Ask("login?userid=9" + userid + "&img_url=&channelkey=&nick=F" + nick + "&ver=1.00&platform=Android&isguest=true"))["sid"].ToString();
		Ask("sendfriendshippnt?sid=" + friend + "&fusn=" + UserManager.instance.myUser.usn);
		UserManager.instance.Clear();
		SignIn(userid, nick);
	}

	[Fact]
	public void TheLobbyShowsTheServersValuesPicksUpFriendPointsReceivesAMessageAndSwitchesScreens()
	{
		SignInReturning("2001", "Lobbyist");
		SharedData.isEnteredFromTitle = true;
		LobbyMain main = EnterLobby();
		Assert.Equal("3,000", main.coinLabel.text);
		Assert.Equal("50", main.cashLabel.text);
		Assert.Equal("0/1000", main.friendPointLabel.text);
		Until(() => main.keyLabel.text == "MAX");

		// Mission list, event reward, history; no new attendance today: the friend points are offered at once.
		Until(() => main.friendShipRewardPanel.activeSelf);
		Assert.Null(Find("AttendancePopupUI(Clone)"));
		Click("pickupButton");
		Until(() => main.friendPointLabel.text == "10/1000");

		// Then the shop events: the buy offer (closing it asks first), then the special shop.
		Until(() => main.shopBuyEvent.buyBtn.gameObject.activeInHierarchy && !ProgressUI.IsVisible());
		Click("closeBtn");
		Click("okButton");
		Assert.True(main.shopBuyEvent.shopBtn.gameObject.activeInHierarchy);
		Click("closeBtn");
		Assert.False(main.shopBuyEvent.gameObject.activeSelf);

		// The message box: the welcome gift, read: its coins arrive and it leaves the box.
		Assert.NotNull(Find("messageButton/newIcon/new"));
		Click("messageButton");
		GameObject box = Find("messageList");
		Until(() => box.GetComponentInChildren<MessageListSlot>() != null);
		MessageListSlot message = box.GetComponentInChildren<MessageListSlot>();
		Assert.Equal("Admin: Coins x1000", message.descLabel.text);
		Assert.NotEqual(string.Empty, message.timeLabel.text);
		Click("readButton");
		Until(() => main.coinLabel.text == "4,000" && box.GetComponentInChildren<MessageListSlot>() == null);
		Assert.Null(Find("messageButton/newIcon/new"));
		Click("messageBox/closeButton");

		// To the shop and back.
		Click("shopButton");
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Shop) && !main.gameObject.activeSelf);
		Until(() => Time.realtimeSinceStartup > 0.3f); // Back is not taken within 0.3 s of the last one (or of the start)
		Click("backButton");
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Main) && main.gameObject.activeSelf);

		// A guest is refused the friends (and the shop) with a notice.
		UserManager.instance.myUser.isGuest = true;
		Click("friendButton");
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Main));
		Assert.Equal(Localization.Localize("ERROR19"), PopupUI.instance.msgLabel.Text);
		Click("okButton");
		UserManager.instance.myUser.isGuest = false;

		// A player searched by nickname: the user's info, whose Back goes to the PvP games screen.
		UserManager.instance.remote_userinfo.nick = "Rival";
		main.SearchUser();
		Until(() => LobbySceneBase.IsCurrentScene(LobbyScene.UserInfo));
		Assert.Equal("Rival", UserInfoMain.instance.userData.nick);
		float back = Time.realtimeSinceStartup;
		Until(() => Time.realtimeSinceStartup > back + 0.3f);
		Click("backButton");
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Games));
	}

	[Fact]
	public void ShopEventsShowOneAtATimeTheFirstBuyAndTheBuyOfferBeforeTheSpecialShopOnceADay()
	{
		SignInReturning("2004", "Shopper");
		SharedData.isEnteredFromTitle = false;
		ShopBuyEvent events = EnterLobby().shopBuyEvent;
		string reply = "{\"buy_event_list\":[{\"item_id\":\"1002\",\"max_recv_cnt\":3},{\"item_id\":\"1001\",\"max_recv_cnt\":1}],\"first_buy_event\":true}";

		events.Show(reply);
		Assert.Equal("buy offer", Shown(events));
		events.ShowFirstBuy();
		Assert.Equal("first buy", Shown(events));
		Click("okBtn");
		Assert.Equal("special shop", Shown(events));
		Click("closeBtn");
		Assert.Equal("none", Shown(events));

		// Seen today: not again. The lobby takes touches again.
		events.Show(reply);
		Assert.Equal("none", Shown(events));
		Click("shopButton");
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Shop));
	}

	[Fact]
	public void OnResumeTheSessionIsCheckedAndAnEndedOneLeadsToTheTitle()
	{
		SignInReturning("2005", "Sleeper");
		SharedData.isEnteredFromTitle = false;
		EnterLobby();
		string scene = null;
		Engine.SceneLoader = (name, additive) => scene = name;
		GameObject timeout = Find("TimeoutObject");

		// The engine's resume: the session is still good, nothing happens.
		Until(() => !ProgressUI.IsVisible());
		timeout.SendMessage("OnApplicationPause", false);
		for (int i = 0; i < 20; i++) { Engine.Step(0.05f); Thread.Sleep(5); }
		Assert.Null(Find("PopupUI(Clone)/rootCamera"));

		// The same account signs in elsewhere: this session has ended, the resume goes to the title.
		Ask("login?userid=2005&img_url=&channelkey=2005&ver=1.00&platform=Android&isguest=true");
		Until(() => !ProgressUI.IsVisible()); // a resume while a request shows its progress is not checked
		timeout.SendMessage("OnApplicationPause", false);
		Until(() => Find("PopupUI(Clone)/rootCamera") != null);
		Assert.Equal(Localization.Localize("ERROR2"), PopupUI.instance.msgLabel.Text);
		Click("okButton");
		Until(() => scene == "logo");
	}

	// The event stage: the counter is the server's play limit less the plays made; its button opens Ready on stage 90102,
	// whose start takes one of the plays and no key, and loads the event stage's level.
	[Fact]
	public void TheEventCounterShowsThePlaysLeftAndItsStageStartsWithoutAKey()
	{
		SignInReturning("2006", "Eventer");
		Player me = server.world.ByUserid("2006");
		me.eventPlays = 1;
		UserManager.instance.Clear();
		SignIn("2006", "Eventer");
		SharedData.isEnteredFromTitle = false;
		LobbyMain main = EnterLobby();
		Assert.Equal("[FBFE00]2[-]/3", main.eventStageLabel.text);

		Click("eventStage");
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Ready));
		Assert.Equal(90102, SharedData.stageIndex);
		game.ClickInTurn("ReadyMain/startButton", "friendListCamera/startButton");
		Until(() => game.scene == "stage_event" && LevelManager.instance != null && LevelManager.instance.isControlEnabled());
		Assert.Equal(90102, me.game.stage);
		Assert.Equal(2, me.eventPlays);
		Assert.Equal(5, me.life.count);
		Assert.Equal(5, UserManager.instance.myUser.life);
	}

	// The timed lobby is the settings' "lobby": Halloween's shows its decorations and effect; Pong's lists the Pong row
	// with the event missions, and when an alarm-only mission is found done in the mission list after a stage, the Pong
	// popup shows it: the row and the popup's button launch Pong.
	[Fact]
	public void TheTimedLobbyShowsHalloweensPartsOrPongsRowAndPopupThatLaunchPong()
	{
		int launches = 0;
		Func<string, object[], object> activity = Engine.ActivityHandler;
		Engine.ActivityHandler = (method, args) => { launches += method == "launchPong" ? 1 : 0; return activity(method, args); };
		try
		{
			Settings.Set("lobby", "1");
			SignInReturning("2007", "Ghost");
			SharedData.isEnteredFromTitle = false;
			LobbyMain main = EnterLobby();
			Assert.True(Find("LobbyMain/halloween") != null && main.bgEffect.activeSelf);

			Settings.Set("lobby", "2");
			UserManager.instance.Clear();
			string sid = SignIn("2007", "Ghost");
			UserManager.instance.ParseFriends(Settings.Get("friends"));
			SharedData.isEnteredFromTitle = true;
			main = EnterLobby();
			Assert.True(Find("LobbyMain/halloween") == null && !main.bgEffect.activeSelf);
			Until(() => UICamera.Click(Find("missionButton")));
			Until(() => Find("missionList/MissionPongListSlot(Clone)") != null);
			Click("MissionPongListSlot(Clone)");
			Assert.Equal(1, launches);

			// An invitation finishes an alarm-only mission, told not in its reply but in the mission list a stage's result
			// asks for; back in the lobby (what follows the attendance card), the Pong popup.
			Click("missionPanel/closeButton");
			Click("friendButton");
			Engine.Step(0.05f); // (the friend screen's Start opens its last tab)
			game.ClickInTurn("tabs/Checkbox1", "inviteBtn");
			Until(() => UserManager.instance.myUser.invite_cnt == 1);
			MissionManager.UpdatePongMissionList(Ask("getmissionlist?sid=" + sid));
			AttendancePopupUI.instance.Show(2);
			Assert.Equal("Invite a friend complete!", PongPopupUI.instance.descLabel.text);
			Click("PongPopupUI(Clone)/rootCamera/ClickLaunchButton");
			Assert.Equal(2, launches);
			Assert.False(PongPopupUI.instance.gameObject.activeSelf);
		}
		finally
		{
			Settings.Set("lobby", "0");
			Engine.ActivityHandler = activity;
		}
	}

	static string Shown(ShopBuyEvent events)
	{
		if (!events.gameObject.activeSelf)
			return "none";
		return events.okBtn.gameObject.activeSelf ? "first buy" : events.buyBtn.gameObject.activeSelf ? "buy offer" : events.shopBtn.gameObject.activeSelf ? "special shop" : "?";
	}

	[Fact]
	public void TheAttendanceCardIsShownOnlyForANewAttendanceAndTheLobbyGoesOnWhenItCloses()
	{
		// Today's first sign-in: a new attendance (day 1). The lobby's tutorial waits for the card.
		SignIn("2003", "Newcomer");
		Assert.Equal(1, UserManager.instance.myUser.attendance_new);
		SharedData.isEnteredFromTitle = true;
		EnterLobby();
		Until(() => Find("day1/sprReceive") != null);
		Assert.Null(Find("day2/sprReceive"));
		Assert.False(TutorialUI.instance.descBox.activeInHierarchy);
		Click("AttendancePopupUI(Clone)/rootCamera/closeButton");
		Until(() => TutorialUI.instance.descBox.activeInHierarchy);
		Assert.Null(Find("AttendancePopupUI(Clone)"));

		// Shown once: no new attendance now, so no card, and what follows it (the rewards, then the shop events) runs at once.
		AttendancePopupUI.instance.Show(1);
		Assert.Null(Find("AttendancePopupUI(Clone)"));
		Until(() => LobbyMain.instance.shopBuyEvent.buyBtn.gameObject.activeInHierarchy);
	}
}
