/*
 * Shows up to three kinds of lobby event popup in turn: a first-purchase notice, a popup selling a
 * single shop item, and a special-event popup leading to the shop. Show reads the server's event
 * list to set the pending flags and ShowFirstBuy sets its own; ShowNextPopup then displays the
 * highest-priority pending popup and clears its flag, and each close calls it again until nothing
 * remains and the object hides itself. While a popup is open, touch input on every other UICamera
 * is switched off and restored afterwards. PlayerPrefs keeps the day each kind was last shown so
 * it opens at most once per calendar day.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using Nettention.Proud;

public class ShopBuyEvent : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so the static Hide can reach the popup; the most recent Awake wins.
	/// </summary>
	private static ShopBuyEvent instance;
	public UITexture texture;
	public UIButton buyBtn;
	public UIButton shopBtn;
	public UIButton okBtn;
	public UIButton closeBtn;
	public UICamera rootCamera;
	
	private string item_id_;
	private ShopItemData data_;
	private bool buyEvent_;		//순번 1번 이벤트 팝업은 구입 기능으로...
	private bool specialEvent_;	//두번재 순번 이벤트는 스페셜 상점 진행
	private bool firstBuyEvent_;
	
	/// <summary>
	/// Cameras whose collision this popup switched off, switched back on when the last popup
	/// closes.
	/// </summary>
	private List<UICamera> cameraList_ = new List<UICamera>();

	private void Awake()
	{
		instance = this;
	}

	//메니저 팝업의 시간 확인을 통해 팝업 가능, 불가능 확인
	private bool IsOpenable()
	{
		if(false == PlayerPrefs.HasKey("ShopBuyEventDate"))
			return true;

		// The stored string holds DateTime.Today.Ticks, so rebuilding it gives midnight of the day
		// it was saved.
		long stamp = long.Parse(PlayerPrefs.GetString("ShopBuyEventDate"));
		DateTime date = new DateTime(stamp);

		// Only the calendar day counts, so a popup shown at 23:59 may open again a minute later.
		if(DateTime.Today.Year == date.Year && DateTime.Today.Month == date.Month && DateTime.Today.Day == date.Day)
			return false;

		return true;
	}

	private bool IsFirstBuyOpenable()
	{
		if(false == PlayerPrefs.HasKey("FirstBuyDate"))
			return true;

		long stamp = long.Parse(PlayerPrefs.GetString("FirstBuyDate"));
		DateTime date = new DateTime(stamp);

		if(DateTime.Today.Year == date.Year && DateTime.Today.Month == date.Month && DateTime.Today.Day == date.Day)
			return false;

		return true;
	}

	public void Show(string text)
	{
		// Returning here also skips reading first_buy_event for the rest of the day.
		if(!IsOpenable())
			return;

		string itemId = string.Empty;
		int max = 0;

		JsonReader reader = new JsonReader(text);

		while(reader.Read ())
		{
			if (JsonUtil.IsPropertyName(reader, "buy_event_list"))
			{
				while(reader.Read ())
				{
					if (JsonUtil.IsArrayEndToken(reader))
						break;

					if (JsonUtil.IsObjectEndToken(reader))
					{
						// At each object's end, the first object with max_recv_cnt of exactly 1
						// becomes the item for sale and later ones are ignored; any object above 1
						// marks the special event. For [{item_id:"a",max 1},{item_id:"b",max
						// 1},{max 3}] the popup sells "a" and the special event is also pending.
						if(string.IsNullOrEmpty(this.item_id_) && max == 1)
						{
							this.buyEvent_ = true;
							this.item_id_ = itemId;
						}
						else if(max > 1)
						{
							this.specialEvent_ = true;
						}
					}
					else if (JsonUtil.IsPropertyToken(reader))
					{
						if (JsonUtil.IsPropertyName(reader, "item_id"))
						{
							itemId = JsonUtil.GetValue(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "max_recv_cnt"))
						{
							max = JsonUtil.GetValueInt(reader);
						}
					}
				}

			}
			else if (JsonUtil.IsPropertyName(reader, "first_buy_event"))
			{
				UserManager.instance.myUser.isFirstBuy = JsonUtil.GetValueBoolean(reader);
			}

		}

		this.ShowNextPopup();

	}

	public void ShowFirstBuy()
	{
		if(!IsFirstBuyOpenable())
			return;

		this.firstBuyEvent_ = true;

		this.ShowNextPopup();

	}

	private void ShowNextPopup()
	{
		// Every button is reset before a branch turns on the ones its popup needs.
		buyBtn.gameObject.SetActive(false);
		shopBtn.gameObject.SetActive(false);

		okBtn.gameObject.SetActive(false);
		closeBtn.gameObject.SetActive(true);		// 다음거 보여주기

		//첫번째 이벤트 팝업
		if(firstBuyEvent_)
		{
			// Priority is first-buy, then buy, then special; each branch clears its own flag so
			// the next close moves on.
			this.EnableCollision(false);

			PlayerPrefs.SetString("FirstBuyDate", DateTime.Today.Ticks.ToString());

			this.gameObject.SetActive(true);

			this.closeBtn.gameObject.SetActive(false);
			this.okBtn.gameObject.SetActive(true);

			// Stopping the previous load keeps a slower earlier download from replacing this
			// popup's image.
			this.StopCoroutine("LoadTexture");
			Coroutine coroutine = this.StartCoroutine("LoadTexture", "ui/SpecialEvent/firstBuy.png");

			firstBuyEvent_ = false;
		}
		else if(this.buyEvent_)
		{
			this.EnableCollision(false);

			// Buy and special popups share one date key, so showing either blocks both for today.
			PlayerPrefs.SetString("ShopBuyEventDate", DateTime.Today.Ticks.ToString());

			// Fills data_, which BuyItem's purchase flow later hands to AndroidManager.Purchase.
			bool success = ShopItemList.GetItemData(this.item_id_, ref this.data_);

			this.gameObject.SetActive(true);
			this.buyBtn.gameObject.SetActive(true);

			this.StopCoroutine("LoadTexture");
			Coroutine coroutine = this.StartCoroutine("LoadTexture", "ui/ShopBuyEvent/" + this.item_id_ + ".png");

			this.buyEvent_ = false;
		}
		else if(this.specialEvent_)
		{
			this.EnableCollision(false);

			PlayerPrefs.SetString("ShopBuyEventDate", DateTime.Today.Ticks.ToString());

			this.gameObject.SetActive(true);
			this.shopBtn.gameObject.SetActive(true);

			this.StopCoroutine("LoadTexture");
			Coroutine coroutine = this.StartCoroutine("LoadTexture", "ui/SpecialEvent/1.png");

			this.specialEvent_ = false;
		}
		else if(instance != null)
		{
			// Nothing is pending, so the popup hides and the cameras it disabled are switched back
			// on.
			instance.gameObject.SetActive(false);
			
			this.EnableCollision(true);
		}

	}

	public static void Hide()
	{
		if(instance != null)
		{
			instance.ShowNextPopup();
		}

	}

	private void ClickBuy()
	{
		// An active buy button means the single-item popup; otherwise the click closes the popups
		// and opens the shop's cash tab.
		if(this.buyBtn.gameObject.activeSelf)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP21"), this.gameObject, "BuyItem");
		}
		else
		{
			Hide();
			LobbySceneBase.instance.SwitchScene(LobbyScene.Shop, false);
			CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
			evt.arguments.Add("param", SHOP_TAB.CASH);
			SingletonMono<EventManager>.Instance.dispatchEvent(evt);
		}
	}
	
	private void ClickClose()
	{
		if(this.buyBtn.gameObject.activeSelf)
		{
			// Closing the sale popup asks for confirmation first; confirming moves on to the next
			// popup.
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP20"), this.gameObject, "ShowNextPopup");
		}
		else
		{
			this.ShowNextPopup();
		}
	}
	
	private void BuyItem()
	{
		string url = "billingstart?sid=";
		url += UserManager.instance.myUser.sid;
		url += "&itemid=" + this.item_id_;
		url += "&storetype=" + AndroidManager.instance.GetStoreType();
		url += "&bonus=1";
		
		WWWUtil.instance.Get(url, this.gameObject, "onSuccessBillingStart", "LoadTitle");
	}

	private void onSuccessBillingStart(string text)
	{
		string tid = string.Empty;
		string srtMac = string.Empty;
		int amount = 0;

		JsonReader reader = new JsonReader(text);
		
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyToken(reader))
			{
				
				if (JsonUtil.IsPropertyName(reader, "tid"))
				{
					tid = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "strMac"))
				{
					srtMac = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "amount"))
				{
					amount = JsonUtil.GetValueInt(reader);
				}
			}
		}
		// The progress indicator stays up while the store purchase runs with the tid, strMac and
		// amount from the reply.
		ProgressUI.instance.Show();

		AndroidManager.instance.Purchase(UserManager.instance.myUser.usn, tid, srtMac, amount, data_);
	}


	private IEnumerator LoadTexture(string url)
	{
		// The placeholder stays invisible at alpha 0 until the download finishes.
		this.texture.mainTexture = AssetBundleLoader.instance.iconNoneTexture;
		this.texture.alpha = 0;

		WWW loader = new WWW(PatchSystem.GetVersionPath() + url);

		yield return loader;

		CommonUtil.SetTexture(this.texture, loader.texture);
		
		this.texture.alpha = 1;
		
	}
	
	private void EnableCollision(bool enable)
	{
		if(!enable)
		{
			if(false == this.gameObject.activeSelf) this.cameraList_.Clear();	// a popup after another keeps the cameras the first one turned off
			
			UICamera[] cameras = UnityEngine.Object.FindObjectsOfType(typeof(UICamera)) as UICamera[];
			
			foreach(UICamera camera in cameras)
			{
				// The popup's own camera is skipped so its buttons keep receiving input.
				if(camera == this.rootCamera)
					continue;
				
				// Only cameras enabled at this moment are recorded, so restoring never enables a
				// camera that was already off.
				if(camera.IsCollisionEnabled())
				{
					camera.EnableCollision(false);
					this.cameraList_.Add(camera);
				}
			}
			
		}
		else
		{
			foreach(UICamera camera in this.cameraList_)
			{
				camera.EnableCollision(true);
			}
		}
	}

	
}
