// Stands in for UnityEngine's Android bridge: the activity object forwards Call/Call<T> by Java method name to
// StandIn.Engine.ActivityHandler (set by the activity stand-in); without a handler a call does nothing.
using System;
using System.Globalization;
using StandIn;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal AndroidJavaObject() { }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

		public T Call<T>(string methodName, params object[] args)
		{
			object r = Invoke(methodName, args);
			if (r == null)
				return default(T);
			return r is T ? (T)r : (T)Convert.ChangeType(r, typeof(T), CultureInfo.InvariantCulture);
		}

		static object Invoke(string methodName, object[] args)
		{
			Func<string, object[], object> handler = Engine.ActivityHandler;
			return handler == null ? null : handler(methodName, args);
		}
	}

	// Only UnityPlayer.currentActivity is asked for.
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }

		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(); }
	}
}
