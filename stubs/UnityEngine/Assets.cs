// Stands in for UnityEngine's assets: Resources (files under StandIn.Engine.DataRoot, prefab templates from
// StandIn.Engine.Prefabs), PlayerPrefs (one file, StandIn.Engine.PrefsPath), TextAsset, Texture, AudioClip, AssetBundle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return data; } }
		public string text { get { using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd(); } }
	}

	// No pixels: only the size (read from a PNG header; 0 otherwise).
	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
		}
	}

	public class RenderTexture : Texture { }

	public class AudioClip : Object { }

	// Wraps the downloaded bytes. Assets: a registered prefab of that name, else a blank one of the asked type.
	public class AssetBundle : Object
	{
		readonly byte[] data;
		internal AssetBundle(byte[] data) { this.data = data; }

		/// <summary>
		/// Each read wraps the bundle's own bytes in a new TextAsset, whereas Unity returns the
		/// main asset stored in the bundle.
		/// </summary>
		public Object mainAsset { get { return new TextAsset(data); } }

		public Object LoadAsset(string name, Type type)
		{
			GameObject template;
			if (Runtime.Prefab(name, out template))
				return template;
			return Resources.Placeholder(name, type, true);
		}

		/// <summary>
		/// Always an empty array in this stub; Unity returns every asset of the asked type that the
		/// bundle holds.
		/// </summary>
		public Object[] LoadAllAssets(Type type) { return new Object[0]; }

		/// <summary>
		/// The argument is ignored and only the bundle is marked destroyed; Unity, given true, also
		/// destroys the objects loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A prefab path gives its template; a file <path>.<any extension> under DataRoot gives a TextAsset (text and
		// data), a Texture2D (images) or an AudioClip (sounds); a missing texture or sound is a blank one.
		public static Object Load(string path, Type type)
		{
			GameObject template;
			Object found;
			if (Runtime.Prefab(path, out template))
				found = template;
			else
			{
				string file = FindFile(path);
				found = file == null ? Placeholder(Path.GetFileName(path), type, false) : FromFile(file);
			}
			return type.IsInstanceOfType(found) ? found : null;
		}

		/// <summary>
		/// Returns an operation that is already done and frees nothing; Unity's runs asynchronously
		/// and unloads the assets nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		internal static Object Placeholder(string name, Type type, bool gameObject)
		{
			Object o = null;
			if (gameObject && type == typeof(GameObject))
			{
				Runtime.templateDepth++;
				o = new GameObject(name);
				Runtime.templateDepth--;
			}
			else if (typeof(Texture).IsAssignableFrom(type))
				o = new Texture2D(null);
			else if (type == typeof(AudioClip))
				o = new AudioClip();
			if (o != null)
				o.name = name;
			return o;
		}

		// Names match without case, as the engine's do.
		static string FindFile(string path)
		{
			string dir = Engine.DataRoot;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(dir))
					return null;
				string next = null;
				foreach (string entry in Directory.GetFileSystemEntries(dir))
				{
					string n = Path.GetFileName(entry);
					bool last = i == parts.Length - 1;
					if (string.Equals(n, parts[i], StringComparison.OrdinalIgnoreCase)
						|| (last && File.Exists(entry) && string.Equals(Path.GetFileNameWithoutExtension(n), parts[i], StringComparison.OrdinalIgnoreCase)))
						next = next ?? entry;
				}
				if (next == null)
					return null;
				dir = next;
			}
			return File.Exists(dir) ? dir : null;
		}

		static Object FromFile(string file)
		{
			Object o;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd":
					o = new Texture2D(File.ReadAllBytes(file));
					break;
				case ".wav": case ".mp3": case ".ogg":
					o = new AudioClip();
					break;
				default:
					o = new TextAsset(File.ReadAllBytes(file));
					break;
			}
			o.name = Path.GetFileNameWithoutExtension(file);
			return o;
		}
	}

	// Kept in one JSON file (StandIn.Engine.PrefsPath), written on every change; values remember their type.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != Engine.PrefsPath)
				{
					loadedFrom = Engine.PrefsPath;
					values = File.Exists(loadedFrom)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		static string Get(string key, char type)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == type ? v.Substring(2) : null;
		}

		static void Set(string key, char type, string value)
		{
			Values[key] = type + ":" + value;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedFrom)));
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }
	}
}
