/*
 * One row of an equipment list. It is filled in lazily, the first time it becomes visible, from
 * inventory data handed to it earlier by message. It lets the player equip or sell the item, or
 * open the set view for it. Equip and sell either ask for confirmation or go straight to a server
 * request, and the JSON reply updates the user's inventory and character. The row then broadcasts
 * UI_EQUIP with itself as the object to delete. The character id is read through the parent
 * EquipmentList, so the row must stay under it.
 */
using UnityEngine;
using LitJson;

public class EquipmentListSlot : MonoBehaviour {

	public UITexture iconTexture;
	public UILabel gradeLabel;
	public UILabel nameLabel;
	public UILabel descLabel;

	public UIButton equipButton;
	public UIButton sellButton;
	public UIButton setButton;

	/// <summary>
	/// When set, only the sell button is shown. It must be set before the first UpdateUI, because
	/// the layout is applied only once.
	/// </summary>
	private bool isOnlySell = false;

	// database
	private InventoryData data_;
	
	/// <summary>
	/// Guards UpdateUI so the row is built once. Later visibility changes do nothing, even if data_
	/// has been replaced.
	/// </summary>
	private bool isInit_ = false;
	
	/// <summary>
	/// Invoked by message from the draggable panel, and the first visible notification builds the
	/// row. SetData must already have run, otherwise data_ is null here.
	/// </summary>
	void OnVisible(bool visible)
	{
		if(isInit_) return;
		if(visible) UpdateUI(); // on UIDraggablePanel
	}
	
	private void UpdateUI()
	{
		isInit_ = true;
		
		// data를 이용한 UI 갱신..
		iconTexture.mainTexture = AssetBundleLoader.Load(data_.data.iconpath, typeof(Texture)) as Texture; 
		gradeLabel.text = "X" + data_.data.grade;
		nameLabel.text = data_.data.name; 
		descLabel.text = data_.data.desc;

		if(isOnlySell)
		{
			// 팔기 버튼만 노출 하도록 위치 셋팅.
			sellButton.gameObject.transform.localPosition = new Vector3(380f, -29f, 0f);
			
			equipButton.gameObject.SetActive(false);
			if(setButton != null) setButton.gameObject.SetActive(false);
		}

		// The set button is hidden whenever the item has no set data, regardless of sell-only
		// mode.
		if(data_.setData == null)
		{
			if(setButton != null) setButton.gameObject.SetActive(false);
		}
	}

	// on CreateListSlot message
	private void SetOnlySell()
	{
		isOnlySell = true;
	}

	// on CreateListSlot message
	private void SetData(InventoryData data)
	{
		data_ = data;
	}

	private void ClickEquip()
	{
		// If no character matches the parent's character id, the click does nothing.
		CharacterData character = UserManager.instance.GetCharCsn(csn);
		if(character == null) return;

		// 착용중인 장비 있으면 선확인
		if((data_.data.isWeapon && character.weapon_isn != 0) ||
			(data_.data.isArmor && character.armor_isn != 0))
		{
			// Example: equipping a weapon while weapon_isn is nonzero asks first, and confirming
			// sends "SendEquip" back to this object.
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY9"), data_.data.name), gameObject, "SendEquip");
			return;
		}

		SendEquip();
	}

	private void ClickSell()
	{
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY10"), data_.data.name, data_.data.price), gameObject, "SendSell");
	}

	private void ClickSet()
	{
		var setItemCamera = transform.parent.GetComponent<EquipmentList>().setItemCamera;
		transform.parent.GetComponent<EquipmentList>().setItemId = data_.item_id;
		if(null != setItemCamera)
		{
			// 진영 콜렉션 팝업
			setItemCamera.gameObject.SetActive(true);
		}
	}

	private void SendEquip()
	{
		string reqString = "equip?sid=" + UserManager.instance.myUser.sid;
		reqString += "&csn=" + csn;
		reqString += "&isn=" + data_.isn;
		WWWUtil.instance.Get(reqString, gameObject, "onSuccessEquip", "LoadTitle");
	}

	private void SendSell()
	{
		string reqString = "sellitem?sid=" + UserManager.instance.myUser.sid;
		reqString += "&isn=" + data_.isn;
		WWWUtil.instance.Get(reqString, gameObject, "onSuccessSell", "LoadTitle");
	}

	void onSuccessEquip(string text)
	{
		// A slot missing from the reply stays 0 and is passed as 0 to EquipItem and to the log.
		long weapon_isn = 0, armor_isn = 0;
		
		JsonReader reader = new JsonReader(text);
		while(reader.Read())
		{
			// Each del_isn entry is removed from the inventory as it is read, before EquipItem
			// runs.
			if(JsonUtil.IsPropertyName(reader, "del_isn")) // delete
			{
				UserManager.instance.RemoveInventory(JsonUtil.GetValueLong(reader));
			}
			else if(JsonUtil.IsPropertyName(reader, "weapon_isn"))
			{
				weapon_isn = JsonUtil.GetValueLong(reader);
			}
			else if(JsonUtil.IsPropertyName(reader, "armor_isn")) 
			{
				armor_isn = JsonUtil.GetValueLong(reader);
			}
		}

		UserManager.instance.EquipItem(csn, weapon_isn, armor_isn);
		
		// 착용 여부에 따른 리스트 slot 갱신
		CustomEventObj e = new CustomEventObj(CustomEventObj.UI_EQUIP);
		e.arguments.Add("objectToDelete", gameObject);
		SingletonMono<EventManager>.Instance.dispatchEvent(e);

		AudioManager.PlaySFX("item_install");
		
		// check tutorial 
		if(UserManager.instance.isFinishTutorial(TUTORIAL_STEP.EQUIP) == true)
		{
			LobbySceneBase.instance.manageMain.SendMessage("EquipTutorialSendEnd");
		}
		
		NMLog.EquipItem(csn, weapon_isn, armor_isn);
	}

	void onSuccessSell(string text)
	{
		int oldCoin = 0;
		JsonReader reader = new JsonReader(text);
		while(reader.Read())
		{
			if(JsonUtil.IsPropertyName(reader, "sell_isn")) // delete
			{
				UserManager.instance.RemoveInventory(JsonUtil.GetValueLong(reader));
			}
			else if(JsonUtil.IsPropertyName(reader, "coin")) 
			{
				int value = JsonUtil.GetValueInt(reader);
				// This is the difference between the server coin and the local coin before the
				// overwrite. For example, local 500 and a reply of 650 give 150, which is what
				// gets logged.
				oldCoin = value - UserManager.instance.myUser.coin;
				UserManager.instance.myUser.coin = value;
			}
		}

		NMLog.SellItem(oldCoin, data_.isn, data_.item_id);

		// 장비 리스트 & 장비 관리 슬롯 파괴.
		CustomEventObj e = new CustomEventObj(CustomEventObj.UI_EQUIP);
		e.arguments.Add("objectToDelete", gameObject);
		SingletonMono<EventManager>.Instance.dispatchEvent(e);

		// 전체 ui 갱신.
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_EQUIP));
		
		AudioManager.PlaySFX("sale");
	}

	private int csn
	{
		// Looked up through the parent on every access, so it fails if the parent has no
		// EquipmentList.
		get { return transform.parent.GetComponent<EquipmentList>().characterList.csn; }
	}
}
