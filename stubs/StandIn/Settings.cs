// Stand-in settings: the addresses of this machine's stand-in servers and the device's answers,
// read from settings.json at the project's root (or the file named by GAME_SETTINGS).
// Tests and the host may override a key with Set before the game starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace StandIn
{
	public static class Settings
	{
		static Dictionary<string, string> values;

		public static string Root
		{
			get
			{
				string dir = AppContext.BaseDirectory;
				while (dir != null && !File.Exists(Path.Combine(dir, "settings.json")))
					dir = Path.GetDirectoryName(dir);
				return dir ?? Directory.GetCurrentDirectory();
			}
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null)
					return values;
				values = new Dictionary<string, string>();
				string path = Environment.GetEnvironmentVariable("GAME_SETTINGS") ?? Path.Combine(Root, "settings.json");
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
				{
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
				}
				return values;
			}
		}

		public static string Get(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : string.Empty;
		}

		public static int GetInt(string key)
		{
			int value;
			return int.TryParse(Get(key), out value) ? value : 0;
		}

		public static void Set(string key, string value)
		{
			Values[key] = value;
		}
	}
}
