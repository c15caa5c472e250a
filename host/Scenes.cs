// The scene map: what each scene of the game creates (the engine's scene files are not part of the project).
// Each scene object is built as a scene holds it: its components with their public fields wired (Engine.Build),
// plus the inspector values the scripts need (arrays they index, buttons' messages, panels hidden at start).
using System;
using StandIn;
using UnityEngine;
using static Prefabs;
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
			LobbySceneBase.instance.dungeonMain = Screen(LobbyScene.Dungeon, ReadyParts.Dungeon(new GameObject("DungeonMain")));
			break;
		case "lobby_gamemode":
			LobbySceneBase.instance.gameModeMain = Screen(LobbyScene.GameMode, GamesParts.Modes(new GameObject("GameModeMain")));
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
			Screen(LobbyScene.Friend, Make("FriendMain", FriendParts.Main, typeof(FriendMain)));
			break;
		case "lobby_userinfo":
			LobbySceneBase.instance.userInfoMain = Screen(LobbyScene.UserInfo, Make("UserInfoMain", UserInfoScreen, typeof(UserInfoMain)));
			break;
		case "sceneBase":
			Base(typeof(LevelBase));
			break;
		case "sceneBase_pvp":
			Base(typeof(LevelBase_pvp));
			break;
		case "stage_pvp":
			PvpParts.Arena();
			break;
		case "stage_boss":
			StageLevel(name);
			BossParts.Stage();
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
			lobby.lobbyMain = Part(go, "LobbyMain", typeof(LobbyMain));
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
			PvpParts.Hud(hud);
			hud.pvpCharInfo = Children<PVPCharInfo>(go, "pvpChar", 3);
			hud.enemyCharInfo = Children<PVPCharInfo>(go, "enemyChar", 3);
		}, typeof(HUDManager));
		Make("LevelUIManager", go =>
		{
			LevelUIManager ui = go.GetComponent<LevelUIManager>();
			ui.skillButtonList = Objects(Children<ClickSkill>(go, "skill", 3));
			ReadyParts.Stage(ui);
			ui.tagButtonList = Objects(Children<ClickTag>(go, "tag", 2));
			ResultParts.Level(ui);
			// The title's effect, which a game not cleared stops.
			Child(ui.resultPanel.stageClearPanel.gameObject, "effect").AddComponent<CustomEffectComponent>();
			BossParts.Level(ui);
			SurvivorParts.Level(ui);
		}, typeof(LevelUIManager));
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
			GameObject trigger = Child(go, "trigger");
			trigger.AddComponent<BoxCollider>();
			trigger.AddComponent<LevelDoorTrigger>();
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
		GamesParts.Main(games);
	}

	// The Ready screen's stage badge shows the stage's number in a label of its own.
	static void ReadyScreen(GameObject go)
	{
		Part(go.GetComponent<ReadyMain>().currentStage, "number", typeof(UILabel));
		ReadyParts.Main(go.GetComponent<ReadyMain>());
	}

	// The UserInfo screen's character info (MyCharacterInfo, as on the Manage screen): the viewed player's main
	// character, without the party's buttons (its null checks leave them out).
	static void UserInfoScreen(GameObject go)
	{
		MyCharacterInfo info = Part(go, "characterInfo", typeof(MyCharacterInfo)).GetComponent<MyCharacterInfo>();
		Prefabs.CharacterInfo(info);
		ManageParts.Stars(info.gradeGauge);
		foreach (UIButton button in new[] { info.selectBtn, info.changeBtn, info.unselectBtn })
			Drop(button.gameObject);
		info.selectBtn = info.changeBtn = info.unselectBtn = null;
	}

	// A lobby screen is shown only when it is the current one.
	static GameObject Screen(LobbyScene scene, GameObject go)
	{
		LobbyParts.Screen(go);
		if (!LobbySceneBase.IsCurrentScene(scene))
			go.SetActive(false);
		return go;
	}

	// A piece only a scene would hold, for the typed line press: ChatTest with its view, its list hidden (an open list
	// leaves touches to its camera alone, and nothing opens this one); any other component on an object of its own.
	public static Component Held(string name)
	{
		if (name != "ChatTest")
			return new GameObject(name).AddComponent(name);
		ChatTest chat = Make(name, ChatTestView, typeof(ChatTest)).GetComponent<ChatTest>();
		chat.chatList.transform.parent.gameObject.SetActive(false);
		return chat;
	}

	// A scene object with inspector values: built as a template (nothing runs), given its values, then put into the
	// scene (Awake and OnEnable run on the copy).
	static GameObject Make(string name, Action<GameObject> inspector, params Type[] components)
	{
		GameObject go = (GameObject)Object.Instantiate(Template(name, inspector, components));
		go.name = name;
		return go;
	}

	// A prefab the scene refers to: its template (not in the scene), built once with its inspector values.
	public static GameObject Template(string name, Action<GameObject> inspector, params Type[] components)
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
}
