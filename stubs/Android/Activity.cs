// Stand-in for the Android activity (device, sign-in service and store) that AndroidManager calls through AndroidJavaObject.
using System;
using UnityEngine;

namespace StandIn
{
	/// <summary>
	/// Answers the activity's Java methods by name. Device answers come from Settings; the sign-in
	/// remembers a login until logout or unregister; the store answers unpaid. Replies go like the
	/// activity's UnitySendMessage, on the next frame: TitleMain's to the object carrying TitleMain,
	/// the rest to the object carrying AndroidManager.
	/// </summary>
	public static class Activity
	{
		static bool signedIn;

		/// <summary>Makes AndroidJavaObject calls reach this activity, signed out, with an unpaid store.</summary>
		public static void Install()
		{
			signedIn = false;
			Engine.ActivityHandler = Invoke;
		}

		public static object Invoke(string method, object[] args)
		{
			switch (method)
			{
			case "getServiceTarget":
				return Settings.Get("service_target");
			case "getBundleVersion":
				return Settings.Get("bundle_version");
			case "getStoreType":
				return Settings.Get("store_type");
			case "getStoreCount":
				return Settings.GetInt("store_count");
			case "getCookie":
				return Settings.Get("cookie");
			case "hasTokens":
				return signedIn;
			case "persistedSignIn":
				Reply("TitleMain", "onPersistedSignIn", signedIn ? "1" : string.Empty);
				break;
			case "login":
				signedIn = true;
				Reply("TitleMain", "onLoginComplete", Guid.NewGuid().ToString("N"));
				break;
			case "logout":
				signedIn = false;
				Reply("AndroidManager", "onLogoutComplete", "1");
				break;
			case "unregister":
				signedIn = false;
				Reply("AndroidManager", "onUnregisterComplete", "1");
				break;
			case "localUser":
				Reply("AndroidManager", "onLocalUserComplete", Settings.Get("user"));
				Reply("AndroidManager", "onFriendsComplete", Settings.Get("friends"));
				break;
			case "sendMessage":
				Reply("AndroidManager", "onSendKakaoMessage", "{\"status\":0}");
				break;
			case "purchase":
				Reply("AndroidManager", "onPurchaseFailed", "{\"transactionId\":\"" + args[0] + "\",\"error\":1}");
				break;
			case "consume":
				Reply("AndroidManager", "onConsume", string.Empty);
				break;
			case "getRemainTransactions":
				Reply("AndroidManager", "onGetRemainTransactions", string.Empty);
				break;
			case "initStore":
				Reply("AndroidManager", "onInitStore", (string)args[0]);
				break;
			case "showBanner":
				Reply("TitleMain", "onShowBanner", string.Empty);
				break;
			case "hideBanner":
			case "setKakaoUserId":
			case "openWeb":
			case "copyToClipboard":
			case "keepScreenOn":
			case "showCoupon":
			case "showExit":
			case "quit":
			case "openMarket":
			case "showNotice":
			case "showActivityIndicator":
				break;
			case "launchPong":
				Console.WriteLine("[activity] launchPong: the Pong app starts"); // (another app: nothing of it runs here)
				break;
			default:
				throw new NotSupportedException("activity method " + method);
			}
			return null;
		}

		/// <summary>Sends to the object carrying the named component, found now; no such object, no reply.</summary>
		static void Reply(string componentType, string method, string arg)
		{
			Type type = UnityEngine.Runtime.FindComponentType(componentType);
			if (type == null)
				return;
			Component component = UnityEngine.Object.FindObjectOfType(type) as Component;
			if (component != null)
				Engine.UnitySendMessage(component.gameObject.name, method, arg);
		}
	}
}
