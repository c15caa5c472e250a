using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// The missions: the lobby's mission tab (MissionList and its rows, as the host's scene map makes them) against the
// game server stand-in (the lobby's fixture), the category tabs, and the queue of completion popups.
[Collection("Engine")]
public class MissionTests : IDisposable
{
	readonly LobbyTests lobby = new LobbyTests();

	public MissionTests()
	{
		MissionManager.Reset();
		MissionManager.login_updated = true;
	}

	public void Dispose()
	{
		lobby.Dispose();
		MissionManager.Reset();
	}

	// A returning user who has played a game and added a friend (both missions finished on the server), in the lobby.
	MissionList OpenMissions()
	{
		lobby.SignInReturning("5001", "Quester");
		string sid = UserManager.instance.myUser.sid;
		lobby.Ask("startgame?sid=" + sid + "&stage=10101");
		lobby.Ask("addfriend?sid=" + sid + "&nick=FQuester");
		SharedData.isEnteredFromTitle = true;
		lobby.EnterLobby();
		lobby.Until(() => GameRun.Find("missionButton/newIcon/new") != null);
		// The button takes the touch once the lobby's requests are answered (the progress overlay gone).
		lobby.Until(() => UICamera.Click(GameRun.Find("missionButton")));
		MissionList list = GameRun.Find("missionPanel/missionScroll/missionList").GetComponent<MissionList>();
		lobby.Until(() => Rows(list).Length > 0 && Rows(list)[0].titleLabel.text != string.Empty);
		return list;
	}

	static MissionListSlot[] Rows(MissionList list)
	{
		return list.GetComponentsInChildren<MissionListSlot>();
	}

	static string[] Titles(MissionList list)
	{
		return Rows(list).Select(row => row.data.title).ToArray();
	}

	[Fact]
	public void TheMissionTabShowsTheServersProgressAndAFinishedMissionsRewardIsClaimed()
	{
		MissionList list = OpenMissions();
		GameRun.Click("tabs/tab1");
		lobby.Until(() => Titles(list).SequenceEqual(new[] { "Play a game", "Clear a stage" }) && Rows(list)[1].progressLabel.text == "0/1");
		MissionListSlot done = Rows(list)[0];
		Assert.True(done.accomplishObject.activeSelf);
		Assert.Equal("[FF5951]Mission complete!", done.accomplishLabel.text);
		Assert.Equal("500", done.rewardObject[0].GetComponentInChildren<UILabel>().text);

		UICamera.Click(done.gameObject);
		lobby.Until(() => LobbyMain.instance.coinLabel.text == "3,500");
		lobby.Until(() => Titles(list).SequenceEqual(new[] { "Clear a stage", "Play a game" }) && Rows(list)[1].rewardYObject.activeSelf);
		Assert.False(Rows(list)[1].accomplishObject.activeSelf);
		Assert.False(list.receiveButton.isEnabled);
		Assert.Equal(3500, UserManager.instance.myUser.coin);
	}

	// Tab i shows category i + 1 only (alarm-only missions in none); an event mission opens the event tab; the new
	// marks and the receive button follow the finished, unclaimed missions of each tab, and receive-all claims only the
	// selected tab's.
	[Fact]
	public void EachTabShowsItsCategoryAndReceiveAllClaimsOnlyThatTabs()
	{
		MissionList list = OpenMissions();
		Assert.True(list.checkBoxes[3].isChecked);
		Assert.Equal(new[] { "Make a friend" }, Titles(list));
		Assert.Equal(new[] { true, false, false, true }, list.newIcons.Select(icon => icon.gameObject.activeSelf).ToArray());
		Assert.True(list.receiveButton.isEnabled);

		GameRun.Click("tabs/tab2");
		lobby.Until(() => Titles(list).SequenceEqual(new[] { "Send friend points" }) && Rows(list)[0].progressLabel.text == "0/5");
		Assert.False(list.receiveButton.isEnabled);
		GameRun.Click("tabs/tab3");
		lobby.Until(() => Rows(list).Length == 0);

		GameRun.Click("tabs/tab1");
		lobby.Until(() => list.receiveButton.isEnabled);
		GameRun.Click("missionPanel/receiveButton");
		lobby.Until(() => MissionManager.GetMissionData(1).reward_yn);
		Assert.False(MissionManager.GetMissionData(100001).reward_yn);
		Assert.Equal(new[] { false, false, false, true }, list.newIcons.Select(icon => icon.gameObject.activeSelf).ToArray());
	}

	// Missions reported finished (a reply's mission_list) pop up one at a time, in order, each once; ids without
	// mission data are skipped; the popup hides after the last.
	[Fact]
	public void FinishedMissionsPopUpOneAtATime()
	{
		MissionManager.UpdateMissionList(Reader("[{\"mission_id\":1,\"accomplish_yn\":true},{\"mission_id\":77,\"accomplish_yn\":true}]"));
		MissionAlarmUI popup = MissionAlarmUI.instance;
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("Play a game", popup.titleLabel.text);

		MissionAlarmUI.Show(new List<int> { 77, 1001 });
		MissionManager.UpdateMissionList(Reader("[{\"mission_id\":1,\"accomplish_yn\":true},{\"mission_id\":100001,\"accomplish_yn\":true}]"), false, false);
		MissionManager.CheckAlarm();
		Assert.Equal("Play a game", popup.titleLabel.text);
		Assert.Equal(new[] { "Send friend points", null }, new[] { NextPopup(popup), NextPopup(popup) });

		MissionManager.UpdateMissionList(Reader("[{\"mission_id\":100001,\"accomplish_yn\":true}]"));
		Assert.Equal("Make a friend", popup.titleLabel.text);
		Assert.Null(NextPopup(popup));
	}

	// A reader at a mission_list property's value, as the replies' handlers pass it.
	static JsonReader Reader(string list)
	{
		JsonReader reader = new JsonReader("{\"mission_list\":" + list + "}");
		reader.Read();
		reader.Read();
		return reader;
	}

	// Frames until the popup shows another mission (its title) or hides (null).
	static string NextPopup(MissionAlarmUI popup)
	{
		string title = popup.titleLabel.text;
		for (int i = 0; i < 100 && popup.gameObject.activeSelf && popup.titleLabel.text == title; i++)
			StandIn.Engine.Step(0.1f);
		return popup.gameObject.activeSelf ? popup.titleLabel.text : null;
	}
}
