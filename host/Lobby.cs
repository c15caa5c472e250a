// The lobby's Main screen as the lobby_main scene holds it (part of the scene map): the inspector values of
// LobbyMain's parts (the friend-point pickup, the shop-event popup, the event button and its page), the buttons to
// the other screens, the message box with its rows, and the new marks; and the Back button of every other screen.
using StandIn;
using UnityEngine;
using static Prefabs;

public static class LobbyParts
{
	// On LobbyMain's template (Scenes' lobby_main).
	public static void Main(LobbyMain main)
	{
		GameObject go = main.gameObject;

		// The friend points waiting: hidden until the lobby offers them; its button picks them up.
		main.friendShipRewardPanel.SetActive(false);
		Under(main.friendShipRewardPanel, main.friendShipRewardLabel.gameObject);
		Button(Child(main.friendShipRewardPanel, "pickupButton"), "ClickPickupFriendshippnt", go);

		// The shop events: hidden until shown; picture and buttons on the popup's own camera. Beside the screens (the
		// shop screen shows its first-buy popup while Main is hidden).
		ShopBuyEvent events = main.shopBuyEvent;
		Under(go.transform.parent.gameObject, events.gameObject);
		GameObject view = events.rootCamera.gameObject;
		Under(view, events.texture.gameObject);
		Button(Under(view, events.buyBtn.gameObject), "ClickBuy", events.gameObject);
		Button(Under(view, events.shopBtn.gameObject), "ClickBuy", events.gameObject);
		Button(Under(view, events.okBtn.gameObject), "ClickClose", events.gameObject);
		Button(Under(view, events.closeBtn.gameObject), "ClickClose", events.gameObject);
		events.gameObject.SetActive(false);

		// The event button opens the event's page (its picture or text, on its own camera, hidden until then).
		EventPopupButton eventButton = main._eventPopupButton;
		Button(eventButton.gameObject, "ClickEventInfo", eventButton.gameObject);
		GameObject page = eventButton.eventInfoCamera.gameObject;
		Under(page, eventButton.texture.gameObject);
		Under(page, eventButton.eventInfoTextLabel.gameObject);
		Button(Child(page, "closeButton"), "CloseGuide", eventButton.gameObject);
		page.SetActive(false);

		// The characters in the middle: a drag over one turns it. The exp boost icon: a touch shows its time left.
		for (int slot = 1; slot <= 3; slot++)
			Drag(Child(main.characterView.gameObject, "drag" + slot), main.characterView, slot);
		main.expBoost.AddComponent<ExpBoostIcon>();

		// The buttons to the other screens (guests have no shop and no friends).
		main.stageButton.gameObject.AddComponent<ClickToSwitchScene>().scene = LobbyScene.Dungeon;
		Switch(go, "gameModeButton", LobbyScene.GameMode, false);
		Switch(go, "shopButton", LobbyScene.Shop, true);
		Switch(go, "manageButton", LobbyScene.Manage, false);
		Mark(Switch(go, "friendButton", LobbyScene.Friend, true), LOBBY_NEW_MARK.NEW_FREND);
		Mark(Switch(go, "historyButton", LobbyScene.History, false), LOBBY_NEW_MARK.NEW_HISTORY);

		// The event stage: its counter's frame opens Ready on it.
		Button(main.eventStageLabel.transform.parent.gameObject, "ClickEventStage", go);

		// The event's decorations and the background effect, shown in the lobby of that event.
		Child(go, "eventUIPanel").AddComponent<EventUIPanel>().halloweenObject = new GameObject[] { Child(go, "halloween") };
		main.bgEffect.SetActive(false);

		// The message box: a list of message rows (read one to receive it) and its close button; its button shows
		// the new mark while messages wait.
		GameObject box = Child(go, "messageBox");
		GameObject list = Child(box, "messageList");
		list.AddComponent<UIGrid>();
		GameObject row = Engine.Build("MessageListSlot", typeof(MessageListSlot));
		Button(Child(row, "readButton"), "OnClickRead", row);
		list.AddComponent<MessageList>().prefab = row;
		Panel(Child(box, "closeButton"), new GameObject[0], box);
		Mark(Panel(Child(go, "messageButton"), new GameObject[] { box }), LOBBY_NEW_MARK.NEW_MESSAGE);
		box.SetActive(false);
	}

	// A screen of the other lobby scenes: its Back button.
	public static void Screen(GameObject screen)
	{
		Child(screen, "backButton").AddComponent<ClickToSwitchScene>().scene = LobbyScene.None;
	}

	static GameObject Switch(GameObject parent, string name, LobbyScene scene, bool lockOnGuestMode)
	{
		ClickToSwitchScene button = Child(parent, name).AddComponent<ClickToSwitchScene>();
		button.scene = scene;
		button.lockOnGuestMode = lockOnGuestMode;
		return button.gameObject;
	}

	// A drag area that turns that slot's character of the view.
	static void Drag(GameObject area, LobbyCharacterView view, int slot)
	{
		DragRotateModel drag = area.AddComponent<DragRotateModel>();
		drag.targetView = view;
		drag.slot = slot;
	}

	// A new mark on a button: shown while there is something new of that kind.
	internal static void Mark(GameObject button, LOBBY_NEW_MARK status)
	{
		NewIcon icon = Child(button, "newIcon").AddComponent<NewIcon>();
		icon.status = status;
		icon.new_icon = Child(icon.gameObject, "new");
	}
}
