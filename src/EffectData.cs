using UnityEngine;

// Which characters an effect or sound entry plays on; All (and any other value) plays on every character.
public enum EffectPlayType
{
	All,
	Player,
	Mob,
	PlayerAndMob,
}

// The height an effect's pos is measured from: Bottom keeps pos, Center and Top add half or all of the height.
public enum EffectBaseY
{
	Bottom = 0,
	Center,
	Top,
}

/// <summary>
/// One effect entry of EffectController/CommonEffect, played under its id by animation and buff signals.
/// </summary>
[System.Serializable]
public class EffectData
{
	public string id;
	public EffectPlayType playType;
	public GameObject prefab;
	public string audioName;
	public bool follow;
	public Vector3 rot;
	public Vector3 pos;
	public EffectBaseY baseY;
	public string parentNode;
}
