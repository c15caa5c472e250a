using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Profile pictures: downloaded once per key (the Kakao userid, else the URL) and kept.
/// An invalid URL leaves the target's default picture.
/// </summary>
public class ImageCacheLoader : SingletonMono<ImageCacheLoader>
{
	private Dictionary<string, Texture> cache_ = new Dictionary<string, Texture>();

	public static bool IsValidURL(string url)
	{
		return !string.IsNullOrEmpty(url);
	}

	public void LoadImage(string url, UITexture target, string cacheKey)
	{
		if (!IsValidURL(url))
			return;
		string key = string.IsNullOrEmpty(cacheKey) ? url : cacheKey;
		Texture texture;
		if (cache_.TryGetValue(key, out texture))
		{
			if (target != null)
				target.mainTexture = texture;
			return;
		}
		StartCoroutine(LoadRoutine(url, target, key));
	}

	private IEnumerator LoadRoutine(string url, UITexture target, string key)
	{
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
			yield break;
		Texture texture = www.texture;
		cache_[key] = texture;
		if (target != null)
			target.mainTexture = texture;
	}
}
