// The survivor mode's part of the scene map (sceneBase): the survivor boss's bar (its slider, the opponent's nick and
// picture) and the survivor result (its labels and record mark on its panel, and its button back to the lobby).
using UnityEngine;
using static Prefabs;

public static class SurvivorParts
{
	// On LevelUIManager's template (Scenes' sceneBase).
	public static void Level(LevelUIManager ui)
	{
		GameObject bar = ui.survivalBossHPBar.gameObject;
		Part(bar, "nick", typeof(UILabel));
		Part(bar, "hp", typeof(UISlider));
		Part(bar, "picture", typeof(UITexture));

		// The survivor result: the best score (with its new-record mark), round, score, play count and coins; its button
		// ends the game (the lobby's survivor screen is the way back, as the result sets it).
		LevelResultUIPanel result = ui.resultPanel;
		GameObject panel = result.panelObject.gameObject;
		Under(panel, result.bestScoreLabel, result.roundLabel, result.scoreLabel, result.playCountLabel,
			result.coinLabel, result.coinSprite, result.bestTexture);
		result.coinLabel.font = new GameObject("font").AddComponent<UIFont>();
		Button(Child(panel, "exitButton"), "ExitGame", result.gameObject);
	}
}
