/*
 * Scene loading helpers that destroy root objects before loading. They keep the chat UI and asset
 * bundle manager alive across loads, except when going back to the title.
 */
using UnityEngine;

public class LevelLoaderUtil {

	static public void DestroyLevelObjects( GameObject baseObject )
	{
		GameObject[] objs = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach( GameObject obj in objs )
		{
			// Only root objects are destroyed; their children are destroyed with them.
			if( null == obj.transform.parent )
			{
				if( baseObject != obj )
				{
					if(null != ChatUI.instance)
					{
						if(obj == ChatUI.instance.gameObject)
						{
							continue;
						}
					}
					if(SingletonMono<AssetBundleManager>.IsCreated())
					{
						if(obj == AssetBundleManager.Instance.gameObject)
						{
							continue;
						}
					}
					GameObject.Destroy(obj);
				}
			}
		}
	}

	static public void LoadLevel( string levelName )
	{
		DestroyLevelObjects(null);
		// Garbage collection and unused asset unloading run after the old objects are marked for
		// destruction and before the new level loads.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		Application.LoadLevel(levelName);
        LobbyCharacterView.ClearCache();
	}

	static public void LoadLevelAdditive( string levelName, GameObject baseObject = null )
	{
		DestroyLevelObjects( baseObject );
		Application.LoadLevelAdditive(levelName);
	}

	static public void LoadTitleLevel()
	{
		// Destroys the two objects that DestroyLevelObjects keeps, so the title scene starts
		// without them.
		if(null != ChatUI.instance)
		{
			GameObject.Destroy(ChatUI.instance.gameObject);
		}
		if(SingletonMono<AssetBundleManager>.IsCreated())
		{
			GameObject.Destroy(AssetBundleManager.Instance.gameObject);
		}
		LoadLevel("logo");
	}
}
