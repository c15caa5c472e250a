using UnityEngine;

/// <summary>
/// A game mode button: opens the Games screen, then dispatches UI_GAME_MODE with its GAME_MODE as
/// "param", which GamesMain.OnSelectMode casts back (as GamesMain.ClickPVP does for PVP).
/// </summary>
public class OpenGameMode : MonoBehaviour
{
	public GAME_MODE gameMode;

	void OnClick()
	{
		LobbySceneBase.instance.SwitchScene(LobbyScene.Games);

		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_GAME_MODE);
		evt.arguments.Add("param", gameMode);
		SingletonMono<EventManager>.Instance.dispatchEvent(evt);
	}
}
