/// <summary>
/// The lobby's screens, in LobbySceneBase's order. None (0) is no screen yet; ClickToSwitchScene takes it as
/// "back".
/// </summary>
public enum LobbyScene
{
	None,
	Main,
	Dungeon,
	GameMode,
	Games,
	Ready,
	Shop,
	Enchant,
	Manage,
	Friend,
	UserInfo,
	History,
}
