/*
 * Holds the client's server endpoints and notices as static state, filled from a JSON server list
 * read with LitJson. Only entries whose "type" property equals the service target reported by
 * AndroidManager are used. SetServerData fills the url, PvP and log addresses and the chat server
 * list. UpdatePVPInfo picks out the PvP notice, and SendUpdatePVPInfo fetches that file at most
 * once every ten minutes. The chat lookups fall back to the single chat_server address when
 * nothing in the list matches.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ServerInfo
{
	public static string url;
	public static string chat_server_ip;
	public static int chat_server_port = 9005;
	public static string pvp_server_ip;
	public static int pvp_server_port = 9010;
	public static List<sChatServerInfo> chat_server_list = new List<sChatServerInfo>();
	public static bool encode = true;
	public static string market_url1 = string.Empty;
	public static string market_url2 = string.Empty;
	public static string review_url = string.Empty;
	public static string nm_log_url = string.Empty;
	public static string pvp_notice = string.Empty;

	public static string type
	{
		get
		{
			return AndroidManager.instance.GetServiceTarget();
		}
	}

	public static string chat_server
	{
		get
		{
			return chat_server_ip + ":" + chat_server_port;
		}
		set
		{
			// Expects "host:9005" form: only the first two parts are used, a missing colon throws
			// IndexOutOfRangeException and a non-numeric port throws FormatException.
			string[] strChatServer = value.Split(new string[] { ":" }, System.StringSplitOptions.None);
			chat_server_ip = strChatServer[0];
			chat_server_port = int.Parse(strChatServer[1]);
		}
	}

	public static string pvp_server
	{
		get
		{
			return pvp_server_ip + ":" + pvp_server_port;
		}
		set
		{
			string[] strChatServer = value.Split(new string[] { ":" }, System.StringSplitOptions.None);
			pvp_server_ip = strChatServer[0];
			pvp_server_port = int.Parse(strChatServer[1]);
		}
	}

	private static string file_cache_ = string.Empty;
	private static float timeStamp_ = 0.0f;

	public static void SendUpdatePVPInfo(GameObject listener, string methodName)
	{
		float now = Time.realtimeSinceStartup;

		// Fetches again when nothing is cached yet or when 600 seconds of real time have passed;
		// the timestamp marks the request, not its reply.
		if (string.IsNullOrEmpty(file_cache_) || now - timeStamp_ >= 600.0f)
		{
			timeStamp_ = now;
			// The reply goes to listener's methodName; file_cache_ is filled only when
			// UpdatePVPInfo is called with the text.
			WWWUtil.instance.Get(PatchSystem.url + GetVersionFileName(), listener, methodName, string.Empty);
		}
		else
		{
			// Within the ten-minute window the cached text is delivered to the same method, and no
			// request is made.
			listener.SendMessage(methodName, file_cache_, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void UpdatePVPInfo(string text)
	{
		file_cache_ = text;
		pvp_notice = string.Empty;

		bool is_my_data = false;
		bool is_server_list2 = false;

		int level = 0;
		// level counts only open arrays, not objects, so a property at level 0 lies outside every
		// array.
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsArrayStartToken(reader))
			{
				++level;
			}
			else if (JsonUtil.IsArrayEndToken(reader))
			{
				--level;
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				// Closing an object anywhere except array depth 2 ends the match that its type
				// set.
				if (is_my_data && level != 2)
				{
					is_my_data = false;
				}
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "type"))
				{
					if (type == JsonUtil.GetValue(reader))
					{
						is_my_data = true;
					}
				}
				else if (JsonUtil.IsPropertyName(reader, "server_list2"))
				{
					is_server_list2 = true;
				}
				else if (JsonUtil.IsPropertyName(reader, "pvp_notice"))
				{
					// A top-level pvp_notice is the default. A later one inside a matched entry,
					// once server_list2 has appeared, replaces it and ends the scan.
					if (level == 0)
					{
						pvp_notice = JsonUtil.GetValue(reader);
					}
					else
					{
						if (is_server_list2 && is_my_data)
						{
							pvp_notice = JsonUtil.GetValue(reader);
							break;
						}
					}
				}
			}
		}
	}

	public static void SetServerData(JsonReader reader)
	{
		sChatServerInfo value = new sChatServerInfo();

		bool is_my_data = false;
		int level = 0;
		// The loop stops once array nesting falls back to zero, so the reader must be positioned
		// at the start of the server array.
		while (reader.Read())
		{
			if (JsonUtil.IsArrayStartToken(reader))
			{
				++level;
			}
			else if (JsonUtil.IsArrayEndToken(reader))
			{
				if (--level == 0)
				{
					break;
				}
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				// A matched object closing at depth 2 appends value. Because sChatServerInfo is a
				// struct the list gets a copy, and value keeps its fields for the next entry.
				if (is_my_data && level == 2)
				{
					chat_server_list.Add(value);
				}
				else
				{
					is_my_data = false;
				}
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "type"))
				{
					if (type == JsonUtil.GetValue(reader))
					{
						is_my_data = true;
					}
				}

				// Once an entry matches, url, pvp and log are taken at any depth, while channel
				// ranges and chat addresses are read only at the second array level.
				if (is_my_data)
				{
					if (JsonUtil.IsPropertyName(reader, "url"))
					{
						url = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "pvp"))
					{
						// Goes through the pvp_server setter, which splits the text into host and
						// port.
						pvp_server = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "log"))
					{
						nm_log_url = JsonUtil.GetValue(reader);
					}

					if (level == 2)
					{
						if (JsonUtil.IsPropertyName(reader, "min_ch"))
						{
							value.min_channel = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "max_ch"))
						{
							value.max_channel = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "ip"))
						{
							value.server_ip = JsonUtil.GetValue(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "port"))
						{
							value.server_port = JsonUtil.GetValueInt(reader);
						}
					}
				}
			}
		}
	}

	public static sChatServerInfo GetChatServerByIndex(int index)
	{
		sChatServerInfo retVal = new sChatServerInfo();
		if (0 < chat_server_list.Count)
		{
			// The index wraps around the list, so 5 with three servers picks entry 2; a negative
			// index stays negative under % and is out of range.
			return chat_server_list[index % chat_server_list.Count];
		}

		// Default when no list was loaded: channels 1 to 1000 on the single chat_server address.
		retVal.min_channel = 1;
		retVal.max_channel = 1000;
		retVal.server_ip = chat_server_ip;
		retVal.server_port = chat_server_port;
		return retVal;
	}

	public static sChatServerInfo GetChatServerByChannel(int channel)
	{
		foreach (sChatServerInfo info in chat_server_list)
		{
			// Ranges are inclusive at both ends, and the first matching entry wins.
			if (info.min_channel <= channel && info.max_channel >= channel)
			{
				return info;
			}
		}

		sChatServerInfo retVal = new sChatServerInfo();
		retVal.min_channel = 1;
		retVal.max_channel = 1000;
		retVal.server_ip = chat_server_ip;
		retVal.server_port = chat_server_port;
		return retVal;
	}

	public static string GetVersionFileName()
	{
		// The tick count makes every requested URL differ from the previous one.
		return "version.txt?p=" + System.DateTime.Now.Ticks;
	}
}

/// <summary>
/// A value type, so the lookups above store and return copies, not shared references.
/// </summary>
public struct sChatServerInfo
{
	public int min_channel;
	public int max_channel;
	public string server_ip;
	public int server_port;
}
