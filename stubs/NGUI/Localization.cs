// Stands in for NGUI 2.x Localization (static Localize) with the project's additions textFromWeb, Reload, GetLanguage.
//
// Text format, the same for the shipped file src/Resources/ui/Text/<Language>.txt and for the patch host's
// ui/Text/<Language>.txt (<Language> is GetLanguage(): "English" or "Korean"), UTF-8:
//   one entry a line:   KEY = value
//   - the key is the text before the first '=', the value the text after it, both trimmed of spaces;
//   - the two characters \n in a value are a line break; any other text is kept as it is ({0} patterns included);
//   - blank lines, lines without '=' and lines starting with // are skipped; a later line for the same key wins.
// Localize(key) returns the value, or the key itself when it is missing.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	// Set by the title scene to the downloaded text; Reload then reads it instead of the shipped file.
	public static string textFromWeb;

	static Dictionary<string, string> values_;

	public static string Localize(string key)
	{
		if (values_ == null)
			Reload();
		string value;
		return values_.TryGetValue(key, out value) ? value : key;
	}

	public static void Reload()
	{
		string text = textFromWeb;
		if (string.IsNullOrEmpty(text))
		{
			TextAsset asset = Resources.Load("ui/Text/" + GetLanguage()) as TextAsset;
			text = asset != null ? asset.text : "";
		}
		values_ = new Dictionary<string, string>();
		foreach (string line in text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq < 0 || line.TrimStart().StartsWith("//"))
				continue;
			values_[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	// Korean on a Korean device, English otherwise.
	public static string GetLanguage()
	{
		return Application.systemLanguage == SystemLanguage.Korean ? "Korean" : "English";
	}
}
