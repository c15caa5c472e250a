/*
 * Shows one shop entry and carries out buying or gifting it. SetData stores the entry, and
 * UpdateUI draws the name, price, discount, bonus, price-type mark and icon. Buy checks the user's
 * balance with CheckPrice and, through confirm popups that name their callbacks, reaches BuyItem
 * or BuyLuckbox; gift entries instead ask the parent list to pick a friend. BuyItem sends entries
 * without an itemid to the server purchase, whose reply onSuccess applies balances and shows
 * rewards. Entries with an itemid go to billing start, whose reply onSuccessBillingStart passes to
 * the store purchase. onFail and ShowErrorPopup turn failures into popups.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ShopItemSlot : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel priceLabel;
	/// <summary>
	/// Index 1 holds the discounted price label and index 2 the line sprite sized to the original
	/// price.
	/// </summary>
	public GameObject[] discount;
	/// <summary>
	/// Sprite i stands for the price type whose enum value is i + 1.
	/// </summary>
	public UISprite[] priceTypeSprites;
	public UITexture iconTexture;
	public UISprite giftSprite;
	public UILabel bonusLabel;
	/// <summary>
	/// One object per slot type, indexed by the enum's integer value.
	/// </summary>
	public GameObject[] slotTypeObj;

	/// <summary>
	/// The entry shown and bought; SetData sets it before any other method runs.
	/// </summary>
	ShopItemData data_;

	public void SetData( ShopItemData itemData )
	{
		data_ = itemData;
		UpdateUI();
	}

	void UpdateUI()
	{
		// Only the object whose index equals the slot type value stays active.
		for ( int ii = 0; ii < slotTypeObj.Length; ++ii )
		{
			if( ii == (int)data_.slotType )
			{
				slotTypeObj[ii].SetActive( true );
			}
			else
			{
				slotTypeObj[ii].SetActive( false );
			}
		}

		// The name label is taken from the active slot-type object, replacing the inspector
		// reference.
		nameLabel = slotTypeObj[(int)data_.slotType].GetComponentInChildren<UILabel>( );
		nameLabel.text = data_.name;
		descLabel.text = data_.desc;

		giftSprite.gameObject.SetActive( data_.isGift );

		if( data_.priceType != ITEM_PRICE_TYPE.USD )
		{
			// Groups thousands, so 12345 shows as 12,345.
			priceLabel.text = string.Format( "{0:#,###0}", data_.price );
		}
		else
		{
			// USD prices are stored in cents, so 199 shows as 1.99.
			priceLabel.text = string.Format( "{0,0:f2}", ( data_.price * 0.01f ) );
		}


		// A discounted price above 0 shows every discount object and writes the discounted price.
		// It also widens the line sprite to the printed width of the original price plus 10.
		if( data_.discounted_price > 0 )
		{
			for ( int ii = 0; ii < discount.Length; ++ii )
			{
				discount[ii].SetActive( true );
			}
			UILabel discountPrice = discount[1].GetComponentInChildren<UILabel>( );
			discountPrice.text = string.Format( "{0:#,###0}", data_.discounted_price );
			Vector2 textSize = CommonUtil.CalculatePrintedSize( priceLabel );
			UISprite lineSprite = discount[2].GetComponentInChildren<UISprite>( );
			CommonUtil.SetLocalScaleX( lineSprite.gameObject, textSize.x + 10.0f );
		}
		else
		{
			// Without a discount, the price label moves back to y 0.
			CommonUtil.SetLocalPositionY( priceLabel.gameObject, 0.0f );
			for ( int ii = 0; ii < discount.Length; ++ii )
			{
				discount[ii].SetActive( false );
			}
		}

		if( data_.bonus_value > 0 )
		{
			string bonus_str;
			// The text key is SHOP plus 13 + tabIdx, so tab 3 uses SHOP16. Tab 2 formats
			// bonus_value as a time string instead of a number.
			if( data_.tabIdx != 2 )
			{
				bonus_str = string.Format( Localization.Localize( "SHOP" + ( 13 + data_.tabIdx ) ), data_.bonus_value );
			}
			else
			{
				bonus_str = string.Format( Localization.Localize( "SHOP" + ( 13 + data_.tabIdx ) ), TimerManager.GetVeryShortKoreanTimeString( data_.bonus_value ) );
			}

			bonusLabel.text = bonus_str;
			bonusLabel.transform.parent.gameObject.SetActive( true );
		}
		else
		{
			bonusLabel.transform.parent.gameObject.SetActive( false );
		}


		// Shows the sprite whose index plus one equals the price type value, e.g. value 2 shows
		// sprite 1.
		for( int ii = 0; ii < priceTypeSprites.Length; ++ii )
			priceTypeSprites[ii].gameObject.SetActive( ii + 1 == ( int )data_.priceType );

		Texture iconTex = AssetBundleLoader.Load( "ui/shopItem/" + data_.icon + ".png", typeof( Texture ) ) as Texture;
		iconTexture.mainTexture = iconTex;

		// Character cards use a fixed 207 by 163 size; other icons keep the texture's own pixel
		// size.
		if( data_.slotType == SHOP_SLOT_TYPE.CHAR_CARD )
		{
			iconTexture.transform.localScale = new Vector3( 207.0f, 163.0f, 1.0f );
		}
		else
		{
			iconTexture.transform.localScale = new Vector3( iconTex.width, iconTex.height, 1.0f );
		}
	}

	/// <summary>
	/// Gift entries go to the friend picker. Tab 1 items with id 1 or 2 open the gacha UI, whose
	/// BuyGacha callback checks the price afterwards. Other items check the balance first, then
	/// either ask for confirmation (item 101 buys a lucky box) or show the character popup when a
	/// character id is set.
	/// </summary>
	void Buy()
	{
		if( !data_.isGift )
		{
			if( data_.tabIdx == 1 && data_.id <= 2 )
			{
				RewardCharacterUI.ShowGacha( data_, gameObject, "BuyGacha" );
			}
			else if( CheckPrice( ) )
			{
				if( data_.characterId == 0 )
				{
					if( data_.id == 101 )
						PopupUI.instance.ShowOkCancel( string.Format( Localization.Localize( "SHOP7" ), data_.name ), gameObject, "BuyLuckbox" );
					else
						PopupUI.instance.ShowOkCancel( string.Format( Localization.Localize( "SHOP7" ), data_.name ), gameObject, "BuyItem" );
				}
				else
				{
					CharacterBuyPopupUI.instance.Show( data_.characterId, Localization.Localize( "SHOP22" ), gameObject, "BuyItem" );
				}
			}
			else
			{
				ShowErrorPopup( );
			}
		}
		else
		{
			ClickGift( );
		}
	}

	void ClickGift()
	{
		if( CheckPrice( ) )
		{
			// SendMessage calls ShowGiftFriendList on the parent, which is the ShopItemList object
			// the slot was parented to.
			transform.parent.SendMessage( "ShowGiftFriendList", data_ );
		}
		else
		{
			ShowErrorPopup( );
		}
	}

	void BuyGacha( )
	{
		// The balance is checked again after the gacha UI; on a shortfall the gacha UI closes
		// before the error popup.
		if( CheckPrice( ) )
		{
			BuyItem( );
		}
		else
		{
			RewardCharacterUI.Close( );
			ShowErrorPopup( );
		}
	}

	void BuyItem()
	{
		// Entries without an itemid are bought through buyitem, sending the tab as category and
		// the id as index. Entries with an itemid go through store billing.
		if( string.IsNullOrEmpty( data_.itemid ) )
		{
			string param = "buyitem?sid=";
			param += UserManager.instance.myUser.sid;
			param += "&category=" + data_.tabIdx;
			param += "&index=" + data_.id;
			WWWUtil.instance.Get( param, gameObject, "onSuccess", "onFail" );
		}
		else
		{
			string param = "billingstart?sid=";
			param += UserManager.instance.myUser.sid;
			param += "&itemid=" + data_.itemid;
			param += "&storetype=" + AndroidManager.instance.GetStoreType();
			WWWUtil.instance.Get( param, gameObject, "onSuccessBillingStart", "LoadTitle" );
		}
	}

	void BuyLuckbox()
	{
		string param = "buyluckybox?sid=";
		param += UserManager.instance.myUser.sid;
		WWWUtil.instance.Get( param, gameObject, "onSuccessLuckbox", "onFailLuckbox" );

	}

	bool CheckPrice()
	{
		// A discounted price of 0 means no discount, so the list price applies: price 500 needs
		// 500 coins with discount 0 and 300 with discount 300.
		int price = data_.discounted_price;
		if( price == 0 )
			price = data_.price;

		if( data_.priceType == ITEM_PRICE_TYPE.COIN )
		{
			return price <= UserManager.instance.myUser.coin;
		}
		else if( data_.priceType == ITEM_PRICE_TYPE.CASH )
		{
			return price <= UserManager.instance.myUser.cash;
		}
		else if( data_.priceType == ITEM_PRICE_TYPE.FRIENDPOINT )
		{
			return price <= UserManager.instance.myUser.friendship;
		}
		// Price types other than coin, cash and friendship points always pass this check.
		return true;
	}

	void onSuccessLuckbox( string param )
	{
		JsonReader reader = new JsonReader( param );
		int[] val = new int[ 4 ]; // 순서대로 pnt, cash, life, coin
		REWARD_TYPE type = REWARD_TYPE.NONE;
		while( reader.Read() )
		{
			if( "PropertyName" == reader.Token.ToString() )
			{
				if( JsonUtil.IsPropertyName( reader, "coin" ) )
				{
					UserManager.instance.myUser.coin = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "msg_type" ) )
				{
					type = (REWARD_TYPE)JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "add_pnt" ) )
				{
					val[ 0 ] = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "add_cash" ) )
				{
					val[ 1 ] = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "add_life" ) )
				{
					val[ 2 ] = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "add_coin" ) )
				{
					val[ 3 ] = JsonUtil.GetValueInt( reader );
				}
			}
		}

		// Takes the first non-zero amount in val's order: add_pnt 0 and add_cash 50 give 50, and
		// all zeros give 0.
		int itemId = 0;
		for( int ii = 0; ii < val.Length; ++ii )
		{
			if( val[ ii ] == 0 )
				continue;

			itemId = val[ ii ];
			break;
		}
		RewardItemUI.ShowItemId( type, itemId, Localization.Localize( "REWARDNAME10_1" ) );

		// Dispatches the UI update event after the new coin total is stored.
		SingletonMono<EventManager>.Instance.dispatchEvent( new CustomEventObj( CustomEventObj.UI_UPDATE ) );
	}

	void onSuccess( string param )
	{
		// Parallel lists: each character index pairs type with csn, and each item index pairs item
		// type with isn.
		List<int> goodsCharacterList = new List<int>();
		List<int> goodsCharacterCsnList = new List<int>();
		List<int> goodsItemTypeList = new List<int>();
		List<long> goodsItemList = new List<long>();
		long today = 0;
		long chargeDt = 0;
		long expDt = 0;
		bool dailyExp = false;

		JsonReader reader = new JsonReader( param );
		while( reader.Read() )
		{
			if( "PropertyName" == reader.Token.ToString() )
			{
				if( JsonUtil.IsPropertyName( reader, "gacha_list" ) )
				{
					while( reader.Read() )
					{
						if( JsonUtil.IsArrayEndToken( reader ) )
							break;

						if( JsonUtil.IsPropertyToken( reader ) )
						{
							if( JsonUtil.IsPropertyName( reader, "character" ) )
							{
								int charCsn;
								int charType;
								// AddCharacter reads the nested object up to its end, so the outer
								// loop resumes after it.
								AddCharacter( reader, out charType, out charCsn );
								goodsCharacterList.Add( charType );
								goodsCharacterCsnList.Add( charCsn );
							}
							else if( JsonUtil.IsPropertyName( reader, "item" ) )
							{
								int itemType;
								long isn;
								AddItem( reader, out itemType, out isn );
								goodsItemTypeList.Add( itemType );
								goodsItemList.Add( isn );
							}
						}
					}
				}
				else if( JsonUtil.IsPropertyName( reader, "exp_booster_end_dt" ) )
				{
					expDt = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "coin" ) )
				{
					UserManager.instance.myUser.coin = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "cash" ) )
				{
					UserManager.instance.myUser.cash = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "life" ) )
				{
					UserManager.instance.myUser.life = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "friendship_pnt" ) )
				{
					UserManager.instance.myUser.friendship = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "now" ) )
				{
					today = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "charge_dt" ) )
				{
					// The presence of charge_dt alone turns on the life charge timer setup, which
					// takes now as the current time.
					dailyExp = true;
					chargeDt = JsonUtil.GetValueLong( reader );
				}

			}
		}

		if( dailyExp )
		{
			TimerManager.instance.SetupLifeChargeTimer( today, chargeDt );
		}

		// A booster end time above 0 sets up the booster timer and logs the purchase.
		if( expDt > 0 )
		{
			TimerManager.instance.expBoosterData.Setup( today, expDt );
			NMLog.BuyBooster( data_.id, data_.price );
		}

		// Characters take precedence over items, and items over the generic purchased popup.
		// Logging uses only the first granted entry.
		if( goodsCharacterList.Count != 0 )
		{
			if( data_.slotType == SHOP_SLOT_TYPE.CHAR_CARD )
				RewardCharacterUI.ShowCharacterBuy( goodsCharacterList.ToArray( ), data_.name, data_.desc );
			else
				RewardCharacterUI.ShowGachaResult( goodsCharacterList.ToArray( ) );

			NMLog.BuyChar( goodsCharacterCsnList[0], goodsCharacterList[0], data_.price, data_.priceType );

		}
		else if( goodsItemList.Count != 0 )
		{
			RewardItemUI.ShowEquipmentGacha( goodsItemTypeList.ToArray( ), data_.name );

			NMLog.BuyItem( goodsItemList[0], goodsItemTypeList[0], data_.price, data_.priceType );
		}
		else
		{
			RewardItemUI.Show( Localization.Localize( "SHOP8" ), iconTexture.mainTexture, data_.name );
			AudioManager.PlaySFX( "item_buy", 0 );

			// Tab 3 logs as a coin buy and tab 4 as a life buy; other tabs log nothing here.
			if( data_.tabIdx == 3 )
				NMLog.BuyCoin( data_.id, data_.price );
			else if( data_.tabIdx == 4 )
				NMLog.BuyLife( data_.id, data_.price, data_.priceType );
		}

		SingletonMono<EventManager>.Instance.dispatchEvent( new CustomEventObj( CustomEventObj.UI_UPDATE ) );
	}

	/// <summary>
	/// Reads the billing start reply and passes tid, strMac and amount to the store purchase under
	/// the user's own usn, showing progress meanwhile.
	/// </summary>
	void onSuccessBillingStart(string text)
	{
		string tid = string.Empty;
		string strMac = string.Empty;
		int amount = 0;

		JsonReader reader = new JsonReader( text );
		while( reader.Read() )
		{
			if( JsonUtil.IsPropertyToken( reader ) )
			{
				if( JsonUtil.IsPropertyName( reader, "tid" ) )
					tid = JsonUtil.GetValue( reader );
				else if( JsonUtil.IsPropertyName( reader, "strMac" ) )
					strMac = JsonUtil.GetValue( reader );
				else if( JsonUtil.IsPropertyName( reader, "amount" ) )
					amount = JsonUtil.GetValueInt( reader );
			}
		}

		ProgressUI.instance.Show();
		AndroidManager.instance.Purchase(UserManager.instance.myUser.usn, tid, strMac, amount, data_);
	}

	/// <summary>
	/// Consumes tokens up to the character object's end and registers the character with
	/// UserManager, flagging its new history when new_char_hist is true. The out values are 0 when
	/// csn or ctype are absent.
	/// </summary>
	void AddCharacter(JsonReader reader, out int ctype, out int csn)
	{
		CharacterData data = new CharacterData();
		data.active = true;
		data.new_char_hist = false;
		while( reader.Read() )
		{
			if( "ObjectEnd" == reader.Token.ToString() )
			{
				if( data.new_char_hist )
					A.CharacterTable.SetNewHistory(data.character, true);

				UserManager.instance.AddCharacter( data );
				break;
			}
			else if( "PropertyName" == reader.Token.ToString() )
			{
				if( JsonUtil.IsPropertyName( reader, "csn" ) )
					data.csn = JsonUtil.GetValueInt(reader);
				else if( JsonUtil.IsPropertyName( reader, "ctype" ) )
					data.character = JsonUtil.GetValueInt(reader);
				else if( JsonUtil.IsPropertyName( reader, "new_char_hist" ) )
					data.new_char_hist = JsonUtil.GetValueBoolean( reader );
			}
		}
		ctype = data.character;
		csn = data.csn;
	}

	/// <summary>
	/// Same pattern for items: isn and item_id, both defaulting to 0, go to UserManager.AddItem at
	/// the object's end.
	/// </summary>
	void AddItem(JsonReader reader, out int type, out long isn)
	{
		type = 0;
		isn = 0;
		while( reader.Read() )
		{
			if( "ObjectEnd" == reader.Token.ToString() )
			{
				UserManager.instance.AddItem( isn, type );
				break;
			}
			else if( "PropertyName" == reader.Token.ToString() )
			{
				if( JsonUtil.IsPropertyName( reader, "isn" ) )
					isn = JsonUtil.GetValueLong(reader);
				else if( JsonUtil.IsPropertyName( reader, "item_id" ) )
					type = JsonUtil.GetValueInt( reader );
			}
		}
	}

	/// <summary>
	/// Closes the gacha UI first in every case. Shortage errors offer the matching shop, slot
	/// errors offer management screens, and any other error text is shown with LoadTitle as the
	/// popup's callback.
	/// </summary>
	void onFail(string error)
	{
		RewardCharacterUI.Close( );
		if( "not-enough-coin" == error )
		{
			ShowErrorPopup( );
		}
		else if( "not-enough-cash" == error )
		{
			ShowErrorPopup( );
		}
		else if( "not-enough-friendship-pnt" == error )
		{
			ShowErrorPopup( );
		}
		else if( "not-enough-character-slot" == error )
		{
			PopupUI.instance.ShowCharacterError( null, "MoveToManage" );
		}
		else if( "not-enough-inventory-slot" == error )
		{
			EquipmentSell.instance.ShowShop( Localization.Localize( "ERROR37" ), null, "MoveToManage" );
		}
		else if( "buy-limit" == error )
		{
			PopupUI.instance.ShowOk( Localization.Localize( "ERROR36" ) );
		}
		else
		{
			PopupUI.instance.ShowOk( string.Format( Localization.Localize( "ERROR4" ), error ), this.gameObject, "LoadTitle" );
		}
	}

	/// <summary>
	/// Lucky box failures have their own buy-limit message; other errors get the same LoadTitle
	/// popup as onFail.
	/// </summary>
	void onFailLuckbox( string error )
	{
		if( "buy-limit" == error )
		{
			PopupUI.instance.ShowOk( Localization.Localize( "ERROR38" ) );
		}
		else
		{
			PopupUI.instance.ShowOk( string.Format( Localization.Localize( "ERROR4" ), error ), this.gameObject, "LoadTitle" );
		}
	}

	/// <summary>
	/// Coin and cash shortages offer a jump to the matching shop through MoveToCoinShop or
	/// MoveToCashShop. Friendship shortages only inform, and other price types show nothing.
	/// </summary>
	void ShowErrorPopup( )
	{
		if( data_.priceType == ITEM_PRICE_TYPE.COIN )
		{
			PopupUI.instance.ShowOkCancel( Localization.Localize( "SHOP1" ), this.gameObject, "MoveToCoinShop" );
		}
		else if( data_.priceType == ITEM_PRICE_TYPE.CASH )
		{
			PopupUI.instance.ShowOkCancel( Localization.Localize( "SHOP3" ), this.gameObject, "MoveToCashShop" );
		}
		else if( data_.priceType == ITEM_PRICE_TYPE.FRIENDPOINT )
		{
			PopupUI.instance.ShowOk( Localization.Localize( "SHOP4" ) );
		}
	}
}
