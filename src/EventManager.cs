using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Screens register (event type, their object, method name); dispatchEvent sends the event to
/// each live listener of its type by SendMessage. Listeners whose object was destroyed are dropped.
/// </summary>
public class EventManager : SingletonMono<EventManager>
{
	private class Listener
	{
		public GameObject target;
		public string method;
	}

	private Dictionary<string, List<Listener>> listeners_ = new Dictionary<string, List<Listener>>();

	public bool addEventListener(string type, GameObject listener, string methodName)
	{
		List<Listener> list;
		if (!listeners_.TryGetValue(type, out list))
		{
			list = new List<Listener>();
			listeners_.Add(type, list);
		}
		foreach (Listener l in list)
		{
			if (l.target == listener && l.method == methodName)
				return false;
		}
		Listener entry = new Listener();
		entry.target = listener;
		entry.method = methodName;
		list.Add(entry);
		return true;
	}

	public bool dispatchEvent(CustomEvent evt)
	{
		List<Listener> list;
		if (!listeners_.TryGetValue(evt.type, out list))
			return false;
		list.RemoveAll(l => l.target == null);
		bool sent = false;
		foreach (Listener l in list.ToArray())
		{
			if (l.target == null)
				continue;
			l.target.SendMessage(l.method, evt, SendMessageOptions.DontRequireReceiver);
			sent = true;
		}
		return sent;
	}
}
