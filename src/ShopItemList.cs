/*
 * Builds the shop's tabbed item grid from a bundled item list file, overlays per-item price and
 * bonus values fetched once from the server, and starts gift purchases for friends. A tab click
 * first requests the event data. onSuccess fills bonusTable_, records the first-buy and lucky box
 * flags, and opens the tab. OpenTab then resets the checkboxes and grid, and LoadTab parses that
 * tab's entries into itemList_ through LoadTabData before creating one slot prefab per entry. Tab
 * 5 can detour through a store picker whose choice comes back through onInitStore. The gift flow
 * runs ShowGiftFriendList, ClickGift, SendGift and onSuccessBillingStart in that order, sharing
 * giftData_ and giftUsn_.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class ShopItemList : MonoBehaviour
{
	public GameObject prefab;
	public UICustomCheckbox[] checkBoxes;
	public UICamera giftFriendListCamera;
	public UICamera storeSelectCamera;

	/// <summary>
	/// Keyed by category * 10000 + goods_index (see GetBonusData). It stays null until the first
	/// server response, which is how ClickTab decides whether to request it.
	/// </summary>
	Hashtable bonusTable_;
	/// <summary>
	/// 1-based number of the tab currently shown. It starts at -1 so the first ClickTab never
	/// matches the same-tab guard.
	/// </summary>
	int tabIdx_ = -1;

	/// <summary>
	/// Rebuilt for every tab: cleared in OpenTab and filled by LoadTabData.
	/// </summary>
	List<ShopItemData> itemList_ = new List<ShopItemData>();
	/// <summary>
	/// Set by ShowGiftFriendList and giftUsn_ by ClickGift, then read by SendGift and
	/// onSuccessBillingStart, so the gift steps must run in that order.
	/// </summary>
	ShopItemData giftData_;
	long giftUsn_;

	/// <summary>
	/// Set from the server's luckybox flag; while it is false, item id 101 is left out of tab
	/// lists.
	/// </summary>
	bool showLuckbox_;

	void Awake()
	{
		// Registers OpenShop by name as the handler for the open-shop event.
		SingletonMono<EventManager>.Instance.addEventListener( CustomEventObj.UI_OPEN_SHOP, gameObject, "OpenShop" );
	}

	void Start()
	{
		// Without gift cash the second tab is hidden and each later tab moves left by one 151-unit
		// step: index 2 lands at x 151, index 3 at x 302.
		if( !UserManager.instance.myUser.enabled_gift_cash )
		{
			checkBoxes[1].gameObject.SetActive( false );
			for( int ii = 2; ii < checkBoxes.Length; ++ii )
			{
				CommonUtil.SetLocalPositionX( checkBoxes[ii].gameObject, 151.0f * ( ii - 1 ) );
			}
		}
	}

	void OpenShop( CustomEventObj evt )
	{
		// param is a 1-based tab number, so 3 checks checkBoxes[2].
		int tabIdx = (int)evt.arguments["param"];
		checkBoxes[tabIdx-1].isChecked = true;
	}

	void ClickTab( SHOP_TAB shopTab )
	{
		int tabIdx = (int)shopTab;
		// Clicking the tab already shown does nothing.
		if (tabIdx_ == tabIdx) return;
		tabIdx_ = tabIdx;
		// The event data is requested only once; later tab changes reuse bonusTable_ and open the
		// tab straight away.
		if( bonusTable_ == null )
		{
			string param = "getshopevent?sid=" + UserManager.instance.myUser.sid;
			WWWUtil.instance.Get( param, gameObject, "onSuccess", "LoadTitle" );
		}
		else
		{
			OpenTab( tabIdx_ );
		}
	}

	void onSuccess( string text )
	{
		// bonus_list and discount_list are read by the same loop. Each object's goods_index and
		// category pick an entry, and its price and bonus_value overwrite that entry only when
		// present, since -1 marks a field missing from the current object.
		bonusTable_ = new Hashtable();
		int goods_index = 0, category = 0, bonus = -1, priceDiscount = -1;
		JsonReader reader = new JsonReader( text );
		while( reader.Read() )
		{
			if( JsonUtil.IsPropertyName( reader, "bonus_list" ) || JsonUtil.IsPropertyName( reader, "discount_list" ) )
			{
				while( reader.Read() )
				{
					if( JsonUtil.IsArrayEndToken( reader ) )
						break;

					if( JsonUtil.IsObjectStartToken( reader ) )
					{
						bonus = -1;
						priceDiscount = -1;
					}
					else if( JsonUtil.IsObjectEndToken( reader ) )
					{
						ShopItemBonusData itemBonusData = GetBonusData( goods_index, category, createIfEmpty: true );
						if( bonus != -1 )
							itemBonusData.price = bonus;
						if( priceDiscount != -1 )
							itemBonusData.bonus_value = priceDiscount;
					}
					else if( JsonUtil.IsPropertyToken( reader ) )
					{
						if ( JsonUtil.IsPropertyName( reader, "goods_index" ) )
							goods_index = JsonUtil.GetValueInt( reader );
						else if ( JsonUtil.IsPropertyName( reader, "category" ) )
							category = JsonUtil.GetValueInt( reader );
						else if ( JsonUtil.IsPropertyName( reader, "price" ) )
							bonus = JsonUtil.GetValueInt( reader );
						else if ( JsonUtil.IsPropertyName( reader, "bonus_value" ) )
							priceDiscount = JsonUtil.GetValueInt( reader );
					}
				}
			}
			else if( JsonUtil.IsPropertyName( reader, "buy_event_list" ) )
			{
				// The contents of this array are skipped up to its end.
				while( reader.Read() )
				{
					if( JsonUtil.IsArrayEndToken( reader ) )
						break;
				}
			}
			else if( JsonUtil.IsPropertyName( reader, "first_buy_event" ) )
			{
				// A true first-buy flag opens the first-buy event at once, before any tab is
				// drawn.
				UserManager.instance.myUser.isFirstBuy = JsonUtil.GetValueBoolean( reader );
				if( UserManager.instance.myUser.isFirstBuy )
					ShowFirstBuy();
			}
			else if( JsonUtil.IsPropertyName( reader, "luckybox" ) )
			{
				showLuckbox_ = JsonUtil.GetValueBoolean( reader );
			}
		}

		// Runs only after the whole response is read, so the tab sees the full bonus table and the
		// lucky box flag.
		OpenTab( tabIdx_ );
	}

	ShopItemBonusData GetBonusData( int goods_index, int category, bool createIfEmpty )
	{
		// Packs both ids into one key, e.g. category 3 and goods_index 12 give 30012; goods_index
		// has to stay below 10000 for keys to stay distinct.
		int key = category * 10000 + goods_index;
		// With createIfEmpty false a missing key returns null, which LoadTabData treats as no
		// bonus.
		if( bonusTable_.ContainsKey( key ) )
		{
			return bonusTable_[ key ] as ShopItemBonusData;
		}
		else if( createIfEmpty )
		{
			ShopItemBonusData itemBonus = new ShopItemBonusData( );
			bonusTable_.Add( key, itemBonus );
			return itemBonus;
		}

		return null;
	}

	void OpenTab( int tabIdx )
	{
		for ( int ii = 0; ii < checkBoxes.Length; ++ii )
		{
			// Checkboxes are 0-based while tabIdx is 1-based, so only the box at tabIdx - 1 ends
			// up checked.
			checkBoxes[ ii ].isChecked = ( ii + 1 == tabIdx );
		}

		itemList_.Clear();

		UIGrid grid = GetComponent<UIGrid>();
		grid.ClearImmediate();

		// Tab 5 with more than one store waits for the store picker, and onInitStore loads it
		// later; the grid stays empty in the meantime.
		if( tabIdx == 5 && AndroidManager.instance.GetStoreCount() > 1 )
		{
			storeSelectCamera.gameObject.SetActive( true );
		}
		else
		{
			LoadTab( tabIdx );
		}
	}

	void LoadTab( int tabIdx )
	{
		UIGrid grid = GetComponent<UIGrid>();

		// Scans the whole file for a tab property equal to tabIdx and hands the reader to
		// LoadTabData there. A false return keeps the scan going, so a later block with the same
		// tab number can still be read.
		TextAsset text = AssetBundleLoader.Load( "text/data/shopItemList.txt", typeof( TextAsset ) ) as TextAsset;
		JsonReader reader = new JsonReader( text.text );
		while( reader.Read() )
		{
			if( "PropertyName" == reader.Token.ToString() )
			{
				if( JsonUtil.IsPropertyName( reader, "tab" ) && tabIdx == JsonUtil.GetValueInt( reader ) )
				{
					if ( LoadTabData( reader ) )
						break;
				}
			}
		}

		foreach( ShopItemData itemData in itemList_ )
		{
			// Each slot is parented under this grid at zero offset and unit scale; the UIGrid
			// reposition below lays them out.
			GameObject obj = Instantiate( prefab ) as GameObject;
			obj.transform.parent = this.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<ShopItemSlot>( ).SetData( itemData );
		}

		grid.repositionNow = true;
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>( gameObject );
		// Scrolls the enclosing panel back to its start for the new list.
		panel.ResetPosition();
	}

	/// <summary>
	/// Reads item objects from the reader's current position until the array ends. It returns false
	/// as soon as an item's price type does not suit the current store.
	/// </summary>
	bool LoadTabData( JsonReader reader )
	{
		ShopItemData itemData = new ShopItemData( );
		SHOP_SLOT_TYPE slotType = SHOP_SLOT_TYPE.NONE;
		int characterId = 0;

		while( reader.Read() )
		{
			if( "ObjectStart" == reader.Token.ToString() )
			{
				itemData = new ShopItemData( );
				slotType = SHOP_SLOT_TYPE.NONE;
				characterId = 0;
			}
			else if( "ObjectEnd" == reader.Token.ToString() )
			{
				if( !IsValidPriceType( itemData.priceType ) )
					return false;

				// tabIdx_ doubles as the bonus category, so item 12 on tab 3 looks up key 30012.
				itemData.tabIdx = tabIdx_;
				ShopItemBonusData itemBonus = GetBonusData( itemData.id, itemData.tabIdx, createIfEmpty: false );
				// 0 means no discount; ShopItemSlot shows its discount widgets only when this is
				// above 0.
				itemData.discounted_price = 0;
				if( itemBonus != null )
				{
					itemData.bonus_value = itemBonus.bonus_value;
					itemData.discounted_price = itemBonus.price;
				}

				// In service mode 0, character card slots are skipped, as is item 101 while the
				// lucky box is off.
				if( (int)UserManager.instance.myUser.serviceMode == 0 && slotType == SHOP_SLOT_TYPE.CHAR_CARD )
					continue;

				if( itemData.id == 101 && !showLuckbox_ )
					continue;

				itemData.slotType = slotType;
				itemData.characterId = characterId;
				itemList_.Add( itemData );
			}
			else if( "ArrayEnd" == reader.Token.ToString() )
			{
				break;
			}
			else if( "PropertyName" == reader.Token.ToString() )
			{
				if( JsonUtil.IsPropertyName( reader, "id" ) )
					itemData.id = JsonUtil.GetValueInt( reader );
				else if( JsonUtil.IsPropertyName( reader, "name" ) )
					itemData.name = JsonUtil.GetValue( reader );
				else if( JsonUtil.IsPropertyName( reader, "desc" ) )
					itemData.desc = JsonUtil.GetValue( reader );
				else if( JsonUtil.IsPropertyName( reader, "icon" ) )
					itemData.icon = JsonUtil.GetValue( reader );
				else if( JsonUtil.IsPropertyName( reader, "price" ) )
					itemData.price = JsonUtil.GetValueInt( reader );
				else if( JsonUtil.IsPropertyName( reader, "pricetype" ) )
					itemData.priceType = (ITEM_PRICE_TYPE)JsonUtil.GetValueInt( reader );
				else if( JsonUtil.IsPropertyName( reader, "itemid" ) )
					itemData.itemid = JsonUtil.GetValue( reader );
				else if( JsonUtil.IsPropertyName( reader, "bonus_value" ) )
					itemData.bonus_value = JsonUtil.GetValueInt( reader );
				else if( JsonUtil.IsPropertyName( reader, "slot_type" ) )
					slotType = (SHOP_SLOT_TYPE)JsonUtil.GetValueInt( reader );
				else if( JsonUtil.IsPropertyName( reader, "character_id" ) )
					characterId = JsonUtil.GetValueInt( reader );
			}
		}

		// The count is taken before the loop so the entries appended here are not visited again.
		if( tabIdx_ == 5 && UserManager.instance.myUser.enabled_gift_cash )
		{
			int count = itemList_.Count;
			for( int ii = 0; ii < count; ++ii )
			{
				var item = itemList_[ii];
				item.isGift = true;
				itemList_.Add( item );
			}
		}

		return true;
	}

	void ShowGiftFriendList( ShopItemData data )
	{
		// Kept for ClickGift and SendGift, which run after a friend is picked.
		giftData_ = data;
		giftFriendListCamera.gameObject.SetActive( true );
	}

	void ClickGift( UserData userData )
	{
		giftUsn_ = userData.usn;
		// SendGift is named as the OK callback, so the billing request starts only on
		// confirmation.
		PopupUI.instance.ShowOkCancel( string.Format( Localization.Localize( "SHOP11" ), userData.kakaoUserData.name, giftData_.name ), this.gameObject, "SendGift" );
	}

	void SendGift()
	{
		giftFriendListCamera.gameObject.SetActive( false );

		string param = "billingstart?sid=";
		param += UserManager.instance.myUser.sid;
		param += "&itemid=" + giftData_.itemid;
		// fusn carries the chosen friend's usn.
		param += "&fusn=" + giftUsn_;
		param += "&storetype=" + AndroidManager.instance.GetStoreType();
		WWWUtil.instance.Get( param, gameObject, "onSuccessBillingStart", "LoadTitle" );
	}

	/// <summary>
	/// Reads tid, strMac and amount from the billing start reply and stores the friend's
	/// block-message flag if the friend is known. It then hands the purchase to the store with the
	/// friend's usn.
	/// </summary>
	void onSuccessBillingStart( string text )
	{
		string tid = string.Empty;
		bool blocked = false;
		string strMac = string.Empty;
		int amount = 0;

		JsonReader reader = new JsonReader( text );
		while( reader.Read() )
		{
			if( JsonUtil.IsPropertyToken( reader ) )
			{
				if( JsonUtil.IsPropertyName( reader, "tid" ) )
					tid = JsonUtil.GetValue( reader );
				else if( JsonUtil.IsPropertyName( reader, "block-message?" ) )
					blocked = JsonUtil.GetValueBoolean( reader );
				else if( JsonUtil.IsPropertyName( reader, "strMac" ) )
					strMac = JsonUtil.GetValue( reader );
				else if( JsonUtil.IsPropertyName( reader, "amount" ) )
					amount = JsonUtil.GetValueInt( reader );
			}
		}

		UserData friendData = UserManager.instance.GetFriend( giftUsn_ );
		if( friendData != null )
			friendData.message_blocked = blocked;

		ProgressUI.instance.Show( );
		AndroidManager.instance.Purchase( giftUsn_, tid, strMac, amount, giftData_ );
	}

	/// <summary>
	/// Walks the objects under detail and returns true at the first one whose itemid equals itemId
	/// and whose price type suits the current store. Fields are written into data as they are read;
	/// false means no object matched.
	/// </summary>
	public static bool GetItemData( string itemId, ref ShopItemData data )
	{
		TextAsset text = AssetBundleLoader.Load( "text/data/shopItemList.txt", typeof( TextAsset ) ) as TextAsset;
		JsonReader reader = new JsonReader( text.text );
		while( reader.Read() )
		{
			if( JsonUtil.IsPropertyToken( reader ) )
			{
				if( JsonUtil.IsPropertyName( reader, "detail" ) )
				{
					while( reader.Read() )
					{
						if( JsonUtil.IsArrayEndToken( reader ) )
							break;

						if( JsonUtil.IsObjectEndToken( reader ) )
						{
							if( data.itemid != itemId )
								continue;

							if( !IsValidPriceType( data.priceType ) )
								continue;

							return true;
						}
						else if( JsonUtil.IsPropertyToken( reader ) )
						{
							if( JsonUtil.IsPropertyName( reader, "price" ) )
								data.price = JsonUtil.GetValueInt( reader );
							else if( JsonUtil.IsPropertyName( reader, "pricetype" ) )
								data.priceType = (ITEM_PRICE_TYPE)JsonUtil.GetValueInt( reader );
							else if( JsonUtil.IsPropertyName( reader, "itemid" ) )
								data.itemid = JsonUtil.GetValue( reader );
							else if( JsonUtil.IsPropertyName( reader, "name" ) )
								data.name = JsonUtil.GetValue( reader );
						}
					}
				}
			}
		}

		return false;
	}

	void ShowFirstBuy()
	{
		LobbyMain.instance.shopBuyEvent.ShowFirstBuy();
	}

	void ClickGooglePlay()
	{
		AndroidManager.instance.InitStore( "googleplay", gameObject);
	}

	void ClickCayenne()
	{
		AndroidManager.instance.InitStore( "cayenne", gameObject);
	}

	// return : string storeType
	void onInitStore( string storeType )
	{
		// Closes the store picker and loads tab 5 directly, bypassing OpenTab's picker check.
		storeSelectCamera.gameObject.SetActive( false );
		LoadTab( 5 );
	}

	/// <summary>
	/// TWD items are valid only under the cayenne store and USD items only under googleplay; every
	/// other price type is valid under any store.
	/// </summary>
	static bool IsValidPriceType( ITEM_PRICE_TYPE priceType )
	{
		if( priceType == ITEM_PRICE_TYPE.TWD )
		{
			return AndroidManager.instance.GetStoreType() == "cayenne";
		}
		else if( priceType == ITEM_PRICE_TYPE.USD )
		{
			return AndroidManager.instance.GetStoreType() == "googleplay";
		}
		return true;
	}

	/// <summary>
	/// Server overrides for one item: price becomes the slot's discounted price and bonus_value its
	/// bonus.
	/// </summary>
	public class ShopItemBonusData
	{
		public int price;
		public int bonus_value;
	}
}
