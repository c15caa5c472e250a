// The lobby's mission tab as the lobby_main scene holds it (part of the scene map): the mission button on the Main
// screen (with its new mark) opens the mission panel: the category tabs (a radio group in MISSION_CATEGORY order, each
// with its new mark), the list of mission rows (a grid in a draggable panel), the receive-all button and the close
// button. And the completion popup's prefab (ui/MissionAlarmUI.prefab): its tween's end shows the next one.
using StandIn;
using UnityEngine;
using static Prefabs;

public static class MissionParts
{
	// On LobbyMain's template (Scenes' lobby_main).
	public static void Main(LobbyMain main)
	{
		GameObject panel = Child(main.gameObject, "missionPanel");
		GameObject scroll = Child(panel, "missionScroll");
		scroll.AddComponent<UIDraggablePanel>();
		GameObject go = Child(scroll, "missionList");
		go.AddComponent<UIGrid>();
		MissionList list = go.AddComponent<MissionList>();
		list.prefab = Row();
		list.pongPrefab = Engine.Build("MissionPongListSlot", typeof(MissionPongListSlot));

		GameObject tabs = Child(panel, "tabs");
		list.checkBoxes = new UICustomCheckbox[4];
		list.newIcons = new UISprite[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject tab = Child(tabs, "tab" + (i + 1));
			list.checkBoxes[i] = tab.AddComponent<UICustomCheckbox>();
			list.checkBoxes[i].radioButtonRoot = tabs.transform;
			ClickMessageToParent activate = tab.AddComponent<ClickMessageToParent>();
			activate.targetObject = go;
			activate.eventFunctionName = "OnActivate";
			list.newIcons[i] = Child(tab, "new").AddComponent<UISprite>();
		}

		GameObject receive = Child(panel, "receiveButton");
		list.receiveButton = receive.AddComponent<UIButton>();
		Button(receive, "SendGetAllRewards", go);
		Panel(Child(panel, "closeButton"), new GameObject[0], panel);
		panel.SetActive(false);

		GameObject open = Child(main.gameObject, "missionButton");
		Panel(open, new GameObject[] { panel });
		LobbyParts.Mark(open, LOBBY_NEW_MARK.NEW_MISSION);
	}

	// A mission row (the list's prefab): the "complete" badge with its label; one reward object per reward kind the
	// row shows (coin, cash/key, character gacha, equipment gacha, event character), each with its amount's label; the
	// received stamp.
	static GameObject Row()
	{
		GameObject go = Engine.Build("MissionListSlot", typeof(MissionListSlot));
		MissionListSlot row = go.GetComponent<MissionListSlot>();
		row.accomplishLabel.transform.parent = row.accomplishObject.transform;
		row.rewardObject = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			row.rewardObject[i] = Child(go, "reward" + i);
			Child(row.rewardObject[i], "amount").AddComponent<UILabel>();
			row.rewardObject[i].SetActive(false);
		}
		Child(row.rewardYObject, "stamp").AddComponent<UILabel>().text = "Received";
		return go;
	}

	// The completion popup: its tween plays while it shows; at its end the popup hides and the next one shows.
	public static GameObject Alarm()
	{
		GameObject go = Engine.Build("MissionAlarmUI", typeof(MissionAlarmUI), typeof(UIRoot));
		UITweener tween = go.GetComponent<MissionAlarmUI>().tweener;
		tween.eventReceiver = go;
		tween.callWhenFinished = "OnEndTween";
		tween.delay = 2f;
		return go;
	}
}
