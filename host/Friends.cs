// The friend screen as the lobby_friend scene holds it (part of the scene map): FriendMain's list with its tabs, the
// parts each tab shows, the search field, the friend-point tip, and the rows of the lists (prefabs).
using StandIn;
using UnityEngine;
using static Prefabs;

public static class FriendParts
{
	// On FriendMain's template (Scenes' lobby_friend). The list's object is a grid in a clipping panel holding only its
	// rows: the other parts it names are beside it. The tabs are Checkbox1..4 (the names FriendMain's tutorial looks
	// for: 1 the Kakao invitations, 2 the Kakao friends, 3 the friends, 4 the requests); a tab opens when it gets
	// checked. The requests tab holds the search field, its button and the players found or recommended.
	public static void Main(GameObject go)
	{
		FriendMain main = go.GetComponent<FriendMain>();
		MyFriendList list = main.friendList;
		Transform[] parts = new Transform[list.transform.childCount];
		for (int i = 0; i < parts.Length; i++)
			parts[i] = list.transform.GetChild(i);
		foreach (Transform part in parts)
			part.parent = go.transform;
		list.gameObject.AddComponent<UIPanel>();
		list.gameObject.AddComponent<UICustomGrid>();
		list.friendPrefab = list.acceptPrefab = FriendRow(true);
		list.kakaoPrefab = FriendRow(false);
		GameObject invite = Engine.Build("KakaoFriendListSlot", typeof(KakaoFriendListSlot));
		Click(invite.GetComponent<KakaoFriendListSlot>().inviteBtn.gameObject, "ClickInvite");
		list.invitePrefab = invite;
		GameObject found = Engine.Build("GameFriendInviteListSlot", typeof(GameFriendInviteListSlot));
		Click(found.GetComponent<GameFriendInviteListSlot>().addBtn.gameObject, "ClickAdd");
		Click(found.GetComponent<GameFriendInviteListSlot>().visitBtn.gameObject, "ClickVisit");
		list.gameFriendInvitePrefab = found;

		GameObject tabs = Child(go, "tabs");
		list.kakaoInviteCheck.transform.parent = list.inviteCheck.transform.parent = null;
		list.kakaoInviteCheck = Tab(tabs, 1, FRIEND_TAB.INVITE);
		Tab(tabs, 2, FRIEND_TAB.KAKAOFRIEND);
		Tab(tabs, 3, FRIEND_TAB.FRIEND);
		list.inviteCheck = Tab(tabs, 4, FRIEND_TAB.REQUESTED);

		// The invitations: the count, the rewards at 10, 20, 30 and 40, and the reward character (the top grade).
		list.invitePanel.transform.parent = null;
		list.invitePanel = Part(go, "invitePanel", typeof(FriendInvitePanel));
		FriendInvitePanel panel = list.invitePanel.GetComponent<FriendInvitePanel>();
		panel.rewardObjects = new GameObject[4];
		for (int i = 0; i < 4; i++)
			panel.rewardObjects[i] = Part(list.invitePanel, "reward" + i, typeof(UISprite));
		panel._rewardCharacterId = 6;
		panel.inviteCountLabel.font = new GameObject("font").AddComponent<UIFont>();

		list.inputText.transform.parent = list.randomUserList.transform.parent = list.acceptPanel.transform;
		Click(Child(list.acceptPanel, "searchButton"), "OnSubmit").targetObject = list.gameObject;
		Part(main.friendPointLabel.gameObject, "friendPointTip", typeof(ShowFriendPointTip));
	}

	// A friend's row (also a Kakao friend's and a request's): its buttons send their Click* to it; the cooldown shows
	// in a label of its own. The delete button only on the rows whose tab ClickDelete handles (not a Kakao friend's).
	static GameObject FriendRow(bool delete)
	{
		GameObject go = Engine.Build("MyFriendListSlot", typeof(MyFriendListSlot));
		MyFriendListSlot slot = go.GetComponent<MyFriendListSlot>();
		Click(slot.visitBtn.gameObject, "ClickVisit");
		Click(slot.acceptBtn.gameObject, "ClickAccept");
		Click(slot.sendBtn.gameObject, "ClickSend");
		Click(slot.sendAndRecvBtn.gameObject, "ClickRecvAndSend");
		Click(slot.recvBtn.gameObject, "ClickRecv");
		if (delete)
			Click(Child(go, "deleteBtn"), "ClickDelete");
		Part(slot.timeObjectPoint, "time", typeof(UILabel));
		return go;
	}

	// A tab: checked, it opens its tab.
	static UICustomCheckbox Tab(GameObject tabs, int number, FRIEND_TAB tab)
	{
		GameObject go = Part(tabs, "Checkbox" + number, typeof(UICustomCheckbox), typeof(OpenFriendTab));
		go.GetComponent<OpenFriendTab>().friendTab = tab;
		go.GetComponent<OpenFriendTab>().eventMethodName = "OnActivate";
		go.GetComponent<UICustomCheckbox>().radioButtonRoot = tabs.transform;
		return go.GetComponent<UICustomCheckbox>();
	}
}
