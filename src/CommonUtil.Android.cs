using UnityEngine;

/// <summary>
/// The back key.
/// </summary>
public static partial class CommonUtil
{
	/// <summary>
	/// The back key asks to quit, as on the title.
	/// </summary>
	public static void CheckQuit()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			AndroidManager.instance.ShowExit();
	}
}
