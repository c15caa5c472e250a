using UnityEngine;

/// <summary>
/// A stage on the dungeon map: the Ready screen opens for it.
/// </summary>
public class ClickStage : MonoBehaviour
{
	public int stageIndex;

	void OnClick()
	{
		SharedData.stageIndex = stageIndex;
		LobbySceneBase.instance.SwitchScene(LobbyScene.Ready);
	}
}
