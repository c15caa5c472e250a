/*
 * A modal shop popup. Show activates it, turns off input on every other UICamera, and requests the
 * shop event from the server. On success it reads the bundled item list JSON, keeps the items of
 * tab 5, and builds one slot per item under the grid. Hide restores input only on the cameras that
 * Show disabled. GetItemData scans the same file for one item id, and the static instance property
 * finds or creates the popup on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ShopPopupUI : MonoBehaviour {

	/// <summary>
	/// Set by the instance property; null until that property is first read.
	/// </summary>
	private static ShopPopupUI instance_;

	public GameObject prefab;
	public UILabel cashLabel;

	List<ShopItemData> itemList_ = new List<ShopItemData>();
	/// <summary>
	/// Holds the cameras whose collision EnableCollision(false) switched off. EnableCollision(true)
	/// then re-enables only these and leaves cameras that were already off untouched.
	/// </summary>
	List<UICamera> cameraList_ = new List<UICamera>();

	// Use this for initialization
	void Start () {
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");
	}

	public void Show(){
		gameObject.SetActive(true);

		UpdateUI();
		EnableCollision(false);

		string url = "getshopevent?sid=" + UserManager.instance.myUser.sid ;
		WWWUtil.instance.Get(url, gameObject, "onSuccess", "LoadTitle");
	}
	
	/// <summary>
	/// Must follow a Show, because it re-enables only the cameras recorded there.
	/// </summary>
	void Hide(){
		EnableCollision(true);
		gameObject.SetActive(false);
	}

	void UpdateUI(){
		cashLabel.text = string.Format("{0:#,###0}", UserManager.instance.myUser.cash);
	}

	private void EnableCollision(bool enable){
		// The popup's own camera is skipped so the popup stays clickable while all others are
		// blocked.
		UICamera myCamera = GetComponentInChildren<UICamera>();
		if( !enable ){
			cameraList_.Clear();
			UICamera[] arr = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach(UICamera camera in arr){
				if( camera == myCamera ){
					continue;
				}
				if( camera.IsCollisionEnabled() ){
					camera.EnableCollision(false);
					cameraList_.Add(camera);
				}
			}
		}else{
			foreach(UICamera camera in cameraList_){
				camera.EnableCollision(true);
			}
		}
	}

	/// <summary>
	/// The reply body is not read; a successful request only triggers loading the local item list.
	/// </summary>
	void onSuccess(string text){
		Load();
	}

	void Load(){
		itemList_.Clear();

		TextAsset txt = AssetBundleLoader.Load("text/data/shopItemList.txt", typeof(TextAsset)) as TextAsset;
		StringDictionary dic = new StringDictionary("shopItemList.txt");
		JsonReader reader = new JsonReader(txt.text);

		// Scans tokens until it finds a "tab" property whose value is 5. LoadTabData then consumes
		// that tab's items, and its true return ends the scan.
		while (reader.Read()) {
			if (reader.Token.ToString() == "PropertyName") {
				if (JsonUtil.IsPropertyName(reader, "tab") && JsonUtil.GetValueInt(reader) == 5 && LoadTabData(reader, dic)) {
					break;
				}
			}
		}

		UIGrid grid = GetComponentInChildren<UIGrid>();
		grid.ClearImmediate();
		
		foreach(ShopItemData data in itemList_) {
			GameObject child = Instantiate(prefab) as GameObject;
			// Each slot is moved to layer 15 and reset to zero position and unit scale after
			// parenting, so the grid alone decides its placement. repositionNow then asks the grid
			// to arrange the slots.
			CommonUtil.ChangeLayer(child, 15);
			child.transform.parent = grid.transform;
			child.transform.localPosition = Vector3.zero;
			child.transform.localScale = Vector3.one;
			child.GetComponent<ShopItemSlot>().SetData(data);
		}

		grid.repositionNow = true;
	}

	static bool IsAblePriceType(ITEM_PRICE_TYPE priceType){
		return true;
	}

	/// <summary>
	/// Reads item objects until the array closes. ObjectStart resets the slot type and character
	/// id, and property names fill the item fields. ObjectEnd stamps tab 5, a zero discount, and
	/// the collected slot type and character id, then adds the item to itemList_.
	/// </summary>
	bool LoadTabData(JsonReader reader, StringDictionary strDic){
		ShopItemData data = new ShopItemData();
		SHOP_SLOT_TYPE slotType = SHOP_SLOT_TYPE.NONE;
		int characterId = 0;

		while (reader.Read()) {
			if (reader.Token.ToString() == "ObjectStart") {
				slotType = SHOP_SLOT_TYPE.NONE;
				characterId = 0;
			} else if (reader.Token.ToString() == "ObjectEnd") {
				if (!IsAblePriceType(data.priceType)) {
					return false;
				}
				data.tabIdx = 5;
				data.discounted_price = 0;
				data.slotType = slotType;
				data.characterId = characterId;
				itemList_.Add(data);
			} else {
				if (reader.Token.ToString() == "ArrayEnd") {
					break;
				}
				if (reader.Token.ToString() == "PropertyName") {
					if (JsonUtil.IsPropertyName(reader, "id")) {
						data.id = JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "name")) {
						data.name = strDic.Get(JsonUtil.GetValue(reader));
					} else if (JsonUtil.IsPropertyName(reader, "desc")) {
						data.desc = strDic.Get(JsonUtil.GetValue(reader));
					} else if (JsonUtil.IsPropertyName(reader, "icon")) {
						data.icon = JsonUtil.GetValue(reader);
					} else if (JsonUtil.IsPropertyName(reader, "price")) {
						data.price = JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "pricetype")) {
						data.priceType = (ITEM_PRICE_TYPE)JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "itemid")) {
						// Item ids are stored with the store prefix, so anything that compares
						// them must use prefixed ids too.
						data.itemid = GetStorePrefix() + JsonUtil.GetValue(reader);
					} else if (JsonUtil.IsPropertyName(reader, "bonus_value")) {
						data.bonus_value = JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "slot_type")) {
						slotType = (SHOP_SLOT_TYPE)JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "character_id")) {
						characterId = JsonUtil.GetValueInt(reader);
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Walks every "detail" array and fills the caller's data field by field as it reads. Returns
	/// true at the first object whose prefixed itemid equals itemId, and false if none matches.
	/// data is not reset between objects, so values read from earlier objects can remain in it.
	/// </summary>
	public static bool GetItemData(string itemId, ref ShopItemData data){
		TextAsset txt = AssetBundleLoader.Load("text/data/shopItemList.txt", typeof(TextAsset)) as TextAsset;
		StringDictionary dic = new StringDictionary("shopItemList.txt");
		JsonReader reader = new JsonReader(txt.text);

		while (reader.Read()) {
			if (!JsonUtil.IsPropertyToken(reader)) continue;
			if (!JsonUtil.IsPropertyName(reader, "detail")) continue;

			while (reader.Read()) {
				// An ArrayEnd leaves the inner loop, and the outer loop goes on looking for
				// another "detail" property.
				if (JsonUtil.IsArrayEndToken(reader)) {
					break;
				}
				if (JsonUtil.IsObjectEndToken(reader)) {
					if (data.itemid != itemId) continue;
					if (!IsAblePriceType(data.priceType)) continue;
					return true;
				}
				if (JsonUtil.IsPropertyToken(reader)) {
					if (JsonUtil.IsPropertyName(reader, "price")) {
						data.price = JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "pricetype")) {
						data.priceType = (ITEM_PRICE_TYPE)JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "itemid")) {
						data.itemid = GetStorePrefix() + JsonUtil.GetValue(reader);
					} else if (JsonUtil.IsPropertyName(reader, "name")) {
						data.name = dic.Get(JsonUtil.GetValue(reader));
					}
				}
			}
		}
		
		return false;
	}

	public static string GetStorePrefix(){
		return "a";
	}

	/// <summary>
	/// Uses an existing ShopPopupUI in the scene if there is one; otherwise it instantiates the
	/// prefab from the asset bundle. Either way the popup starts inactive until Show is called.
	/// </summary>
	public static ShopPopupUI instance {
		get {
			if(null == instance_){
				instance_ = FindObjectOfType(typeof(ShopPopupUI)) as ShopPopupUI;
				if(null == instance_){
					GameObject prefab = AssetBundleLoader.Load("ui/ShopPopupUI.prefab", typeof(GameObject)) as GameObject;
					GameObject child = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = child.GetComponent<ShopPopupUI>();
				}
				instance_.gameObject.SetActive(false);
			}
			return instance_;
		}
	}

}
