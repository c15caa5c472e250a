/// <summary>
/// Whether the lobby scene is running.
/// </summary>
public static partial class CommonUtil
{
	public static bool IsInLobby()
	{
		return LobbySceneBase.instance != null;
	}
}
