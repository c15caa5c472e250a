/*
 * Handles the lobby's screen switching. Awake loads each lobby sub-scene additively. SwitchScene
 * shows one screen root by deactivating the others and activating the chosen one. A list of
 * earlier screens serves as a back stack: forward switches push the screen being left,
 * PushToSceneStack lets callers build a path before a jump, and SwitchToPrevScene pops it. The
 * static helpers read the current and previous screen through the instance set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbySceneBase : MonoBehaviour {

	public static LobbySceneBase instance;

	public UIPanel bgPanel;
	public GameObject lobbyMain;
	public GameObject dungeonMain;
	public GameObject gameModeMain;
	public GameObject gamesMain;
	public GameObject readyMain;
	public GameObject shopMain;
	public GameObject enchantMain;
	public GameObject manageMain;
	public GameObject friendMain;
	public GameObject userInfoMain;
	public GameObject historyMain;
	public UITexture bgTextureCloud;

	private LobbyScene curScene_;
	private LobbyScene prevScene_;
	/// <summary>
	/// Time of the last accepted back step, used for the debounce.
	/// </summary>
	private float timeStamp_;

	/// <summary>
	/// Back stack; its last entry is the screen SwitchToPrevScene returns to.
	/// </summary>
	private List<LobbyScene> listScenes_ = new List<LobbyScene>();

	private void Awake() {
		instance = this;

		SetBackground();

		ConfigUI.instance.ResetFrameRate();

		Application.LoadLevelAdditive("lobby_dungeon");
		Application.LoadLevelAdditive("lobby_gamemode");
		Application.LoadLevelAdditive("lobby_games");
		Application.LoadLevelAdditive("lobby_ready");
		Application.LoadLevelAdditive("lobby_shop");
		Application.LoadLevelAdditive("lobby_enchant");
		Application.LoadLevelAdditive("lobby_manage");
		Application.LoadLevelAdditive("lobby_friend");
		Application.LoadLevelAdditive("lobby_userinfo");
		Application.LoadLevelAdditive("lobby_history");
	}

	// Use this for initialization
	private void Start() {
		AudioManager.PlayBGM("lobby_bgm");
		SwitchScene(LobbyScene.Main);
		StartCoroutine("CheckMissionAlarm");
	}

	IEnumerator CheckMissionAlarm() {
		yield return new WaitForSeconds(2f);
		MissionManager.CheckAlarm();
	}
		
	// Update is called once per frame
	private void Update() {
		CommonUtil.CheckQuit();

		// Scrolls the clouds by shifting the UV offset 0.0002 per frame, so their speed follows
		// the frame rate.
		Rect rect = bgTextureCloud.uvRect;
		rect.x -= 0.0002f;
		bgTextureCloud.uvRect = rect;
	}

	public void SwitchToPrevScene() {
		int count = listScenes_.Count;
		if (count == 0) {
			return;
		}
		float curTime = Time.realtimeSinceStartup;
		// Ignores a back request within 0.3 s of the last accepted one, e.g. requests at 10.0 s
		// and 10.2 s.
		if (curTime - timeStamp_ < 0.3f && curTime > timeStamp_) {
			return;
		}
		timeStamp_ = curTime;
		LobbyScene scene = listScenes_[count - 1];
		listScenes_.RemoveAt(count - 1);
		// isBack keeps the screen being left off the stack.
		SwitchScene(scene, true);
	}

	public void SwitchScene(LobbyScene scene, bool isBack = false) {
		// Switching to the screen already shown does nothing and leaves the stack untouched.
		if (curScene_ == scene) {
			return;
		}
		// Forward switches push the screen being left, except None.
		if (curScene_ != LobbyScene.None && !isBack) {
			listScenes_.Add(curScene_);
		}
		prevScene_ = curScene_;
		curScene_ = scene;

		InactiveAllScenes(isBack);

		switch (scene) {
		case LobbyScene.Main:
			lobbyMain.gameObject.SetActive(true);
			break;
		case LobbyScene.Dungeon:
			dungeonMain.gameObject.SetActive(true);
			break;
		case LobbyScene.GameMode:
			gameModeMain.gameObject.SetActive(true);
			break;
		case LobbyScene.Games:
			gamesMain.gameObject.SetActive(true);
			break;
		case LobbyScene.Ready:
			readyMain.gameObject.SetActive(true);
			break;
		case LobbyScene.Shop:
			shopMain.gameObject.SetActive(true);
			break;
		case LobbyScene.Enchant:
			enchantMain.gameObject.SetActive(true);
			break;
		case LobbyScene.Manage:
			manageMain.gameObject.SetActive(true);
			break;
		case LobbyScene.Friend:
			friendMain.gameObject.SetActive(true);
			break;
		case LobbyScene.UserInfo:
			userInfoMain.gameObject.SetActive(true);
			break;
		case LobbyScene.History:
			historyMain.gameObject.SetActive(true);
			break;
		default: 
			break;
		}

		// A full garbage collection runs after every switch.
		GC.Collect();
		TooltipUI.Hide();
	}

	public void PushToSceneStack(LobbyScene scene) {
		listScenes_.Add(scene);
	}

	private void InactiveAllScenes(bool isBack) {
		InactiveScene(lobbyMain, isBack);
		InactiveScene(gameModeMain, isBack);
		InactiveScene(dungeonMain, isBack);
		InactiveScene(gamesMain, isBack);
		InactiveScene(shopMain, isBack);
		InactiveScene(readyMain, isBack);
		InactiveScene(enchantMain, isBack);
		InactiveScene(manageMain, isBack);
		InactiveScene(friendMain, isBack);
		InactiveScene(userInfoMain, isBack);
		InactiveScene(historyMain, isBack);
	}

	/// <summary>
	/// A screen gets OnBack only if it is active and the switch is a back navigation; a receiver is
	/// optional.
	/// </summary>
	private void InactiveScene(GameObject scene, bool isBack) {
		if (null == scene) {
			return;
		}
		if (scene.activeSelf) {
			if (isBack) {
				scene.SendMessage("OnBack", SendMessageOptions.DontRequireReceiver);
			}
			scene.SetActive(false);
		}
	}

	public static bool IsCurrentScene(LobbyScene scene) {
		return instance.curScene_ == scene;
	}

	public static bool IsPrevScene(LobbyScene scene) {
		return instance.prevScene_ == scene;
	}

	public static LobbyScene GetCurrentScene() {
		return instance.curScene_;
	}
	#region event begin
	private void SetBackground() {
		if (UserManager.instance.TimedInfo == LobbyBg.None) {
			return;
		}
		UITexture[] textures = bgPanel.gameObject.GetComponentsInChildren<UITexture>();

		for(int i = 0 ; i < textures.Length ; i++) {
			// Loads one texture per child UITexture by index: a TimedInfo value of 1 with i of 0
			// gives ui/bg/main1_0.png. The third texture also goes to the scrolling cloud texture.
			Texture tex = AssetBundleLoader.Load("ui/bg/main" + (int)UserManager.instance.TimedInfo + "_" + i + ".png", typeof(Texture)) as Texture;
			textures[i].mainTexture = tex;
			if (i == 2) {
				bgTextureCloud.mainTexture = tex;
			}
		}
	}
	#endregion event end
}
