using UnityEngine;
using LitJson;
using Nettention.Proud;

public class ManageCharacterList : MonoBehaviour
{
	public UICamera equipCamera;
	public UICamera infoCamera;
	public UICustomCheckbox sortCheckBox;
	
	private CharacterData data_;
	private bool update_;

	public int csn 
	{
		get
		{
			return this.data_.csn;
		}
	}
	
	void Start ()
	{
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_CLICK_CHARACTER, this.gameObject, "ClickCharacter");
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_PARTY_CHANGED, this.gameObject, "CloseCharacterInfo");
		
	}

	private void OnEnable()
	{
		this.update_ = true;

	}

	private void Update()
	{
		if(this.update_)
		{
			this.update_ = false;
			
			this.sortCheckBox.isChecked = true;
		}

	}

	private void OnBack()
	{
	}
	
	private void ClickCharacter(CustomEventObj evt)
	{
		this.data_ = (CharacterData)evt.arguments["data"];

		this.RunCharacterInfo();
	}

	private void CloseCharacterInfo()
	{
		this.infoCamera.gameObject.SetActive(false);
	}
	
	private void RunCharacterInfo()
	{
		this.infoCamera.gameObject.SetActive(true);
		
		MyCharacterInfo characterInfo = this.infoCamera.GetComponentInChildren<MyCharacterInfo>();
		characterInfo.data = this.data_;
	}

	private void RunEnchant()
	{
		if(this.data_.enchant >= CommonData.MAX_ENCHANT)
		{
			PopupUI.instance.ShowOk(Localization.Localize("LOBBY5"));
		}
		else
		{
			EnchantMain.instance.mode = EnchantMain.ENCHANT_MODE.ENCHANT;
			EnchantMain.instance.targetCharacterData = this.data_;
			LobbySceneBase.instance.SwitchScene(LobbyScene.Enchant, false);
		}
	}
	
	private void RunUltimateEnchant()
	{
		if(this.data_.enchant >= CommonData.MAX_ENCHANT_ULTIMATE)
		{
			PopupUI.instance.ShowOk(Localization.Localize("LOBBY39"));
		}
		else if(this.data_.level < A.CharacterTable.maxLevelCap || this.data_.enchant < CommonData.MAX_ENCHANT)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR31"), A.CharacterTable.maxLevelCap, CommonData.MAX_ENCHANT));
		}
		else
		{
			EnchantMain.instance.mode = EnchantMain.ENCHANT_MODE.ULTIMATE_ENCHANT;
			EnchantMain.instance.targetCharacterData = this.data_;
			LobbySceneBase.instance.SwitchScene(LobbyScene.Enchant, false);
		}
	}
	
	private void RunMix()
	{
		int result = this.IsMixableCharacter();
		if(result == 0 || UserManager.instance.isFinishTutorial(TUTORIAL_STEP.COMPOSE))
		{
			EnchantMain.instance.mode = EnchantMain.ENCHANT_MODE.MIX;
			EnchantMain.instance.targetCharacterData = this.data_;
			LobbySceneBase.instance.SwitchScene(LobbyScene.Enchant, false);
		}
		else
		{
			string message = Localization.Localize("ERROR" + result);
			
			if(result == 9)
			{
				message = string.Format(message, A.CharacterTable.maxLevelCap);
			}
			else if(result == 10)
			{
				message = string.Format(message, CommonData.MAX_ENCHANT);
			}
			PopupUI.instance.ShowOk(message);
		}
	}

	private void RunEquip()
	{
		this.equipCamera.gameObject.SetActive(true);
	}
	
	private void RunLevelUp()
	{
		if(this.data_.level >= A.CharacterTable.maxLevelCap)
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR12"));
		}
		else
		{
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY7"), CommonData.GetRandomLevelUpCash(this.data_.level)), this.gameObject, "SendRandomLevelUp");
		}
	}
	
	private void RunSell()
	{
		if(this.IsUsingCharacter())
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR17"));
		}
		else
		{
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY10"), this.data_.grade, this.data_.salespring), this.gameObject, "SendSellCharacter");
		}
	}

	private bool IsUsingCharacter()
	{
		return ( this.data_.csn == UserManager.instance.myUser.csn
				|| this.data_.csn == UserManager.instance.myUser.slot2csn
		        || this.data_.csn == UserManager.instance.myUser.slot3csn); 
	}

	private int IsMixableCharacter()
	{
		if(this.IsUsingCharacter())
		{
			return 8;
		}
		else if(this.data_.level < A.CharacterTable.maxLevelCap)
		{
			return 9;
		}
		else if(this.data_.enchant < CommonData.MAX_ENCHANT)
		{
			return 10;
		}
		else if(this.data_.weaponLv >= CommonData.WEAPON_LV_MAX)
		{
			return 11;
		}
		return 0;
	}

	private void SendRandomLevelUp()
	{
		if(UserManager.instance.myUser.cash < CommonData.GetRandomLevelUpCash(this.data_.level))
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), this.gameObject, "MoveToCashShop");
		}
		else
		{
			string url = "levelupgacha?sid=" + UserManager.instance.myUser.sid;
			url += "&csn=" + this.data_.csn;
			
			WWWUtil.instance.Get(url, this.gameObject, "onSuccessLevelUp", "LoadTitle");
		}
	}
	
	private void onSuccessLevelUp(string text)
	{
		ManageMain manageMainScript = LobbySceneBase.instance.manageMain.GetComponent<ManageMain>();
		manageMainScript.levelUpPanel.Show(this.data_, text);
	}
	
	private void SendSellCharacter()
	{
		this.infoCamera.gameObject.SetActive(false);
		string url = "sellcharacter?sid=" + UserManager.instance.myUser.sid;
		url += "&csn=" + this.data_.csn;
		
		WWWUtil.instance.Get(url, this.gameObject, "onSuccessSell", "LoadTitle");
	}
	
	private void onSuccessSell(string text)
	{
		int receiveCoin = 0;
		int receiveWeaponCount = 1;
		int charLv = 0;
		JsonReader reader = new JsonReader(text);
		
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "coin"))
			{
				int coin = JsonUtil.GetValueInt(reader);
				receiveCoin = coin - UserManager.instance.myUser.coin;
				
				UserManager.instance.myUser.coin = coin;
			}
			else if (JsonUtil.IsPropertyName(reader, "csn"))
			{
				charLv = JsonUtil.GetValueInt(reader);
				receiveWeaponCount = UserManager.instance.GetCharCsn(charLv).weaponLv;
				
				UserManager.instance.DeleteCharacter(charLv);
			}
			else if (JsonUtil.IsPropertyName(reader, "del_weapon_isn") )
			{
				long weapon = JsonUtil.GetValueLong(reader);
				UserManager.instance.RemoveInventory(weapon);
			}
			else if (JsonUtil.IsPropertyName(reader, "del_armor_isn") )
			{
				long weapon = JsonUtil.GetValueLong(reader);
				UserManager.instance.RemoveInventory(weapon);
			}
			
		}
		
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
		
		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_SELL_CHARACTER);
		evt.arguments.Add("csn", charLv);
		SingletonMono<EventManager>.Instance.dispatchEvent(evt);
		
		AudioManager.PlaySFX("sale");

		#if (UNITY_IOS || UNITY_ANDROID) && !GGAMEE
		NMLog.SellChar(charLv, receiveWeaponCount, receiveCoin);
		#endif
	}
}
