/*
 * Runs the lobby's character-management screen: it keeps the cash, coin and life labels current
 * and drives the management tutorials by calling methods of ManageCharacterList and EquipmentList
 * by name through SendMessage. OnEnable raises a flag, and the next Update consumes it to start
 * the one-second life timer, refresh the labels and choose at most one tutorial step to show.
 * OnStepStart and OnStepEnd branch on the tutorial step number, opening character info, picking
 * party members, enchanting, mixing or equipping. Server replies are read with LitJson into
 * UserManager's myUser, and a UI_UPDATE event then redraws the labels through UpdateUI.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using Nettention.Proud;

public class ManageMain : MonoBehaviour
{
	public UILabel coinLabel;
	public UILabel cashLabel;
	
	//자동 회복 재료 처리...
	public UILabel keyLabel;
	public UIImageGauge keyGauge;

	public UIButton backBtn;	
	public MyCharacterList myCharacterList;
	public ManageCharacterList characterList;
	public MyCharacterLevelUpPanel levelUpPanel;
	public EquipmentList equipmentList;

	public GameObject characterInfoUI = null;
	
	/// <summary>
	/// Set on every enable and cleared by the next Update, so the setup there runs once per
	/// activation.
	/// </summary>
	private bool update_;

	private void Awake()
	{
		// Registering here lets other code reach this object through LobbySceneBase, as
		// ManageCharacterList does to find levelUpPanel.
		if(null != LobbySceneBase.instance)
			LobbySceneBase.instance.manageMain = this.gameObject;

	}
	
	void Start ()
	{
		// Any UI_UPDATE event, such as those dispatched after a sale or a reward, calls UpdateUI
		// by name.
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, this.gameObject, "UpdateUI");


	}

	private void Update()
	{
		if(this.update_)
		{
			this.update_ = false;
			// Started by name because OnDisable stops it with StopCoroutine("UpdateTime"), which
			// only stops coroutines started with the same string.
			Coroutine coroutine = this.StartCoroutine("UpdateTime");
			this.UpdateUI ();

			// The dungeon step is checked first; the enchant and compose tutorials are only
			// considered once it is completed, and the first matching branch wins.
			if(false == UserManager.instance.IsTutorialCompleted(TUTORIAL_STEP.DUNGEON))
			{
				TutorialUI.Show(401, this.gameObject);
			}
			else if(UserManager.instance.isFinishTutorial(TUTORIAL_STEP.ENCHANT))
			{
				this.CheckCanDoEnchantTutorial();
			}
			else if(UserManager.instance.isFinishTutorial(TUTORIAL_STEP.COMPOSE))
			{
				TutorialUI.Show(803, this.gameObject);	// 합성 튜토리얼
			}

		}

	}

	private void OnEnable()
	{
		this.update_ = true;
	}

	private void OnDisable()
	{
		this.StopCoroutine("UpdateTime");
	}
	
	private void OnBack()
	{
		this.characterList.SendMessage ("OnBack");
		this.myCharacterList.SendMessage("OnBack");
	}
	
	private void UpdateUI()
	{
		UserData data = UserManager.instance.myUser;
		
		// The format groups thousands with commas, so 1234567 shows as "1,234,567" and 0 as "0".
		this.cashLabel.text = string.Format("{0:#,###0}", data.cash);	
		this.coinLabel.text = string.Format("{0:#,###0}", data.coin);
	}

	private IEnumerator UpdateTime()
	{
		int counter = 0;
		do
		{
			// A nonzero result is taken as time left before the next recharge; zero shows the life
			// count instead, or "MAX" when life is 5.
			counter = TimerManager.instance.UpdateLifeChargeTimer();		

			if(0 != counter)
			{
				this.keyLabel.text = TimerManager.GetTimeString(counter);
			}
			else
			{
				if(UserManager.instance.myUser.life == 5)
				{
					this.keyLabel.text = "MAX";
				}
				else
				{
					this.keyLabel.text = "x " + UserManager.instance.myUser.life;
				}
			}

			// The gauge follows the life count on every tick, whichever text the label shows.
			this.keyGauge.SetCount(UserManager.instance.myUser.life);
			
			// The loop never ends on its own; only StopCoroutine in OnDisable ends it.
			yield return new WaitForSeconds(1);
			
		}while(true);

	}

	private void OnStepStart(TutorialData data)
	{
		switch(data.step)
		{
		case 401:
		{
			// With no character outside the three party slots there is nothing to show, so the
			// tutorial jumps to step 609.
			if(this.TutorialFindCharacterData() == null)
			{
				TutorialUI.Show(609, this.gameObject);
			}
		}
			break;
		case 405:
			this.MoveArrowToBack();
			break;
		case 609:
			UserManager.instance.SetTutorial(TUTORIAL_STEP.EQUIP);
			break;

		}

	}
	
	private void OnStepEnd(TutorialData data)
	{
		switch(data.step)
		{
		case 401:
			// Opens info for the first unslotted character; when there is none,
			// TutorialOpenCharacterInfo does nothing.
			this.TutorialOpenCharacterInfo(this.TutorialFindCharacterData());
			break;
		case 402:
			this.TutorialCloseCharacterInfo();
			break;
		case 403:
			// The request's reply goes to onSuccessChangeCharacter, which continues at step 609.
			this.TutorialClickSelect();
			UserManager.instance.SetTutorial(TUTORIAL_STEP.DUNGEON);	//첫던전에서 가능한 것으로 처리한다...
			break;
		case 610:
			this.TutorialOpenCharacterInfo(UserManager.instance.GetSlotCharacterData(1));
			break;
		case 611:
			// RunEquip, EquipFirst, RunEnchant and RunMix are reached by name, so renaming them on
			// their classes breaks these steps without a compile error.
			this.characterList.SendMessage("RunEquip");
			break;
		case 612:
			this.equipmentList.SendMessage("EquipFirst");
			break;
		case 613:
			this.characterInfoUI.SetActive(false);
			break;
		case 614:
			LobbySceneBase.instance.SwitchToPrevScene();
			break;
		case 704:
			this.TutorialOpenCharacterInfo(UserManager.instance.GetSlotCharacterData(1));
			break;
		case 705:
			this.TutorialClickEnchantCharacter();
			break;
		case 711:
			// The server reply goes to onSuccessEnchantTutorial, which shows the reward.
			UserManager.instance.SetTutorial(TUTORIAL_STEP.ENCHANT, this.gameObject, "onSuccessEnchantTutorial");
			AudioManager.PlaySFX("mission_reward");
			break;
		case 803:
			this.TutorialOpenCharacterInfo(UserManager.instance.GetSlotCharacterData(1));
			break;
		case 813:
			this.TutorialClickMixCharacter();
			break;
		case 1001:
			this.TutorialOpenCharacterInfo(UserManager.instance.GetSlotCharacterData(1));
			break;
		case 1013:
			this.TutorialClickEnchantCharacter();
			break;
		case 1200:
			this.TutorialOpenCharacterInfo(UserManager.instance.GetSlotCharacterData(1));
			break;
		case 1202:
			this.TutorialClickMixCharacter();
			break;
			
		}
		
	}

	/// <summary>
	/// Opens info for the character whose csn matches the user's main csn; with no match nothing
	/// opens.
	/// </summary>
	private void TutorialEnchantCharacterInfo()
	{
		UserData data = UserManager.instance.myUser;
		
		foreach(CharacterData characterData in data.character_list)
		{
			if(data.csn == characterData.csn)
			{
				TutorialOpenCharacterInfo(characterData);
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns the first character, in list order, that is in none of the three party slots, or
	/// null when every owned character is slotted.
	/// </summary>
	private CharacterData TutorialFindCharacterData()
	{
		UserData data = UserManager.instance.myUser;
		
		foreach(CharacterData characterData in data.character_list)
		{
			if( data.csn != characterData.csn &&
				data.slot2csn != characterData.csn &&
				data.slot3csn != characterData.csn)
			{
				return characterData;
			}
		}
		return null;

	}
	
	/// <summary>
	/// Builds the same event a real click produces and passes it straight to ClickCharacter, which
	/// reads only the "data" entry.
	/// </summary>
	private void TutorialOpenCharacterInfo(CharacterData data)
	{
		if(data != null)
		{
			CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
			evt.arguments.Add("data", data);
			evt.arguments.Add("scene", LobbySceneBase.GetCurrentScene());
			
			this.characterList.SendMessage("ClickCharacter", evt);
			
		}
	}

	private void TutorialCloseCharacterInfo()
	{
		this.characterList.SendMessage("CloseCharacterInfo");
	}

	private void TutorialClickSelect()
	{
		string url = "selectchar?sid=";
		url += UserManager.instance.myUser.sid;
		url += "&csn=" + UserManager.instance.myUser.csn;
		url += "&slot2csn=" + UserManager.instance.myUser.slot2csn;

		// Main and slot-2 characters stay as they are; slot 3 gets the first unslotted character.
		url += "&slot3csn=" + this.TutorialFindCharacterData().csn;

		WWWUtil.instance.Get(url, this.gameObject, "onSuccessChangeCharacter", string.Empty);
	}
	
	private void onSuccessChangeCharacter(string param)
	{
		AudioManager.PlaySFX("monster_change");
		
		JsonReader reader = new JsonReader(param);
		
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "csn"))
			{
				UserManager.instance.myUser.csn = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "slot2csn"))
			{
				UserManager.instance.myUser.slot2csn = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "slot3csn"))
			{
				UserManager.instance.myUser.slot3csn = JsonUtil.GetValueInt(reader);
			}

		}
		
		// ManageCharacterList listens for this event and closes its character info view.
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_PARTY_CHANGED));

		TutorialUI.Show(609, this.gameObject);
		
	}
	
	private void TutorialClickEnchantCharacter()
	{
		this.characterList.SendMessage ("RunEnchant", true);
	}
	
	private void TutorialClickMixCharacter()
	{
		this.characterList.SendMessage ("RunMix");
	}

	private void EquipTutorialSendEnd()
	{
		// Deactivating the UICamera above the equipment list hides the whole equipment view, not
		// just the list.
		UICamera camera = NGUITools.FindInParents<UICamera>(this.equipmentList.gameObject);
		
		camera.gameObject.SetActive(false);
		
		UserManager.instance.SetTutorial(TUTORIAL_STEP.EQUIP, this.gameObject, "onSuccessEquipTutorial");
		AudioManager.PlaySFX("mission_reward");
		
	}

	private void MoveArrowToBack()
	{
		Vector3 targetPosition = this.backBtn.transform.position;

		Camera uiCamera = NGUITools.FindCameraForLayer(10);
		// SetArrowPosition receives viewport coordinates, where 0 to 1 spans the camera's view,
		// not world positions.
		targetPosition = uiCamera.WorldToViewportPoint(targetPosition);
		
		TutorialUI.SetArrowPosition(targetPosition);
		
	}

	private void onSuccessEquipTutorial(string text)
	{
		JsonReader reader = new JsonReader(text);
		
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "coin"))
			{
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
				SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
				
				// The dialog shows a fixed 1000 rather than the coin value in the reply; closing
				// it continues at step 613 through onRewardItemUIClose.
				RewardItemUI.ShowCoin(1000, Localization.Localize("LOBBY23"), this.gameObject, "onRewardItemUIClose");
				
			}
		}
		
		// Dispatched again after the loop so the labels refresh even when the reply has no coin
		// field.
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
		
	}
	
	private void onSuccessDungeonTutorial(string text)
	{
		JsonReader reader = new JsonReader(text);
		
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "coin"))
			{
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
				SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
			}
		}
	}

	private void onRewardItemUIClose()
	{
		TutorialUI.Show(613, this.gameObject);
		
	}

	private void CheckCanDoEnchantTutorial()
	{
		bool enable = false;
		
		foreach(CharacterData data in UserManager.instance.myUser.character_list)
		{
			// Any character with at least one enchant jumps straight to reward step 711; otherwise
			// step 704 walks the user through enchanting.
			if(data.enchant > 0)
			{
				enable = true;
			}
		}
		
		if(enable)
		{
			TutorialUI.Show(711, this.gameObject);
		}
		else
		{
			TutorialUI.Show(704, this.gameObject);
		}
		
	}

	private void onSuccessEnchantTutorial(string text)
	{
		JsonReader reader = new JsonReader(text);
		
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "coin"))
			{
				UserManager.instance.myUser.coin = JsonUtil.GetValueInt(reader);
				
				// Shows a fixed 2000; closing the dialog returns to the previous scene through
				// SwitchToPrevScene.
				RewardItemUI.ShowCoin(2000, Localization.Localize("LOBBY23"), this.gameObject, "SwitchToPrevScene");
			}
		}
		
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
		
	}
	
	private void SwitchToPrevScene()
	{
		LobbySceneBase.instance.SwitchToPrevScene();
	}
	
}
