using UnityEngine;

/// <summary>
/// The Enchant screen (scene "lobby_enchant"): the character list sets the mode and the character before it
/// switches here.
/// </summary>
public class EnchantMain : MonoBehaviour
{
	public enum ENCHANT_MODE
	{
		ENCHANT,
		ULTIMATE_ENCHANT,
		MIX,
	}

	public static EnchantMain instance;

	public ENCHANT_MODE mode;
	public CharacterData targetCharacterData;

	void Awake()
	{
		instance = this;
		if (null != LobbySceneBase.instance)
			LobbySceneBase.instance.enchantMain = gameObject;
	}
}
