// The game modes as the lobby_gamemode and lobby_games scenes hold them (part of the scene map): the mode buttons, and
// GamesMain's parts: the ranking tabs, the ranking list (rows in a draggable panel; SurvivorRankList pages by how far
// it is pulled), the reward button and its result, the reward list, the boss panel's info and honor exchange.
using StandIn;
using UnityEngine;
using static Prefabs;

public static class GamesParts
{
	// The GameMode screen: a button per mode opens the Games screen on it.
	public static GameObject Modes(GameObject go)
	{
		string[] names = { "survivorButton", "pvpButton", "bossButton", "pvpNewbieButton" };
		for (int i = 0; i < names.Length; i++)
			Child(go, names[i]).AddComponent<OpenGameMode>().gameMode = (GAME_MODE)i;
		return go;
	}

	// On GamesMain's template (Scenes' lobby_games), after its mode panels and reward list.
	public static void Main(GamesMain games)
	{
		GameObject go = games.gameObject;
		// Each mode's panel, hidden until chosen: its rank's title is printed in a font (the rank is placed by its width).
		UIFont font = new GameObject("font").AddComponent<UIFont>();
		games.modeData[(int)GAME_MODE.SURVIVOR].GetComponent<SurvivorLabel>().rankStaticLabel.font = font;
		games.modeData[(int)GAME_MODE.PVP].GetComponent<PVPLabel>().rankStaticLabel.font = font;
		games.modeData[(int)GAME_MODE.BOSS].GetComponent<BossModeLabel>().rankStaticLabel.font = font;
		games.modeData[(int)GAME_MODE.PVPNEWBIE].GetComponent<PVPNewbieLabel>().rankStaticLabel.font = font;
		foreach (GameObject panel in games.modeData)
			panel.SetActive(false);
		Button(games.rewardButton.gameObject, "ClickReward", go);
		Button(Child(go, "rewardListButton"), "ShowRewardList", go);
		Child(go, "readyButton").AddComponent<ClickToSwitchScene>().scene = LobbyScene.Ready;

		// The tabs, two radio groups checked at the start: the whole ranking or the friends', and (of the whole) the
		// top or around me. Each change sends ToggleRanking.
		GameObject scope = Child(go, "scopeTabs");
		Tab(games.totalRankCheckbox, scope, go, true);
		Tab(Child(scope, "friendRankCheckbox").AddComponent<UICustomCheckbox>(), scope, go, false);
		GameObject place = Child(go, "placeTabs");
		Tab(games.topRankCheckbox, place, go, true);
		Tab(games.myRankCheckbox, place, go, false);

		// The list: a grid of rows 66 apart in a panel showing 282 (SurvivorRankList's measures); a row can be dragged.
		GameObject view = Child(go, "rankPanel");
		view.AddComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 480f, 282f);
		view.AddComponent<UIDraggablePanel>();
		games.rankList.transform.parent = view.transform;
		UICustomGrid grid = games.rankList.AddComponent<UICustomGrid>();
		grid.maxPerLine = 1;
		grid.cellHeight = 66f;
		SurvivorRankList list = games.rankList.AddComponent<SurvivorRankList>();
		list.main = go;
		list.prefab = Engine.Build("RankListSlot", typeof(RankListSlot), typeof(UIDragPanelContents));

		// The reward of the last period: its four item slots; closed by its button.
		PVPRewardResultPanel result = games.rewardResultPanel;
		result.itemSlots = Children<PVPRewardItemSlot>(result.gameObject, "item", 4);
		Panel(Child(result.gameObject, "closeButton"), new GameObject[0], result.gameObject);
		result.gameObject.SetActive(false);

		// The reward list: the mode's rewards, its ranking or play-count reward shown by a checkbox; closed by its button.
		Part(games.rewardList, "rewardTab", typeof(UICustomCheckbox), typeof(PVPRewardPanel)).GetComponent<UICustomCheckbox>().startsChecked = true;
		Panel(Child(games.rewardList, "closeButton"), new GameObject[0], games.rewardList);
		games.rewardList.SetActive(false);

		// The newcomers' PvP panel goes to the PvP one.
		Button(Child(games.modeData[(int)GAME_MODE.PVPNEWBIE], "toPvpButton"), "ClickPVP", go);

		// The boss panel: the boss of the week and its time bar, and the honor exchange (a star button per goods index,
		// its confirmation popup), opened by its button.
		GameObject boss = games.modeData[(int)GAME_MODE.BOSS];
		Part(boss, "bossInfo", typeof(BossInfo));
		Part(boss, "weeklyTimeBar", typeof(BossWeeklyTimeBar));
		GameObject honor = Part(boss, "honorChanging", typeof(HonorChanging));
		HonorChanging exchange = honor.GetComponent<HonorChanging>();
		exchange.main.transform.parent = null;
		exchange.main = go;
		for (int i = 1; i <= 4; i++)
			Button(Child(honor, "star" + (2 + i) + "Button"), "SetSendId_" + i, honor);
		GameObject popup = exchange.popupPanel.gameObject;
		GameObject ok = Child(popup, "exchangeButton");
		Button(ok, "PopupOk", honor);
		Panel(ok, new GameObject[0], popup, honor);
		Panel(Child(popup, "cancelButton"), new GameObject[0], popup);
		popup.SetActive(false);
		honor.SetActive(false);
		Panel(Child(boss, "honorButton"), new GameObject[] { honor });
	}

	// A tab of a radio group: checked at the start or not; its changes go to GamesMain as ToggleRanking.
	static void Tab(UICustomCheckbox box, GameObject group, GameObject main, bool startsChecked)
	{
		box.transform.parent = group.transform;
		box.radioButtonRoot = group.transform;
		box.startsChecked = startsChecked;
		ClickMessageToParent click = box.gameObject.AddComponent<ClickMessageToParent>();
		click.targetObject = main;
		click.eventFunctionName = "OnActivate";
		click.methodName = "ToggleRanking";
	}
}
