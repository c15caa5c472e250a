using UnityEngine;

/// <summary>
/// The loading screen (scene "loading"): LoadLevel clears the current scene and shows it; it then loads the level
/// additively and stays until the level reports OnLoadLevelComplete.
/// </summary>
public class LoadingMain : MonoBehaviour
{
	private static LoadingMain instance_;
	private static string levelName_;

	public static void LoadLevel(string levelName)
	{
		levelName_ = levelName;
		LevelLoaderUtil.LoadLevelAdditive("loading");
	}

	/// <summary>
	/// Takes the loading screen away; without one (the lobby entered from the title) nothing happens.
	/// </summary>
	public static void OnLoadLevelComplete()
	{
		if (null != instance_)
			Destroy(instance_.gameObject);
	}

	void Awake()
	{
		instance_ = this;
	}

	void Start()
	{
		LevelLoaderUtil.LoadLevelAdditive(levelName_, gameObject);
	}
}
