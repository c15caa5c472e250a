using UnityEngine;

/// <summary>
/// A game mode button: opens the Games screen, then dispatches UI_GAME_MODE with its GAME_MODE as
/// "param", which GamesMain.OnSelectMode casts back (as GamesMain.ClickPVP does for PVP). A versus button first sets
/// UserManager.isPVPNewbie to its mode (ClickPVP clears it for PVP): the rank and start requests follow that flag.
/// </summary>
public class OpenGameMode : MonoBehaviour
{
	public GAME_MODE gameMode;

	void OnClick()
	{
		if (gameMode == GAME_MODE.PVP || gameMode == GAME_MODE.PVPNEWBIE)
			UserManager.instance.isPVPNewbie = gameMode == GAME_MODE.PVPNEWBIE;
		LobbySceneBase.instance.SwitchScene(LobbyScene.Games);

		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_GAME_MODE);
		evt.arguments.Add("param", gameMode);
		SingletonMono<EventManager>.Instance.dispatchEvent(evt);
	}
}
