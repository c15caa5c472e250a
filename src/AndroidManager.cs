/*
 * Bridges the game to the current Android activity through JNI: each public method forwards to a
 * named Java method, and results come back as string messages to the private on* methods by name.
 * Purchases run as a chain: Purchase or GetRemainTransactions hands off to the store, onPurchase
 * or onGetRemainTransactions records the transactions and calls sendVerify, onVerifySuccess picks
 * the ids to consume from the server's reply, Consume goes back to the store, and onConsume tells
 * the server before onConsumeSuccess shows the reward. Login, friend, message and store-init
 * results are relayed to eventListener_.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
 
public class AndroidManager : MonoBehaviour 
{
	/* Singleton */
	private static AndroidManager instance_;
	
	/// <summary>
	/// Returns the component already in the scene, or creates a GameObject carrying one;
	/// AddComponent runs Awake at once, so activity_ is set before the first call made through this
	/// property.
	/// </summary>
	public static AndroidManager instance
	{
		get 
		{
			if (null == instance_) 
			{
				instance_ = FindObjectOfType(typeof(AndroidManager)) as AndroidManager;
				if (null == instance_) 
				{
					instance_ = new GameObject("AndroidManager").AddComponent<AndroidManager>();
				}
			}
			return instance_;
		}
	}
	
	public string GetServiceTarget()
	{
		return activity_.Call<string>("getServiceTarget");
	}
	
	private AndroidJavaObject activity_;
	/// <summary>
	/// True after onPurchase and false after onGetRemainTransactions; onConsumeSuccess reads it to
	/// decide whether to play the sound and show the reward.
	/// </summary>
	private bool isPurchasePhase_;
	/// <summary>
	/// Cash gained, worked out in onVerifySuccess and shown by onConsumeSuccess.
	/// </summary>
	private int purchasedCount_;
	private long receiverUsn_;
	private ShopItemData itemData_;
	/// <summary>
	/// Last payload sent for verification, kept so resendVerify and resetResendVerify can send it
	/// again.
	/// </summary>
	private string verifyParam_;
	/// <summary>
	/// Attempts left for the verify request; it is set to 3 before each verification and
	/// decremented by resendVerify on every failure.
	/// </summary>
	public int retryCount_;
	/// <summary>
	/// Receiver for relayed callbacks. KakaoLocalUser, KakaoSendMessage(string, ...) and InitStore
	/// overwrite it, so only the latest of them gets onLocalUser*, onFriends*, onSendKakaoMessage
	/// and onInitStore.
	/// </summary>
	private GameObject eventListener_;
	
	private void Awake()
	{
		// Unity's Android player exposes the running activity as UnityPlayer.currentActivity, and
		// every bridge call below goes through this object.
		AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity_ = cls.GetStatic<AndroidJavaObject>("currentActivity");
	}
	
	public void PersistedSignIn()
	{
		activity_.Call("persistedSignIn");
	}
	
	public void KakaoLogin()
	{
		activity_.Call("login");
	}
	
	public void KakaoGuestLogin()
	{
	}
	
	public void KakaoLogout()
	{
		activity_.Call("logout");
	}
	
	/// <summary>
	/// Read by onUnregisterComplete to choose between a confirmation popup and going straight to
	/// the title scene.
	/// </summary>
	private bool show_msg_;
	public void KakaoUnregister(bool show_msg = true)
	{
		show_msg_ = show_msg;
		activity_.Call("unregister");
	}
	
	public void KakaoLocalUser(bool isLogin, GameObject eventListener = null)
	{
		// When not logging in and the friend list needs no refresh, it answers at once with
		// onSuccessFriendList "false", skips the Java call and leaves eventListener_ unchanged.
		if(isLogin == false && SharedData.CheckFriendListUpdate() == false)
		{
			CommonUtil.SendMessage(eventListener, "onSuccessFriendList", "false");
			return;
		}
		eventListener_ = eventListener;
		activity_.Call("localUser", isLogin);
	}
	
	public void KakaoSendMessage(UserData userData, string msg, GameObject eventListener = null)
	{
		// A blocked receiver, or one without a channel key, gets status -16 sent straight to the
		// listener with no Java call.
		if(userData.message_blocked || string.IsNullOrEmpty(userData.kakaoUserData.channelkey))
		{
			if(null != eventListener)
			{
				eventListener.SendMessage("onSendKakaoMessage", "{\"status\":-16}");
			}
		}
		else
		{
			KakaoSendMessage(userData.kakaoUserData.channelkey, msg, eventListener);
		}
	}
	
	public void KakaoSendMessage(string userid, string msg, GameObject eventListener = null)
	{
		eventListener_ = eventListener;
		activity_.Call("sendMessage", userid, msg);
	}
	
	public bool KakaoHasTokens()
	{
		return activity_.Call<bool>("hasTokens");
	}
	
	public void SetKakaoUserId(string userid)
	{
		activity_.Call("setKakaoUserId", userid);
	}
	
	public string GetBundleVersion(bool rawData = false)
	{
		string ver = string.Empty;
		ver = activity_.Call<string>("getBundleVersion");
		// Unless rawData is set, the last dot is dropped. For example, "1.2.3" becomes "1.23" and
		// "1.0" becomes "10"; a string without a dot is returned as is.
		if(rawData == false)
		{
			int idx = ver.LastIndexOf('.');
			if(0 <= idx)
			{
				return ver.Remove(idx, 1);
			}
		}
		return ver;
	}
	
	public void OpenWeb(string url)
	{
		activity_.Call("openWeb", url);
	}
	
	public void CopyToClipboard(string str)
	{
		activity_.Call("copyToClipboard", str);
	}
	
	public void KeepScreenOn(bool enable)
	{
		activity_.Call("keepScreenOn", enable);
	}

	public void OpenCouponView()
	{
		activity_.Call("showCoupon");
	}
	
	/// <summary>
	/// The receiver and item are kept for the callbacks: onConsumeSuccess uses the receiver, and
	/// onPurchaseFailed and the gift message use the item. The last argument is the usn of
	/// myUser.
	/// </summary>
	public void Purchase(long receiverUsn, string transactionId, string strMac, int amount, ShopItemData itemData)
	{
		receiverUsn_ = receiverUsn;
		itemData_ = itemData;
		
		// onPurchase hides the progress UI again once the store answers.
		ProgressUI.instance.Show();
		activity_.Call("purchase", transactionId, itemData.itemid, strMac, amount, UserManager.instance.myUser.usn.ToString());
	}
	
	public void Consume(List<string> list)
	{
		// An empty list returns before the progress UI shows, so a verify reply with nothing to
		// consume ends the chain here.
		if(list.Count == 0)
		{
			return;
		}
		
		StringBuilder sb = new StringBuilder(128);
		// Commas go only between ids. The ids a and b give {"transactionIds":["a","b"]}, and a
		// single id gives no comma.
		sb.Append("{\"transactionIds\":[");
		for(int i=0;i<list.Count;++i)
		{
			if(i != 0)
			{
				sb.Append(",");
			}
			sb.Append("\"");
			sb.Append(list[i]);
			sb.Append("\"");
		}
		sb.Append("]}");
		
		DebugLog.Print("Consume:" + sb.ToString());

		// onConsume hides the progress UI.
		ProgressUI.instance.Show();
		activity_.Call("consume", sb.ToString());
	}
	
	public void GetRemainTransactions()
	{
		ProgressUI.instance.Show();
		// The store's leftover transactions come back in onGetRemainTransactions and pass through
		// the same verify and consume chain, but without the purchase reward.
		activity_.Call("getRemainTransactions");
	}
	
	public void ShowBanner(bool bShow)
	{
		if(bShow)
		{
			activity_.Call("showBanner");
		}
		else
		{
			activity_.Call("hideBanner");
		}
	}

	public void ShowExit()
	{
		activity_.Call("showExit");
	}

	public void Quit()
	{
		activity_.Call("quit");
	}
	
	public void OpenMarket()
	{
		activity_.Call("openMarket", ServerInfo.market_url1, ServerInfo.market_url2);
	}
	
	public void ShowNotice()
	{
		activity_.Call("showNotice");
	}
	
	public void ShowActivityIndicator(bool bShow)
	{
		activity_.Call("showActivityIndicator", bShow);
	}

	public string GetXigncodeCookie()
	{
		return activity_.Call<string>("getCookie");
	}
	
	public string GetStoreType()
	{
		return activity_.Call<string>("getStoreType");
	}
	
	public int GetStoreCount()
	{
		return activity_.Call<int>("getStoreCount");
	}

	public void InitStore(string storeType, GameObject eventListener)
	{
		eventListener_ = eventListener;
		
		// onInitStore hides the progress UI and passes the store type to eventListener_.
		ProgressUI.instance.Show();
		activity_.Call("initStore", storeType);
	}
	
	public void LaunchPong()
	{
		activity_.Call("launchPong");
	}
	
	public string GetDesKey()
	{
		return string.Empty;
	}
	
	public string GetAesKey()
	{
		return string.Empty;
	}
	
	private void AndroidLog(string log) 
	{
		DebugLog.Print(log);
	}
	
	private void onLogoutComplete(string success) 
	{
		// The result arrives as a string in which "1" means success; on success the popup's OK
		// calls GotoTitleScene.
		if("1" == success)
		{
			PopupUI.instance.ShowOk(Localization.Localize("CONFIG2"), gameObject, "GotoTitleScene");
		}
		else
		{
			PopupUI.instance.ShowOk(Localization.Localize("CONFIG3"), null, string.Empty);
		}
	}
	
	private void onUnregisterComplete(string success) 
	{
		if("1" == success)
		{
			if(show_msg_)
			{
				PopupUI.instance.ShowOk(Localization.Localize("CONFIG6"), gameObject, "GotoTitleScene");
			}
			else
			{
				GotoTitleScene();
			}
		}
		else
		{
			PopupUI.instance.ShowOk(Localization.Localize("CONFIG7"), null, string.Empty);
		}
	}
	
	private void onSendKakaoMessage(string result) 
	{
		if(null != eventListener_)
		{
			eventListener_.SendMessage("onSendKakaoMessage", result, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void sendVerify(string text)
	{
		// Empty text stops here, so nothing is verified or consumed. Otherwise the raw text goes
		// after purchases= as received; success reaches onVerifySuccess and failure reaches
		// resendVerify.
		if(string.IsNullOrEmpty(text))
		{
			return;
		}
		
		string url = "billingverify?sid=" + UserManager.instance.myUser.sid;
		url += "&storetype=" + instance.GetStoreType();
		url += "&purchases=" + text;
		verifyParam_ = text;
		WWWUtil.instance.Get(url, gameObject, "onVerifySuccess", "resendVerify");
	}
	
	private void resendVerify(string error)
	{
		// With retryCount_ at 3, the first two failures resend (3 to 2, then 2 to 1), and the
		// third reaches 0 and asks the user. Confirming calls resetResendVerify, which restores 3
		// and starts again.
		if((--retryCount_) == 0)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("ERROR1"), gameObject, "resetResendVerify", string.Empty);
		}
		else
		{
			sendVerify(verifyParam_);
		}
	}
	
	private void resetResendVerify()
	{
		retryCount_ = 3;
		sendVerify(verifyParam_);
	}
	
	/// <summary>
	/// Maps each transactionId to its itemId and marketTID, so onVerifySuccess can find the item
	/// and mac of a verified transaction.
	/// </summary>
	Hashtable purchaseTable_ = new Hashtable();
	private void parsePurchases(string text)
	{
		purchaseTable_.Clear();
		string key = string.Empty;
		string orderId = string.Empty;
		string mac = string.Empty;
		LitJson.JsonReader jsonRead = new LitJson.JsonReader(text);
	    while(jsonRead.Read())
	    {
			// Each object end stores the values read last. A field missing from an object keeps
			// the value from the one before, and Hashtable.Add throws if a transactionId repeats.
			if(JsonUtil.IsObjectEndToken(jsonRead))
			{
				// roof 아이디와 order아이디(구글의 product id, 애플의 transactionid)를 쌍으로 저장
				purchaseTable_.Add(orderId, new KeyValuePair<string, string>(key, mac));
			}
			else if(JsonUtil.IsPropertyToken(jsonRead))
			{
				if(JsonUtil.IsPropertyName(jsonRead, "itemId")) 
				{
					key = JsonUtil.GetValue(jsonRead);
				}
				else if(JsonUtil.IsPropertyName(jsonRead, "transactionId"))
				{
					orderId = JsonUtil.GetValue(jsonRead);
				}
				else if(JsonUtil.IsPropertyName(jsonRead, "marketTID"))
				{
					mac = JsonUtil.GetValue(jsonRead);
				}
			}
	    }
	}
	
	private void onGetRemainTransactions(string text)
	{
		DebugLog.Print("onGetRemainTransactions:" + text);

		// The table must be filled before sendVerify, because onVerifySuccess looks transactions
		// up in it.
		parsePurchases(text);
		// False makes onConsumeSuccess end silently for these leftover transactions.
		isPurchasePhase_ = false;

		ProgressUI.instance.Hide();
		
		retryCount_ = 3;
		sendVerify(text);
	}
	
	private void onPurchase(string text)
	{
		ShopBuyEvent.Hide();
		
		DebugLog.Print("onPurchase:" + text);

		parsePurchases(text);
		isPurchasePhase_ = true;
		
		ProgressUI.instance.Hide();

		retryCount_ = 3;
		sendVerify(text);
	}
	/// <summary>
	/// Uses itemData_ from the last Purchase for the cancel log, then tells the server. Both the
	/// success and the error callback are onCancelSuccess, so the popup shows either way.
	/// </summary>
	private void onPurchaseFailed(string text)
	{
		DebugLog.Print("onPurchaseFailed:" + text);
		string tid = string.Empty;
		int error = 0;
		LitJson.JsonReader jsonRead = new LitJson.JsonReader(text);
	    while(jsonRead.Read())
	    {
			// Every token is checked for the two names, whatever object it sits in; the last match
			// of each wins.
			if(JsonUtil.IsPropertyName(jsonRead, "transactionId"))
			{
				tid = JsonUtil.GetValue(jsonRead);
			}
			else if(JsonUtil.IsPropertyName(jsonRead, "error"))
			{
				error = JsonUtil.GetValueInt(jsonRead);
			}
	    }
		CyraVan.BuyCancel(itemData_.price, error, tid);
		
		string url = "billingcancel?sid=" + UserManager.instance.myUser.sid;
		url += "&tid=" + tid;
		WWWUtil.instance.Get(url, gameObject, "onCancelSuccess", "onCancelSuccess");
	}
	
	private void onConsume(string text)
	{
		DebugLog.Print("onConsume:" + text);
		ProgressUI.instance.Hide();
		// Empty text from the store skips the server and goes straight to onConsumeSuccess.
		// Otherwise the server is told, and both its success and its error land in
		// onConsumeSuccess.
		if(string.IsNullOrEmpty(text))
		{
			onConsumeSuccess(string.Empty);
		}
		else
		{
			string url = "billingconsume?sid=" + UserManager.instance.myUser.sid;
			url += "&storetype=" + instance.GetStoreType();
			url += "&purchases=" + text;
			WWWUtil.instance.Get(url, gameObject, "onConsumeSuccess", "onConsumeSuccess");
		}
	}
	
	/// <summary>
	/// Reads the verify reply: cash updates the user, each succ_ids object logs a buy or gift and
	/// queues its transactionId, and failed_ids entries with result 8 are queued too. All queued
	/// ids are then consumed.
	/// </summary>
	private void onVerifySuccess(string text)
	{
		ShopItemData itemData = new ShopItemData();
		List<string> tidList = new List<string>();
		long fusn = 0;
		LitJson.JsonReader jsonRead = new LitJson.JsonReader(text);
	    while(jsonRead.Read())
	    {
			if(JsonUtil.IsPropertyName(jsonRead, "cash"))
			{
				int cash = JsonUtil.GetValueInt(jsonRead);
				// The gain is new cash minus old; for example, 1200 after 1000 gives 200, which
				// onConsumeSuccess shows.
				purchasedCount_ = cash - UserManager.instance.myUser.cash; 
				UserManager.instance.myUser.cash = cash;
			}
			else if(JsonUtil.IsPropertyName(jsonRead, "succ_ids"))
			{
				bool bonus = false;
				while(jsonRead.Read())
				{
					if(JsonUtil.IsArrayEndToken(jsonRead))
					{
						break;
					}
					else if(JsonUtil.IsObjectStartToken(jsonRead))
					{
						// The bonus flag is reset at each object start, so one object's flag does
						// not carry into the next.
						bonus = false;
					}
					else if(JsonUtil.IsObjectEndToken(jsonRead))
					{
						// The object's id is the last one added, so transactionId must appear
						// inside the object before its end; the same id is the key into
						// purchaseTable_.
						string marketTID = tidList[tidList.Count - 1];
						if(purchaseTable_.ContainsKey(marketTID))
						{
							string key = ((KeyValuePair<string, string>)purchaseTable_[marketTID]).Key;
							string mac = ((KeyValuePair<string, string>)purchaseTable_[marketTID]).Value;

							itemData.Clear();
							if(ShopItemList.GetItemData(key, ref itemData))
							{
								// fusn is set by any object that carries it and is not reset
								// between objects, so 0 means none has been read yet, which
								// selects the buy log over the gift log.
								if(fusn == 0)
								{
									CyraVan.BuyCash(CommonUtil.GetNumberFromString(key), itemData.price, marketTID, mac, bonus);
								}
								else
								{
									CyraVan.GiftCash(fusn, CommonUtil.GetNumberFromString(key), itemData.price, marketTID, mac);
								}
							}
						}
					}
					else if(JsonUtil.IsPropertyToken(jsonRead))
					{
						if(JsonUtil.IsPropertyName(jsonRead, "transactionId"))
						{
							tidList.Add(JsonUtil.GetValue(jsonRead));
						}
						else if(JsonUtil.IsPropertyName(jsonRead, "fusn"))
						{
							fusn = JsonUtil.GetValueLong(jsonRead);
						}
						else if(JsonUtil.IsPropertyName(jsonRead, "bonus"))
						{
							bonus = JsonUtil.GetValueBoolean(jsonRead);
						}
					}
				}
			}
			else if(JsonUtil.IsPropertyName(jsonRead, "failed_ids"))
			{
				string tid = string.Empty;
				int status = 0;
				while(jsonRead.Read())
				{
					if(JsonUtil.IsArrayEndToken(jsonRead))
					{
						break;
					}
					else if(JsonUtil.IsObjectEndToken(jsonRead))
					{
						if(status == 8)
						{
							tidList.Add(tid); // 2번 검증하면 검증이 끝난건데도 컨슘 안하기 때문에 이렇게 처리.
						}
					}
					else if(JsonUtil.IsPropertyToken(jsonRead))
					{
						if(JsonUtil.IsPropertyName(jsonRead, "transactionId"))
						{
							tid = JsonUtil.GetValue(jsonRead);
						}
						else if(JsonUtil.IsPropertyName(jsonRead, "result"))
						{
							status = JsonUtil.GetValueInt(jsonRead);
						}
					}
				}
			}
	    }

		// Listeners refresh the updated cash before consumption starts.
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
        
		// With no ids, Consume returns, so no onConsume or reward follows.
		Consume(tidList);		
	}
	
	private void onConsumeSuccess(string text)
	{
		// Only the purchase path rewards. Buying for oneself shows the cash gain when it is
		// nonzero, and buying for someone else shows a gift popup and sends the gift message.
		if(isPurchasePhase_)
		{
			AudioManager.PlaySFX("item_buy", 0f);
				
			if(UserManager.instance.IsMyUsn(receiverUsn_))
			{
				if(purchasedCount_ != 0)
				{
					RewardItemUI.ShowCash(purchasedCount_, Localization.Localize("SHOP8"), gameObject, "onCloseCash");
				}
			}
			else
			{
				PopupUI.instance.ShowOk(Localization.Localize("SHOP12"), gameObject, "onCloseCash");
				// The message goes only when GetFriend finds the receiver, and GiftManager
				// receives its result.
				UserData userData = UserManager.instance.GetFriend(receiverUsn_);
				if(null != userData)
				{
					KakaoSendMessage(userData.kakaoUserData.channelkey, string.Format(Localization.Localize("SHOP13"), UserManager.instance.myUser.kakaoUserData.name, itemData_.name), GiftManager.instance.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs when the cash or gift popup closes; the first-buy notice shows once, and the flag is
	/// cleared on the local user.
	/// </summary>
	private void onCloseCash()
	{
		if(UserManager.instance.myUser.isFirstBuy)
		{
			PopupUI.instance.ShowOk(Localization.Localize("SHOP19"), null, string.Empty);
			UserManager.instance.myUser.isFirstBuy = false;
		}
	}
	
	private void onCancelSuccess(string text)
	{
		PopupUI.instance.ShowOk(string.Format(Localization.Localize("SHOP9")), null, string.Empty);
	}
	
	private void onLocalUserComplete(string result) 
	{
		// DontRequireReceiver makes a listener without this method harmless, and a null listener
		// drops the result; the next three relays work the same way.
		if(null != eventListener_)
		{
			eventListener_.SendMessage("onLocalUserComplete", result, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void onLocalUserError(string result) 
	{
		if(null != eventListener_)
		{
			eventListener_.SendMessage("onLocalUserError", result, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void onFriendsComplete(string result) 
	{
		if(null != eventListener_)
		{
			eventListener_.SendMessage("onFriendsComplete", result, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void onFriendsError(string result) 
	{
		if(null != eventListener_)
		{
			eventListener_.SendMessage("onFriendsError", result, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void onInitStore(string storeType)
	{
		ProgressUI.instance.Hide();
		if(null != eventListener_)
		{
			eventListener_.SendMessage("onInitStore", storeType, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void GotoTitleScene()
	{
		LevelLoaderUtil.LoadTitleLevel();
	}
}
