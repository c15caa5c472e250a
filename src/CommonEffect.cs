using UnityEngine;

/// <summary>
/// The effects every character may play, on the "ai/common_effect" prefab (EffectController reads it once).
/// </summary>
public class CommonEffect : MonoBehaviour
{
	public EffectData[] effectList;
}
