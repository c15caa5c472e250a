// Stands in for NGUI 2.x NGUITools: the helpers src/ calls (activation, hierarchy look-ups, AddChild, sound, colour codes).
using System.Text;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	static AudioSource audioSource_;

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	// The first T on go or on one of its parents, or null.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
				return comp;
		}
		return null;
	}

	// The camera that draws a layer: the first camera whose object is on that layer, or null.
	public static Camera FindCameraForLayer(int layer)
	{
		Camera[] cameras = Object.FindObjectsOfType(typeof(Camera)) as Camera[];
		foreach (Camera cam in cameras)
		{
			if (cam.gameObject.layer == layer)
				return cam;
		}
		return null;
	}

	// A copy of prefab as a child of parent, at the parent's origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	// Plays clip through a shared audio source unless the sound is off (soundVolume 0); returns that source, or null.
	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null || soundVolume <= 0f)
			return null;
		if (audioSource_ == null)
			audioSource_ = new GameObject("NGUITools sound").AddComponent<AudioSource>();
		audioSource_.volume = soundVolume;
		audioSource_.PlayOneShot(clip);
		return audioSource_;
	}

	// The text without NGUI colour codes: "[rrggbb]" (six hex digits) and "[-]".
	public static string StripSymbols(string text)
	{
		if (text == null)
			return null;
		StringBuilder sb = new StringBuilder();
		int i = 0;
		while (i < text.Length)
		{
			if (text[i] == '[' && i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
			{
				i += 3;
			}
			else if (text[i] == '[' && i + 7 < text.Length && text[i + 7] == ']' && IsHex(text.Substring(i + 1, 6)))
			{
				i += 8;
			}
			else
			{
				sb.Append(text[i]);
				i++;
			}
		}
		return sb.ToString();
	}

	static bool IsHex(string s)
	{
		foreach (char c in s)
		{
			if (!System.Uri.IsHexDigit(c))
				return false;
		}
		return true;
	}
}
