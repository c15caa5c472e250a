using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the game's content by path with its extension ("text/data/x.txt", "ui/PopupUI.prefab"): from the
/// bundles the patch downloaded, else from the built-in Resources. A missing text is null; missing art is a
/// blank texture or sound.
/// </summary>
public class AssetBundleLoader : SingletonMono<AssetBundleLoader>
{
	private static Dictionary<string, AssetBundle> bundles_ = new Dictionary<string, AssetBundle>();
	private static Dictionary<string, int> versions_ = new Dictionary<string, int>();

	// The blank icon shown while a picture loads, or for "no item".
	public Texture iconNoneTexture;

	public static AssetBundleLoader instance
	{
		get { return Instance; }
	}

	void Awake()
	{
		if (null == iconNoneTexture)
			iconNoneTexture = Resources.Load("ui/iconNone", typeof(Texture)) as Texture;
	}

	public static bool HasBundle(string path, int version)
	{
		int held;
		return versions_.TryGetValue(path, out held) && held == version;
	}

	public static void AddBundle(string path, int version, AssetBundle bundle)
	{
		bundles_[path] = bundle;
		versions_[path] = version;
	}

	public static Object Load(string path, System.Type type)
	{
		AssetBundle bundle;
		if (bundles_.TryGetValue(path, out bundle))
		{
			if (type == typeof(TextAsset))
				return bundle.mainAsset;
			return bundle.LoadAsset(path, type);
		}
		return Resources.Load(path, type);
	}

	/// <summary>
	/// Loads in a later frame and sends listener.methodName(AssetBundleAsyncInfo) with the asset and param.
	/// </summary>
	public static void LoadAsync(string path, System.Type type, GameObject listener, string methodName, object param)
	{
		instance.StartCoroutine(instance.LoadAsyncRoutine(path, type, listener, methodName, param));
	}

	IEnumerator LoadAsyncRoutine(string path, System.Type type, GameObject listener, string methodName, object param)
	{
		yield return null;
		AssetBundleAsyncInfo info = new AssetBundleAsyncInfo();
		info.asset = Load(path, type);
		info.param = param;
		listener.SendMessage(methodName, info);
	}
}

public class AssetBundleAsyncInfo
{
	public Object asset;
	public object param;
}
