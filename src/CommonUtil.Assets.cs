/*
 * Loads ui/character/<characterId>.png as a Texture and sets it on the given UITexture; a failed
 * cast passes null.
 */
using UnityEngine;

/// <summary>
/// Character pictures.
/// </summary>
public static partial class CommonUtil
{
	public static void SetCharacterTexture(UITexture target, int characterId)
	{
		SetTexture(target, AssetBundleLoader.Load("ui/character/" + characterId + ".png", typeof(Texture)) as Texture);
	}
}
