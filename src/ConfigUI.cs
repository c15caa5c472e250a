/*
 * Holds the game's settings screen and its stored options. On first access a single instance is
 * found in the scene or loaded from an asset bundle, and it is kept across scene loads. It starts
 * hidden, and while shown it turns off input on other UICameras, restoring them when it is
 * disabled. Each option is an int read from PlayerPrefs or the user record with clamping. Each
 * PlayerPrefs setter writes the raw value, then calls ResetOptions, which reapplies frame rate,
 * quality level, screen keep-on and audio volumes.
 */
using UnityEngine;
using System;

public class ConfigUI : MonoBehaviour
{
	public static ConfigUI instance
	{
		// An existing ConfigUI in the scene is preferred, else the prefab is loaded and
		// instantiated; either way the object is marked DontDestroyOnLoad when the cached field
		// was empty.
		get
		{
			if (instance_ == null)
			{
				instance_ = FindObjectOfType(typeof(ConfigUI)) as ConfigUI;

				if (instance_ == null)
				{
					GameObject source = AssetBundleLoader.Load("ui/ConfigUI.prefab", typeof(GameObject)) as GameObject;
					GameObject go = Instantiate(source, Vector3.zero, Quaternion.identity) as GameObject;

					instance_ = go.GetComponent<ConfigUI>();
				}
				
				DontDestroyOnLoad(instance_.gameObject);
			}

			return instance_;
		}
	}

	public static ConfigUI instance_;
	
	public UICamera rootCamera;
	public GameObject gameOptionPanel;
	public GameObject soundOptionPanel;
	public GameObject infoPanel;
	
	////////////////////////////////////////////////////////////////
	// private member variables

	private System.Collections.Generic.List<UICamera> cameraList_ = new System.Collections.Generic.List<UICamera>();


	////////////////////////////////////////////////////////////////
	// private member functions

	void Awake()
	{
		// Starts hidden, so the instance made by the lazy getter stays invisible until Show is
		// called.
		gameObject.SetActive(false);
	}

	////////////////////////////////////////////////////////////////
	// public member functions

	public void Show()
	{
		gameObject.SetActive(true);

		// Blocks touches to the UI behind the settings screen; OnDisable reverses it.
		EnableCollision(false);
	}


	////////////////////////////////////////////////////////////////
	// private member functions

	void OnDisable()
	{
		EnableCollision(true);
	}

	void EnableCollision(bool enable)
	{
		if (enable == false)
		{
			// Only cameras that had collision on are recorded, so restoring never turns on a
			// camera that was off before Show; rootCamera is skipped so the settings screen itself
			// stays usable.
			cameraList_.Clear();

			UICamera[] cameraList = FindObjectsOfType(typeof(UICamera)) as UICamera[];

			foreach (UICamera camera in cameraList)
			{
				if (camera == rootCamera)
					continue;
					
				if (camera.IsCollisionEnabled() == true)
				{
					camera.EnableCollision(false);

					cameraList_.Add(camera);
				}
			}
		}
		else
		{
			foreach (UICamera camera in cameraList_)
			{
				// A recorded camera may have been destroyed in the meantime, which Unity's null
				// check catches.
				if (null != camera)
				{
					camera.EnableCollision(true);
				}
			}
		}
	}

	void OnSelectTab(int tabIdx)
	{
		// Tabs are numbered 1 to 3; any other index hides all three panels.
		gameOptionPanel.SetActive(tabIdx == 1);
		soundOptionPanel.SetActive(tabIdx == 2);
		infoPanel.SetActive(tabIdx == 3);
	}


	////////////////////////////////////////////////////////////////
	// property

	public int frame
	{
		get
		{
			// Stored values outside the enum range are clamped, so callers can index checkbox
			// arrays with the result; a missing key gives High.
			return Mathf.Clamp(PlayerPrefs.GetInt("frame", (int) FrameRate.High), (int) FrameRate.High, (int) FrameRate.Low);
		}
		set
		{
			PlayerPrefs.SetInt("frame", value);

			ResetOptions();
		}
	}

	public int quality
	{
		get
		{
			return Mathf.Clamp(PlayerPrefs.GetInt("quality", (int) GraphicQuality.High), (int) GraphicQuality.High, (int) GraphicQuality.Low);
		}
		set
		{
			PlayerPrefs.SetInt("quality", value);

			ResetOptions();
		}
	}

	public int vibration
	{
		get
		{
			return Mathf.Clamp(PlayerPrefs.GetInt("vibration", (int) OnOff.On), (int) OnOff.Off, (int) OnOff.On);
		}
		set
		{
			PlayerPrefs.SetInt("vibration", value);

			ResetOptions();
		}
	}

	public int kakaoMsg
	{
		get
		{
			// Convert.ToInt32 turns the bool into 1 when blocked and 0 otherwise.
			return System.Convert.ToInt32(UserManager.instance.myUser.message_blocked);
		}
		set
		{
			// The stored bool is compared against value == On, so the server is called only when
			// the choice changes.
			if (UserManager.instance.myUser.message_blocked != (value == (int) OnOff.On))
			{
				// send message block
				string url = "blockmessage?sid=" + UserManager.instance.myUser.sid;
				url = url + "&block=" + value;

				WWWUtil.instance.Get(url, gameObject, string.Empty);

				// update on memory
				UserManager.instance.myUser.message_blocked = value != (int) OnOff.Off ? true : false;
			}
		}
	}

	public int autoScreenOff
	{
		get
		{
			return Mathf.Clamp(PlayerPrefs.GetInt("autoScreenOff", (int) OnOff.Off), (int) OnOff.Off, (int) OnOff.On);
		}
		set
		{
			PlayerPrefs.SetInt("autoScreenOff", value);

			ResetOptions();
		}
	}

	public int showPicture
	{
		get
		{
			return System.Convert.ToInt32(UserManager.instance.myUser.block_info);
		}
		set
		{
			if (UserManager.instance.myUser.block_info != (value == (int) OnOff.On))
			{
				// send info block
				string url = "blockmyinfo?sid=" + UserManager.instance.myUser.sid;
				url = url + "&block=" + value;
				
				WWWUtil.instance.Get(url, gameObject, string.Empty);
				
				// update on memory
				UserManager.instance.myUser.block_info = value != (int) OnOff.Off ? true : false;
			}
		}
	}

	public int autoCounterAttack
	{
		get
		{
			return Mathf.Clamp(PlayerPrefs.GetInt("auto", (int) OnOff.Off), (int) OnOff.Off, (int) OnOff.On);
		}
		set
		{
			PlayerPrefs.SetInt("auto", value);

			ResetOptions();
		}
	}

	public int bgm
	{
		get
		{
			return Mathf.Clamp(PlayerPrefs.GetInt("bgm", (int) OnOff.Off), (int) OnOff.Off, (int) OnOff.On);
		}
		set
		{
			PlayerPrefs.SetInt("bgm", value);

			ResetOptions();
		}
	}

	public int sfx
	{
		get
		{
			return Mathf.Clamp(PlayerPrefs.GetInt("sfx", (int) OnOff.Off), (int) OnOff.Off, (int) OnOff.On);
		}
		set
		{
			PlayerPrefs.SetInt("sfx", value);

			ResetOptions();
		}
	}

	/// <summary>
	/// Linear search of Unity's quality level names; a name not found falls back to level 0.
	/// </summary>
	private int GetQualityLevelIndex(string name)
	{
		for (int i = 0; i < QualitySettings.names.Length; i++)
		{
			if (QualitySettings.names[i] == name)
				return i;
		}

		return 0;
	}

	private void ResetPVPFrameRate()
	{
		switch (frame)
		{
			case (int) FrameRate.High:
				Application.targetFrameRate = 60;
				break;
				
			case (int) FrameRate.Middle:
				Application.targetFrameRate = 30;
				break;
				
			case (int) FrameRate.Low:
				Application.targetFrameRate = 20;
				break;
		}
	}

	private void ResetGameFrameRate()
	{
		switch (frame)
		{
			case (int) FrameRate.High:
				Application.targetFrameRate = 60;
				break;
				
			case (int) FrameRate.Middle:
				Application.targetFrameRate = 30;
				break;
				
			case (int) FrameRate.Low:
				Application.targetFrameRate = 20;
				break;
		}
	}

	private void ResetLobbyFrameRate()
	{
		switch (frame)
		{
			case (int) FrameRate.High:
				Application.targetFrameRate = 60;
				break;
				
			case (int) FrameRate.Middle:
				// The lobby uses higher rates than in-game: Middle gives 50 and Low 40 frames per
				// second instead of 30 and 20.
				Application.targetFrameRate = 50;
				break;
				
			case (int) FrameRate.Low:
				Application.targetFrameRate = 40;
				break;
		}
	}
	
	public void ResetFrameRate()
	{
		// The current scene is told apart by which level singleton exists: a game level wins over
		// a PvP level, and with neither the lobby rates apply.
		if (LevelBase.instance != null)
		{
			ResetGameFrameRate();
			return;
		}

		if (LevelBase_pvp.instance != null)
		{
			ResetPVPFrameRate();
			return;
		}

		ResetLobbyFrameRate();
	}

	public void ResetOptions()
	{
		ResetFrameRate();

		// Every stored option is reapplied in full, so any PlayerPrefs setter refreshes all of
		// them.
		int i = quality;

		switch (i)
		{
			case (int) GraphicQuality.High:
				QualitySettings.SetQualityLevel(GetQualityLevelIndex("High"));
				break;
			case (int) GraphicQuality.Middle:
				QualitySettings.SetQualityLevel(GetQualityLevelIndex("Middle"));
				break;
			case (int) GraphicQuality.Low:
				QualitySettings.SetQualityLevel(GetQualityLevelIndex("Low"));
				break;
		}

		i = autoScreenOff;

		switch (i)
		{
			case (int) OnOff.Off:
				// With autoScreenOff Off the screen is kept on; with On it is not.
				AndroidManager.instance.KeepScreenOn(true);
				break;
			case (int) OnOff.On:
				AndroidManager.instance.KeepScreenOn(false);
				break;
		}

		i = bgm;

		switch (i)
		{
			case (int) OnOff.Off:
				AudioManager.bgmVolume = 1.0f;
				break;

			case (int) OnOff.On:
				AudioManager.bgmVolume = 0.0f;
				break;
		}

		i = sfx;

		switch (i)
		{
			case (int) OnOff.Off:
				AudioManager.sfxVolume = 1.0f;
				break;
			case (int) OnOff.On:
				AudioManager.sfxVolume = 0.0f;
				break;
		}
	}
}
