using System.Collections.Generic;

/// <summary>
/// The "new character history" marks: A.CharacterTable.SetNewHistory(ctype, true) sets one when a character arrives with
/// new_char_hist; the lobby's NEW_HISTORY icon shows while any is set.
/// </summary>
public class FeatureSettingManager
{
	private static FeatureSettingManager instance_;
	private HashSet<int> newHistory_ = new HashSet<int>();

	public static FeatureSettingManager instance
	{
		get
		{
			if (instance_ == null)
				instance_ = new FeatureSettingManager();
			return instance_;
		}
	}

	public void SetNewHistory(int ctype, bool isNew)
	{
		if (isNew)
			newHistory_.Add(ctype);
		else
			newHistory_.Remove(ctype);
	}

	public bool isNewHistory()
	{
		return newHistory_.Count > 0;
	}
}
