using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The patch: reads the current version's file list (AssetBundleVersion.xml: path and version of each file) from
/// the patch host and downloads every listed file that this session does not hold at that version yet, as a bundle
/// that AssetBundleLoader then reads before the built-in data. The listener hears OnPatchStarted(total),
/// per file OnPatchDownloadStarted(n), OnPatchDownloadProgress(0..1), OnPatchDownloadEnded(n) or
/// OnPatchDownloadFailed(), and at the end OnPatchEnded() or OnPatchFailed().
/// </summary>
public class PatchSystem : SingletonMono_DestoryType<PatchSystem>
{
	// The patch host's base URL (setting "patch_url", "http://.../").
	public static string url = StandIn.Settings.Get("patch_url");

	private GameObject listener_;

	/// <summary>
	/// The folder of the current patch version, under the patch host.
	/// </summary>
	public static string GetVersionPath()
	{
		return url + "current/";
	}

	/// <summary>
	/// Starts over on every call (a retry after a failure); files already downloaded are kept.
	/// </summary>
	public void StartPatch(GameObject listener)
	{
		listener_ = listener;
		StopCoroutine("PatchRoutine");
		StartCoroutine("PatchRoutine");
	}

	IEnumerator PatchRoutine()
	{
		WWW www = new WWW(GetVersionPath() + "AssetBundleVersion.xml?p=" + System.DateTime.Now.Ticks);
		yield return www;
		if (www.error != null)
		{
			listener_.SendMessage("OnPatchFailed");
			yield break;
		}

		nsXML.XMLIO_AssetBundleVersion list = new nsXML.XMLIO_AssetBundleVersion();
		list.ReadXML(www.assetBundle.mainAsset as TextAsset);

		List<string> files = new List<string>();
		foreach (KeyValuePair<string, int> pair in list.loaddatas)
		{
			if (!AssetBundleLoader.HasBundle(pair.Key, pair.Value))
				files.Add(pair.Key);
		}

		listener_.SendMessage("OnPatchStarted", files.Count);
		for (int i = 0; i < files.Count; i++)
		{
			listener_.SendMessage("OnPatchDownloadStarted", i + 1);
			WWW file = WWW.LoadFromCacheOrDownload(GetVersionPath() + files[i], list.loaddatas[files[i]]);
			yield return file;
			if (file.error != null)
			{
				listener_.SendMessage("OnPatchDownloadFailed");
				yield break;
			}
			AssetBundleLoader.AddBundle(files[i], list.loaddatas[files[i]], file.assetBundle);
			listener_.SendMessage("OnPatchDownloadProgress", 1f);
			listener_.SendMessage("OnPatchDownloadEnded", i + 1);
		}
		listener_.SendMessage("OnPatchEnded");
	}
}
