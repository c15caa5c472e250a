// The scene map: what each scene of the game creates (the engine's scene files are not part of the project).
// Each scene object is built as a scene holds it: its components with their public fields wired (Engine.Build),
// plus the inspector values the scripts need (arrays they index, buttons' messages, panels hidden at start).
using System;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	public static void Load(string name, bool additive)
	{
		switch (name)
		{
		case "logo":
			Make("LogoMain", go => go.GetComponent<LogoMain>().audioClip = Resources.Load("sound/logo", typeof(AudioClip)) as AudioClip, typeof(LogoMain));
			break;
		case "title":
			Title();
			break;
		case "loading":
			Engine.Build("LoadingMain", typeof(LoadingMain));
			break;
		case "lobby_main":
			Lobby();
			break;
		case "lobby_dungeon":
			LobbySceneBase.instance.dungeonMain = Screen(LobbyScene.Dungeon, new GameObject("DungeonMain"));
			break;
		case "lobby_gamemode":
			LobbySceneBase.instance.gameModeMain = Screen(LobbyScene.GameMode, new GameObject("GameModeMain"));
			break;
		case "lobby_history":
			LobbySceneBase.instance.historyMain = Screen(LobbyScene.History, new GameObject("HistoryMain"));
			break;
		case "lobby_games":
			Screen(LobbyScene.Games, Make("GamesMain", GamesScreen, typeof(GamesMain)));
			break;
		case "lobby_ready":
			Screen(LobbyScene.Ready, Make("ReadyMain", ReadyScreen, typeof(ReadyMain)));
			break;
		case "lobby_shop":
			Screen(LobbyScene.Shop, Make("ShopMain", ShopParts.Main, typeof(ShopMain)));
			break;
		case "lobby_enchant":
			Screen(LobbyScene.Enchant, Engine.Build("EnchantMain", typeof(EnchantMain)));
			break;
		case "lobby_manage":
			Screen(LobbyScene.Manage, Make("ManageMain", ManageParts.Main, typeof(ManageMain)));
			break;
		case "lobby_friend":
			Screen(LobbyScene.Friend, Make("FriendMain", FriendScreen, typeof(FriendMain)));
			break;
		case "lobby_userinfo":
			LobbySceneBase.instance.userInfoMain = Screen(LobbyScene.UserInfo, Engine.Build("UserInfoMain", typeof(UserInfoMain)));
			break;
		case "sceneBase":
			Base(typeof(LevelBase));
			break;
		case "sceneBase_pvp":
			Base(typeof(LevelBase_pvp));
			break;
		default:
			StageLevel(name);
			break;
		}
	}

	// The title: TitleMain with its panels (the terms and the notice start hidden) and its buttons' messages.
	static void Title()
	{
		Make("TitleMain", go =>
		{
			TitleMain title = go.GetComponent<TitleMain>();
			title.eulaPanel.gameObject.SetActive(false);
			title.noticePanel.gameObject.SetActive(false);
			Click(title.button.gameObject, "ClickConnect");
			Click(title.touchObj, "ClickConnect");
			Click(title.kakaoLoginButton.gameObject, "ClickKakaoLogin");
			Click(title.kakaoGuestLoginButton.gameObject, "ClickKakaoGuestLogin");
			Click(Child(title.eulaPanel.gameObject, "agree"), "ShowKakaoLoginButtons").targetObject = go;
			Click(Child(title.nicknamePanel, "create"), "ClickCreate").targetObject = go;
			title.nicknameInput.transform.parent = title.nicknamePanel.transform;
		}, typeof(TitleMain), typeof(AudioSource));
	}

	// lobby_main: the shell (on the UI camera of layer 10) with the Main screen; its Awake loads the other screens.
	static void Lobby()
	{
		Make("LobbySceneBase", go =>
		{
			go.layer = 10;
			LobbySceneBase lobby = go.GetComponent<LobbySceneBase>();
			Children<UITexture>(lobby.bgPanel.gameObject, "bg", 3);
			// The screens come with their scenes (the Main screen with this one): the wired placeholders go.
			foreach (GameObject screen in new GameObject[] { lobby.lobbyMain, lobby.dungeonMain, lobby.gameModeMain, lobby.gamesMain,
				lobby.readyMain, lobby.shopMain, lobby.enchantMain, lobby.manageMain, lobby.friendMain, lobby.userInfoMain, lobby.historyMain })
				screen.transform.parent = null;
			lobby.dungeonMain = lobby.gameModeMain = lobby.gamesMain = lobby.readyMain = lobby.shopMain = null;
			lobby.enchantMain = lobby.manageMain = lobby.friendMain = lobby.userInfoMain = lobby.historyMain = null;
			lobby.lobbyMain = Engine.Build("LobbyMain", typeof(LobbyMain));
			lobby.lobbyMain.transform.parent = go.transform;
			LobbyMain main = lobby.lobbyMain.GetComponent<LobbyMain>();
			main.nameLabel = Children<UILabel>(main.gameObject, "name", 3);
			main.gradeGauges = Children<UIImageGauge>(main.gameObject, "grade", 3);
			main.characterView.dataList = new CharacterViewData[] { new CharacterViewData(), new CharacterViewData(), new CharacterViewData() };
			// The event counter's frame is what UpdateUI hides.
			main.eventStageLabel.transform.parent = Child(main.gameObject, "eventStage").transform;
			LobbyParts.Main(main);
			MissionParts.Main(main);
		}, typeof(Camera), typeof(UICamera), typeof(LobbySceneBase));
		Tutorial();
	}

	// sceneBase and sceneBase_pvp: the level's cameras, UI and loaders, and the base last: its Awake keeps every
	// object of the scene across the stage-level load and adds the level manager, whose Start needs the others.
	static void Base(Type levelBase)
	{
		Make("UICamera", go => go.layer = 10, typeof(Camera), typeof(UICamera));
		Tutorial();
		Engine.Build("HUDRoot", typeof(HUDRoot));
		Make("HUDManager", go =>
		{
			HUDManager hud = go.GetComponent<HUDManager>();
			hud.pvpHPBar = Children<UISlider>(go, "pvpHP", 3);
			hud.enemyHPBar = Children<UISlider>(go, "enemyHP", 3);
			hud.pvpSkillIcons = Children<PVPSkillIcons>(go, "pvpSkills", 3);
			hud.enemySkillIcons = Children<PVPSkillIcons>(go, "enemySkills", 3);
			hud.pvpCharInfo = Children<PVPCharInfo>(go, "pvpChar", 3);
			hud.enemyCharInfo = Children<PVPCharInfo>(go, "enemyChar", 3);
		}, typeof(HUDManager));
		Make("LevelUIManager", go =>
		{
			LevelUIManager ui = go.GetComponent<LevelUIManager>();
			ui.skillButtonList = Objects(Children<ClickSkill>(go, "skill", 3));
			ui.tagButtonList = Objects(Children<ClickTag>(go, "tag", 2));
			StageResultRewardMain reward = ui.resultPanel.stageRewardPanel;
			reward.rewardItems = Children<StageResultRewardItem>(reward.gameObject, "item", 3);
			reward.rewardBoxes = Children<StageResultRewardBox>(reward.gameObject, "box", 3);
		}, typeof(LevelUIManager));
		Make("StageResult", go =>
		{
			StageResult result = go.GetComponent<StageResult>();
			result.characterSlots = Children<StageResultCharacterSlot>(go, "character", 3);
			result.rewardItems = Children<StageResultCharacterInfo>(go, "reward", 3);
			result.nextStageButton = Children<UIButton>(go, "next", 2);
		}, typeof(StageResult));
		Make("LevelLoader", go => None(go.GetComponent<LevelLoader>(), "myPlayer"), typeof(LevelLoader));
		Engine.Build("LevelScoreData", typeof(LevelScoreData));
		Engine.Build("LevelBase", levelBase);
	}

	// A stage-level scene (the "level" of text/level/<stage>.txt): the ground the level file names: the start
	// point, the spawn points Respawn1.. and gimmick points Gimmick1.., and a door, a gate and a switch.
	static void StageLevel(string name)
	{
		new GameObject("StartPoint");
		for (int i = 1; i <= 5; i++)
		{
			Point("Respawn" + i, "Respawn", i);
			Point("Gimmick" + i, "Gimmick", i);
		}
		GameObject door = Make("Door1", go =>
		{
			Child(go, "collider").AddComponent<BoxCollider>();
			Child(go, "trigger").AddComponent<LevelDoorTrigger>();
			Child(go, "effect").AddComponent<CustomEffectComponent>();
			Child(go, "obstacle").AddComponent<NavMeshObstacle>();
		}, typeof(LevelDoor));
		door.transform.position = new Vector3(0f, 0f, 20f);
		Make("Gate1", go => Child(go, "obstacle").AddComponent<NavMeshObstacle>(), typeof(LevelGate)).transform.position = new Vector3(0f, 0f, 14f);
		Make("Switch1", go =>
		{
			Child(go, "collider").AddComponent<SphereCollider>();
			Child(go, "effect").AddComponent<CustomEffectComponent>();
		}, typeof(LevelSwitch)).transform.position = new Vector3(3f, 0f, 10f);
	}

	// A numbered point ahead of the start, two units apart.
	static void Point(string name, string tag, int number)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = new Vector3((number % 2 == 0 ? 2f : -2f) * ((number + 1) / 2), 0f, 6f + 2f * number);
	}

	// The tutorial prompt of a scene: its text inside its box.
	static void Tutorial()
	{
		Make("TutorialUI", go =>
		{
			TutorialUI tutorial = go.GetComponent<TutorialUI>();
			tutorial.descLabel.transform.parent = tutorial.descBox.transform;
		}, typeof(TutorialUI));
	}

	// GamesMain's per-mode title and panel (with its labels), in GAME_MODE order, and its reward list.
	static void GamesScreen(GameObject go)
	{
		GamesMain games = go.GetComponent<GamesMain>();
		games.titleSprite = Children<UISprite>(go, "title", 4);
		games.modeData = new GameObject[] { Part(go, "survivor", typeof(SurvivorLabel)), Part(go, "pvp", typeof(PVPLabel)),
			Part(go, "boss", typeof(BossModeLabel)), Part(go, "pvpNewbie", typeof(PVPNewbieLabel)) };
		Part(games.rewardList, "rewards", typeof(GamesReward));
	}

	// The Ready screen's stage badge shows the stage's number in a label of its own.
	static void ReadyScreen(GameObject go)
	{
		Part(go.GetComponent<ReadyMain>().currentStage, "number", typeof(UILabel));
	}

	// The friend screen. The list's object is a grid in a clipping panel holding only its rows: the other parts it
	// names are beside it. The tabs are Checkbox1..4 (the names FriendMain's tutorial looks for: 1 the Kakao
	// invitations, 2 the Kakao friends, 3 the friends, 4 the requests); a tab opens when it gets checked. The requests
	// tab holds the search field, its button and the players found or recommended. The rows are prefabs.
	static void FriendScreen(GameObject go)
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
		list.friendPrefab = list.acceptPrefab = list.kakaoPrefab = Prefab("MyFriendListSlot", FriendSlot, typeof(MyFriendListSlot));
		list.invitePrefab = Prefab("KakaoFriendListSlot", row => Click(row.GetComponent<KakaoFriendListSlot>().inviteBtn.gameObject, "ClickInvite"),
			typeof(KakaoFriendListSlot));
		list.gameFriendInvitePrefab = Prefab("GameFriendInviteListSlot", row =>
		{
			Click(row.GetComponent<GameFriendInviteListSlot>().addBtn.gameObject, "ClickAdd");
			Click(row.GetComponent<GameFriendInviteListSlot>().visitBtn.gameObject, "ClickVisit");
		}, typeof(GameFriendInviteListSlot));

		GameObject tabs = Child(go, "tabs");
		list.kakaoInviteCheck.transform.parent = list.inviteCheck.transform.parent = null;
		list.kakaoInviteCheck = Tab(tabs, 1, FRIEND_TAB.INVITE);
		Tab(tabs, 2, FRIEND_TAB.KAKAOFRIEND);
		Tab(tabs, 3, FRIEND_TAB.FRIEND);
		list.inviteCheck = Tab(tabs, 4, FRIEND_TAB.REQUESTED);

		list.invitePanel.transform.parent = null;
		list.invitePanel = Part(go, "invitePanel", typeof(FriendInvitePanel));
		FriendInvitePanel invite = list.invitePanel.GetComponent<FriendInvitePanel>();
		invite.rewardObjects = Objects(Children<UISprite>(list.invitePanel, "reward", 4));
		invite._rewardCharacterId = 6;
		invite.inviteCountLabel.font = new GameObject("font").AddComponent<UIFont>();
		list.inputText.transform.parent = list.randomUserList.transform.parent = list.acceptPanel.transform;
		Click(Child(list.acceptPanel, "searchButton"), "OnSubmit").targetObject = list.gameObject;
		Part(main.friendPointLabel.gameObject, "friendPointTip", typeof(ShowFriendPointTip));
	}

	// A friend's row: its buttons send their Click* to it; the cooldown shows in a label of its own.
	static void FriendSlot(GameObject go)
	{
		MyFriendListSlot slot = go.GetComponent<MyFriendListSlot>();
		Click(slot.visitBtn.gameObject, "ClickVisit");
		Click(slot.acceptBtn.gameObject, "ClickAccept");
		Click(slot.sendBtn.gameObject, "ClickSend");
		Click(slot.sendAndRecvBtn.gameObject, "ClickRecvAndSend");
		Click(slot.recvBtn.gameObject, "ClickRecv");
		Click(Child(go, "deleteBtn"), "ClickDelete");
		Part(slot.timeObjectPoint, "time", typeof(UILabel));
	}

	// A friend screen tab: checked, it opens its tab.
	static UICustomCheckbox Tab(GameObject tabs, int number, FRIEND_TAB tab)
	{
		GameObject go = Part(tabs, "Checkbox" + number, typeof(UICustomCheckbox), typeof(OpenFriendTab));
		go.GetComponent<OpenFriendTab>().friendTab = tab;
		go.GetComponent<OpenFriendTab>().eventMethodName = "OnActivate";
		go.GetComponent<UICustomCheckbox>().radioButtonRoot = tabs.transform;
		return go.GetComponent<UICustomCheckbox>();
	}

	// A lobby screen is shown only when it is the current one.
	static GameObject Screen(LobbyScene scene, GameObject go)
	{
		LobbyParts.Screen(go);
		if (!LobbySceneBase.IsCurrentScene(scene))
			go.SetActive(false);
		return go;
	}

	// A scene object with inspector values: built as a template (nothing runs), given its values, then put into the
	// scene (Awake and OnEnable run on the copy).
	static GameObject Make(string name, Action<GameObject> inspector, params Type[] components)
	{
		string key = "scene/" + name;
		if (!Engine.Prefabs.ContainsKey(key))
			Engine.Prefabs[key] = () =>
			{
				GameObject template = Engine.Build(name, components);
				if (inspector != null)
					inspector(template);
				return template;
			};
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(key, typeof(GameObject)));
		go.name = name;
		return go;
	}

	// A prefab the scene refers to: its template (not in the scene), built once with its inspector values.
	static GameObject Prefab(string name, Action<GameObject> inspector, params Type[] components)
	{
		string key = "scene/" + name;
		if (!Engine.Prefabs.ContainsKey(key))
			Engine.Prefabs[key] = () =>
			{
				GameObject template = Engine.Build(name, components);
				inspector(template);
				return template;
			};
		return (GameObject)Resources.Load(key, typeof(GameObject));
	}

	// An object reference the scene leaves empty: the wired child goes.
	static void None(Component component, string field)
	{
		System.Reflection.FieldInfo f = component.GetType().GetField(field);
		((GameObject)f.GetValue(component)).transform.parent = null;
		f.SetValue(component, null);
	}

	static GameObject[] Objects<T>(T[] components) where T : Component
	{
		return Array.ConvertAll(components, c => c.gameObject);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// A child as the scene wires it.
	static GameObject Part(GameObject parent, string name, params Type[] components)
	{
		GameObject go = Engine.Build(name, components);
		go.transform.parent = parent.transform;
		return go;
	}

	static T[] Children<T>(GameObject parent, string name, int count) where T : Component
	{
		T[] list = new T[count];
		for (int i = 0; i < count; i++)
			list[i] = Part(parent, name + i, typeof(T)).GetComponent<T>();
		return list;
	}

	// A button's message to its parent (or to targetObject), as the scene's ClickMessageToParent sends it.
	static ClickMessageToParent Click(GameObject button, string method)
	{
		ClickMessageToParent click = button.AddComponent<ClickMessageToParent>();
		click.methodName = method;
		return click;
	}
}
