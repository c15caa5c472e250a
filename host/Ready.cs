// The Ready screen as the lobby_ready scene holds it (part of the scene map): the party's slots, the one-shot items,
// the start button and the helper-friend picker it opens; the dungeon map's stages (lobby_dungeon); and the stage's
// controls in sceneBase (pause and its panel, auto play, summon, heal, zoom).
using System.IO;
using StandIn;
using UnityEngine;
using static Prefabs;

public static class ReadyParts
{
	// On ReadyMain's template (Scenes' lobby_ready).
	public static void Main(ReadyMain ready)
	{
		GameObject go = ready.gameObject;

		// The party: slots 1..3 (a touch selects one).
		for (int i = 1; i <= 3; i++)
			Part(ready.partyPanel.gameObject, "slot" + i, typeof(TagCharacterSlot)).GetComponent<TagCharacterSlot>().slotIndex = i;

		// The one-shot items: Checkbox1..6 are DEF_5 .. AUTOPLAY.
		for (int i = 1; i <= 6; i++)
			Part(ready.oneShotItemRoot, "Checkbox" + i, typeof(UICustomCheckbox), typeof(OneshotItem)).GetComponent<OneshotItem>().itemType = (ONESHOT_ITEM_TYPE)i;

		// The start button; in the story stages it opens the helper-friend picker (its own camera, hidden).
		ready.startButton.transform.parent = null;
		ready.startButton = Part(go, "startButton", typeof(UIButton), typeof(ClickStartGame));
		ClickStartGame start = ready.startButton.GetComponent<ClickStartGame>();
		GameObject view = start.friendListCamera.gameObject;
		view.transform.parent = go.transform;
		FriendPicker(view, ready.startButton.GetComponent<UIButton>());
		view.SetActive(false);
	}

	// The helper-friend picker: a grid of the friends (FriendListSlot rows: use, unuse) and beside it the start
	// button (the game starts through the Ready screen's start button), the friend screen's button, the sort
	// checkbox (checked: by level, else by grade) and the close button.
	static void FriendPicker(GameObject view, UIButton startButton)
	{
		GameObject grid = Part(view, "friendList", typeof(UICustomGrid), typeof(FriendList));
		FriendList list = grid.GetComponent<FriendList>();
		foreach (Component wired in new Component[] { list.rootCamera, list.startButton })
			wired.transform.parent = null;
		list.prefab.transform.parent = null;
		list.rootCamera = view.GetComponent<UICamera>();
		list.startButton = startButton;
		list.prefab = Scenes.Template("FriendListSlot", row =>
		{
			FriendListSlot slot = row.GetComponent<FriendListSlot>();
			Button(slot.useButton.gameObject, "ClickUse", row);
			Button(slot.unuseButton.gameObject, "ClickUnuse", row);
			slot.timeLabel.transform.parent = slot.timerObject.transform;
		}, typeof(FriendListSlot));

		Button(Child(view, "startButton"), "ClickStart", grid);
		Button(Child(view, "makeFriendButton"), "ClickMakeFriend", grid);
		GameObject sort = Part(view, "sortByLevel", typeof(UICustomCheckbox));
		sort.GetComponent<UICustomCheckbox>().isChecked = true;
		Button(sort, string.Empty, grid);
		Part(view, "closeButton", typeof(ClickToOpenPanel)).GetComponent<ClickToOpenPanel>().closeObjectList = new GameObject[] { view };
	}

	// The dungeon map (lobby_dungeon): a button for each story stage of the level files.
	public static GameObject Dungeon(GameObject go)
	{
		foreach (string file in Directory.GetFiles(Path.Combine(Engine.DataRoot, "text", "level"), "*.txt"))
		{
			int stage;
			if (int.TryParse(Path.GetFileNameWithoutExtension(file), out stage) && stage >= 10000 && stage < 60000)
				Child(go, "stage" + stage).AddComponent<ClickStage>().stageIndex = stage;
		}
		return go;
	}

	// On LevelUIManager's template (Scenes' sceneBase): the pause button and the pause panel's buttons (1 resume,
	// 2 retry, 3 quit, 4 settings), the auto-play toggle, the summon button (its countdown label and the friend's
	// picture), the heal button (its cooldown slider) and the zoom checkbox.
	public static void Stage(LevelUIManager ui)
	{
		GameObject go = ui.gameObject;
		Child(go, "pauseButton").AddComponent<ClickPause>();
		string[] names = { "resumeButton", "retryButton", "quitButton", "settingsButton" };
		for (int i = 0; i < names.Length; i++)
			Child(ui.pausePanel, names[i]).AddComponent<ClickPausePanelButton>().btnIndex = i + 1;
		Part(go, "autoButton", typeof(ToggleAuto));
		ui.summonButton.transform.parent = null;
		ui.summonButton = Part(go, "summonButton", typeof(ClickSummon));
		Part(ui.summonButton, "timeLabel", typeof(UILabel));
		Part(ui.summonButton, "picture", typeof(UITexture));
		Part(Child(go, "healButton"), "cooltime", typeof(UISlider)).transform.parent.gameObject.AddComponent<ClickHeal>();
		Part(go, "zoom", typeof(UICustomCheckbox), typeof(ToggleZoom));
	}
}
