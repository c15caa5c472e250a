using UnityEngine;

public static class VibrationManager
{
	/// <summary>
	/// Vibrates while the "vibration" option (ConfigUI's key and default) is On.
	/// </summary>
	public static void Vibrate()
	{
		if (PlayerPrefs.GetInt("vibration", (int)OnOff.On) == (int)OnOff.On)
			Handheld.Vibrate();
	}
}
