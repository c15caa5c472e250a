using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Shared helpers: query strings, number parsing, random picks, widget and transform changes, tweens.
/// </summary>
public static partial class CommonUtil
{
	public const int MaxCharacterCount = 100;
	public const int MaxEquipmentCount = 100;

	#region Strings and URLs
	public static string EscapeUriString(string text)
	{
		return Uri.EscapeDataString(text);
	}

	public static string UnEscapeUriString(string text)
	{
		return Uri.UnescapeDataString(text);
	}

	/// <summary>
	/// Names longer than maxLength are cut to maxLength characters and "...".
	/// </summary>
	public static string CompactNickname(string name, int maxLength = 7)
	{
		if (name.Length <= maxLength)
			return name;
		return name.Substring(0, maxLength) + "...";
	}

	/// <summary>
	/// All decimal digits of text, in order, as a number: "a1001" gives 1001; 0 if none.
	/// </summary>
	public static int GetNumberFromString(string text)
	{
		StringBuilder digits = new StringBuilder();
		foreach (char c in text)
		{
			if (c >= '0' && c <= '9')
				digits.Append(c);
		}
		if (digits.Length == 0)
			return 0;
		return int.Parse(digits.ToString(), CultureInfo.InvariantCulture);
	}

	public static List<int> ParseStrToIntList(string separator, string text)
	{
		List<int> list = new List<int>();
		foreach (string part in text.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries))
			list.Add(int.Parse(part, CultureInfo.InvariantCulture));
		return list;
	}

	/// <summary>
	/// "2-5" with "-" gives [2, 5].
	/// </summary>
	public static float[] ParseStrToFloatArray(string separator, string text)
	{
		string[] parts = text.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; ++i)
			values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		return values;
	}

	/// <summary>
	/// The longest start of msg whose printed width on label fits width.
	/// </summary>
	public static string GetSlicedString(string msg, UILabel label, float width)
	{
		for (int length = msg.Length; length > 0; --length)
		{
			string part = msg.Substring(0, length);
			Vector2 size = label.font.CalculatePrintedSize(part, label.supportEncoding, label.symbolStyle);
			if (size.x * label.transform.localScale.x <= width)
				return part;
		}
		return string.Empty;
	}

	/// <summary>
	/// The img_url of a reply carries escaping backslashes; they are removed.
	/// </summary>
	public static string GetKakaoImgUrl(string url)
	{
		return url.Replace("\\", "");
	}

	/// <summary>
	/// The target may be null (no listener).
	/// </summary>
	public static void SendMessage(GameObject target, string method, object value)
	{
		if (target != null)
			target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
	#endregion

	#region Random
	/// <summary>
	/// None gives 0, one value gives that value, two give a random value between them.
	/// </summary>
	public static float GetRandomValue(float[] range)
	{
		if (range == null || range.Length == 0)
			return 0f;
		if (range.Length == 1)
			return range[0];
		return UnityEngine.Random.Range(range[0], range[1]);
	}

	public static int GetRandomValue(List<int> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
	#endregion

	#region Widgets and transforms
	public static Vector2 CalculatePrintedSize(UILabel label)
	{
		Vector2 size = label.font.CalculatePrintedSize(label.text, label.supportEncoding, label.symbolStyle);
		Vector3 scale = label.transform.localScale;
		return new Vector2(size.x * scale.x, size.y * scale.y);
	}

	// A system-font label is sized to its printed text, like every widget, by its scale.
	public static Vector2 CalculatePrintedSize(UISysFontLabel label)
	{
		Vector3 scale = label.transform.localScale;
		return new Vector2(scale.x, scale.y);
	}

	public static void SetLocalPositionX(GameObject go, float x)
	{
		Vector3 position = go.transform.localPosition;
		position.x = x;
		go.transform.localPosition = position;
	}

	public static void SetLocalPositionY(GameObject go, float y)
	{
		Vector3 position = go.transform.localPosition;
		position.y = y;
		go.transform.localPosition = position;
	}

	public static void SetLocalScaleX(GameObject go, float x)
	{
		Vector3 scale = go.transform.localScale;
		scale.x = x;
		go.transform.localScale = scale;
	}

	public static void SetLocalScale(GameObject go, float x, float y)
	{
		Vector3 scale = go.transform.localScale;
		scale.x = x;
		scale.y = y;
		go.transform.localScale = scale;
	}

	/// <summary>
	/// Sets the sprite at its pixel size, times scale.
	/// </summary>
	public static void SetSprite(UISprite sprite, string spriteName, float scale = 1f)
	{
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
		Vector3 size = sprite.transform.localScale;
		size.x *= scale;
		size.y *= scale;
		sprite.transform.localScale = size;
	}

	public static void SetTexture(UITexture target, Texture texture)
	{
		target.mainTexture = texture;
	}

	public static void ChangeLayer(GameObject go, int layer)
	{
		foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
			child.gameObject.layer = layer;
	}

	public static void SetMeshColor(GameObject go, Color color)
	{
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
			renderer.material.color = color;
	}

	public static void HideParticles(GameObject go, bool hide)
	{
		foreach (ParticleSystem particle in go.GetComponentsInChildren<ParticleSystem>(true))
		{
			if (hide)
			{
				particle.Stop();
				particle.Clear();
			}
			else
				particle.Play();
		}
	}
	#endregion

	#region Tweens
	/// <summary>
	/// Stops every tween on go; a later AddTween* reuses and restarts it.
	/// </summary>
	public static void ClearTweens(GameObject go)
	{
		foreach (UITweener tweener in go.GetComponentsInChildren<UITweener>(true))
		{
			if (tweener.gameObject == go)
				tweener.enabled = false;
		}
	}

	public static void AddTweenPosition(GameObject go, Vector3 from, Vector3 to, float duration, float delay)
	{
		TweenPosition tween = GetTween<TweenPosition>(go);
		tween.from = from;
		tween.to = to;
		Play(tween, duration, delay);
	}

	public static void AddTweenAlpha(GameObject go, float from, float to, float duration, float delay = 0f)
	{
		TweenAlpha tween = GetTween<TweenAlpha>(go);
		tween.from = from;
		tween.to = to;
		Play(tween, duration, delay);
	}

	public static void AddTweenScale(GameObject go, Vector2 from, Vector2 to, float duration, float delay)
	{
		TweenScale tween = GetTween<TweenScale>(go);
		tween.from = new Vector3(from.x, from.y, 1f);
		tween.to = new Vector3(to.x, to.y, 1f);
		Play(tween, duration, delay);
	}

	private static T GetTween<T>(GameObject go) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
			tween = go.AddComponent<T>();
		return tween;
	}

	private static void Play(UITweener tween, float duration, float delay)
	{
		tween.duration = duration;
		tween.delay = delay;
		tween.Reset();
		tween.enabled = true;
	}
	#endregion
}
