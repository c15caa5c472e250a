/*
 * Drives the pre-game ready screen: it shows cash, coin, life with its recharge timer, the current
 * stage badge and the PvP title, and it starts tutorials. Enabling sets update_, so the next
 * Update starts the once-a-second UpdateTime coroutine, refreshes the labels and runs
 * ReadyTutorialCheck once for that enable. Disabling stops the coroutine and clears the party slot
 * selection. UI_UPDATE events also re-run UpdateUI. OnStepStart and OnStepEnd react to particular
 * tutorial step numbers by marking tutorials complete, selecting an item, starting the game or
 * switching scene.
 */
using UnityEngine;
using System.Collections;

public class ReadyMain : MonoBehaviour 
{
	public UILabel coinLabel;
	public UILabel cashLabel;
	public UILabel keyLabel;
	public UIImageGauge keyGauge;
	public GameObject oneShotItemRoot;
	public MyPartyPanel partyPanel;
	public GameObject startButton;
	public GameObject currentStage;
	public UISprite areaSprite;
	public UISprite teamTitle;
	public UISprite newbieTitle;
	
	bool update_;
	
	void Awake()
	{
		// Registers this object with the lobby as its ready screen, but only when a lobby instance
		// exists.
		if (null != LobbySceneBase.instance)
			LobbySceneBase.instance.readyMain = gameObject;
	}
	
	void Start()
	{
		// UI_UPDATE calls UpdateUI by name, so renaming that method silently breaks the refresh.
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE,
			gameObject, "UpdateUI");		
		if(SharedData.GetGameMode() == GameMode.PvP)
		{
			if(!UserManager.instance.isPVPNewbie)
				teamTitle.gameObject.SetActive(true);
			else
				newbieTitle.gameObject.SetActive(true);
		}
	}
	
	void Update()
	{
		// The work is deferred from OnEnable to Update, so it runs once per enable and after Start
		// has registered its listener.
		if(update_)
		{
			// The coroutine is started by name so that OnDisable can stop it with StopCoroutine by
			// the same string.
			StartCoroutine("UpdateTime");
			UpdateUI();
			
			update_ = false;
			
			ReadyTutorialCheck();
		}
	}
	
	void ReadyTutorialCheck()
	{
		// A negative stageIndex skips every tutorial.
		if(SharedData.stageIndex < 0) return;
		
		GameMode gameMode = SharedData.GetGameMode();
		
		// Only the first uncompleted tutorial in this chain is considered, so a later one waits
		// until the earlier ones are marked complete.
		if(gameMode == GameMode.Normal || gameMode == GameMode.Hell)
		{
			// 기본 던전 튜토리얼
			if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.DUNGEON))	// 기본 던전 튜토리얼 완료됐는지
			{
				// The dungeon tutorial starts at a different step depending on whether the
				// previous scene was Dungeon.
				if(LobbySceneBase.IsPrevScene(LobbyScene.Dungeon))
					TutorialUI.Show(300, gameObject);
				else
					TutorialUI.Show(500, gameObject);
			}
			else if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.ONESHOT))	// 1회 공격 튜토리얼
			{
				if(SharedData.stageIndex == 10101)
				{
					TutorialUI.Show(500, gameObject);
					// It is marked complete as soon as it is shown, so it does not replay on later
					// visits to this stage.
					UserManager.instance.SetTutorial(TUTORIAL_STEP.ONESHOT);
				}
			}
			else if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.ENCHANT))	// 강화 튜토리얼
			{
				if(SharedData.stageIndex == 10105)
				{
					TutorialUI.Show(700, gameObject);
					UserManager.instance.SetTutorial(TUTORIAL_STEP.ENCHANT);
				}
			}
			else if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.COMPOSE))	// 합성 튜토리얼
			{
				if(SharedData.stageIndex == 10110)
				{
					TutorialUI.Show(800, gameObject);
					UserManager.instance.SetTutorial(TUTORIAL_STEP.COMPOSE);
				}
			}
			else if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.KEY))		// 열쇠 튜토리얼
			{
				// The key tutorial only shows at zero life on a non-event stage. Its completion is
				// set later, in OnStepStart at step 1601.
				if(UserManager.instance.myUser.life == 0)
				{
					if(!SharedData.IsEventStage()) {
						TutorialUI.Show(1600, gameObject);
					}
				}
			}
		}
		else if(gameMode == GameMode.Survivor)
		{
			if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.SURVIVOR))
			{
				if(SharedData.GetGameMode() == GameMode.Survivor)
					TutorialUI.Show(1906, gameObject);
			}
		}
		else if(gameMode == GameMode.PvP)
		{
			if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.PVP))
			{
				if(SharedData.GetGameMode() == GameMode.PvP)
					TutorialUI.Show(1806, gameObject);
			}
		}
		else if(gameMode == GameMode.Boss)
		{
			if(!UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.BOSS))
			{
				if(SharedData.GetGameMode() == GameMode.Boss)
					TutorialUI.Show(2228, gameObject);
			}
		}
	}
	
	void OnEnable()
	{
		update_ = true;		
	}
	
	void OnDisable()
	{
		StopCoroutine("UpdateTime");
		partyPanel.UnselectCharacterSlot();
	}
	
	void OnBack()
	{
		// oneShotItemRoot에게 돌아가라 명령 전달
		oneShotItemRoot.BroadcastMessage("OnBack");
	}
	
	void UpdateUI()
	{
		UserData myData = UserManager.instance.myUser;
		// The trailing 0 in the format makes a zero balance show as "0" instead of an empty
		// string, and 1234567 shows as 1,234,567 where the culture groups digits with commas.
		cashLabel.text = string.Format("{0:#,###0}", myData.cash);
		coinLabel.text = string.Format("{0:#,###0}", myData.coin);
		
		// 현재 스테이지 표시
		CurrentStageUI();
		
		GameMode gameMode = SharedData.GetGameMode();
		// In PvP exactly one title stays visible, chosen by isPVPNewbie, and outside PvP both are
		// hidden. This undoes whatever Start turned on.
		if(gameMode == GameMode.PvP)
		{
			if(!UserManager.instance.isPVPNewbie)
			{
				newbieTitle.gameObject.SetActive(false);
				teamTitle.gameObject.SetActive(true);
			}
			else
			{
				teamTitle.gameObject.SetActive(false);
				newbieTitle.gameObject.SetActive(true);
			}
		}
		else
		{
			teamTitle.gameObject.SetActive(false);
			newbieTitle.gameObject.SetActive(false);
		}
	}
	
	void CurrentStageUI()
	{
		// The badge shows for non-event Normal stages and for every Hell stage, whether or not it
		// is an event stage.
		if((!SharedData.IsEventStage() && SharedData.GetGameMode() == GameMode.Normal) || SharedData.GetGameMode() == GameMode.Hell)
		{
			currentStage.SetActive(true);
			
			int index = SharedData.stageIndex;
			// For example, 10105 gives area 1 and label "5", and 40212 gives area 4 and label
			// "12". The hundreds digit does not show.
			int area = index/10000;
			int localIndex = (index%100);
			
			string areaName = string.Empty;
			// The scale is reset first because area 4 changes it to 25x35. An area outside 1 to 6
			// leaves the sprite name empty.
			areaSprite.transform.localScale = new Vector3(25f, 25f, 0f);
			switch(area)
			{
			case 1:
				areaName = "ico_nature";
				break;
			case 2:
				areaName = "ico_swamp";
				break;
			case 3:
				areaName = "ico_darkness";
				break;
			case 4:
				areaName = "ico_flame";
				areaSprite.transform.localScale = new Vector3(25f, 35f, 0f);
				break;
			case 5:
				areaName = "ico_star";
				break;
			case 6:
				areaName = "ico_hero2";
				break;
			}
			
			areaSprite.spriteName = areaName;
			// The label text goes to the first UILabel found under currentStage.
			UILabel label = currentStage.GetComponentInChildren<UILabel>();
			label.text = localIndex.ToString();
		}
		else
		{
			currentStage.SetActive(false);
		}
	}
	
	IEnumerator UpdateTime()
	{
		while(true)
		{
			// A non-zero timer is shown as a time string. At zero the label reads MAX at 5 lives,
			// otherwise the count, such as "x 3".
			int timer = TimerManager.instance.UpdateLifeChargeTimer();
			if(timer != 0)
			{
				keyLabel.text = TimerManager.GetTimeString(timer);
			}
			else
			{
				if(UserManager.instance.myUser.life == 5)
				{
					keyLabel.text = "MAX";
				}
				else
				{
					keyLabel.text = "x "+UserManager.instance.myUser.life;
				}
			}
			keyGauge.SetCount(UserManager.instance.myUser.life);
			
			// The loop repeats every second until OnDisable stops the coroutine.
			yield return new WaitForSeconds(1f);
		}
	}
	
	void OnStepStart(TutorialData data)
	{
		int step = data.step;
		
		if(step == 1601)
		{
			TutorialUI.ShowCustomPage();
			
			UserManager.instance.SetTutorial(TUTORIAL_STEP.KEY);
		}
	}
	
	void OnStepEnd(TutorialData data)
	{
		int step = data.step;
		// These steps continue tutorials begun in ReadyTutorialCheck: 504, 2229 and 1907 press
		// start through startButton, 703, 802 and 301 switch to Manage, and 2229 and 1808 mark
		// their tutorial complete.
		if(step == 502)
		{
			// select first oneshot item
			SelectOneshotItem();
		}
		else if(step == 504)
		{
			startButton.BroadcastMessage("StartGame");
		}
		else if(step == 2229)
		{
			startButton.BroadcastMessage("StartGame");
			
			UserManager.instance.SetTutorial(TUTORIAL_STEP.BOSS);
		}
		else if(step == 703)
		{
			LobbySceneBase.instance.SwitchScene(LobbyScene.Manage, false);
		}
		else if(step == 802)
		{
			LobbySceneBase.instance.SwitchScene(LobbyScene.Manage, false);
		}
		else if(step == 301)
		{
			LobbySceneBase.instance.SwitchScene(LobbyScene.Manage, false);
		}
		else if(step == 1808)
		{
			UserManager.instance.SetTutorial(TUTORIAL_STEP.PVP);
		}
		else if(step == 1907)
		{
			startButton.BroadcastMessage("StartGame");
		}
	}
	
	void SelectOneshotItem()
	{
		UICustomCheckbox[] checks = oneShotItemRoot.GetComponentsInChildren<UICustomCheckbox>();
		foreach(UICustomCheckbox check in checks)
		{
			// The match is by GameObject name, so the checkbox must be named exactly Checkbox1,
			// and the first match in hierarchy order is checked.
			if(check.name == "Checkbox1")
			{
				check.isChecked = true;
				break;
			}
		}
	}
}
