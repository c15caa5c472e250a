// The story stage's result as sceneBase holds it (part of the scene map): the chests of the result panel (the cards
// over them, the one detail card they share, the retry with cash, the skip, Next) and the result screen beside them
// (the clear time and its record mark, the coins, the party's exp, the rewards won, the fail tip) with its buttons to
// the lobby: next, replay, manage, shop, and the lobby itself.
using UnityEngine;
using static Prefabs;

public static class ResultParts
{
	// On LevelUIManager's template (Scenes' sceneBase).
	public static void Level(LevelUIManager ui)
	{
		GameObject panel = ui.resultPanel.gameObject;

		// Three chests with a card each; a card shows its item or character on the panel's detail card.
		StageResultRewardMain reward = ui.resultPanel.stageRewardPanel;
		GameObject chests = reward.gameObject;
		reward.characterInfo.transform.parent = null;
		reward.characterInfo = Part(chests, "characterInfo", typeof(StageResultCharacterInfo)).GetComponent<StageResultCharacterInfo>();
		reward.rewardItems = Children<StageResultRewardItem>(chests, "item", 3);
		foreach (StageResultRewardItem item in reward.rewardItems)
		{
			Under(item.itemObj, item.itemTexture, item.itemGrade, item.itemLabel);
			Under(item.characterObj, item.characterSprite, item.characterGrade, item.characterLabel);
			Under(item.coinObj, item.coinLabel, item.coinDescLabel);
			item.characterInfo.transform.parent = null;
			item.characterInfo = reward.characterInfo;
		}
		reward.rewardBoxes = Children<StageResultRewardBox>(chests, "box", 3);
		// "Pick a chest", shown while the chests wait; after a pick, the retry (its price on it) or the skip, or Next
		// with one chest left: the skip and Next lead to the result screen.
		reward.selectText.gameObject.SetActive(false);
		GameObject retry = Button(reward.retryObject, "retryButton", "ClickRetry", chests);
		reward.btnPriceLabel.transform.parent = retry.transform;
		Button(reward.retryObject, "skipButton", "ClickSkip", chests);
		Prefabs.Button(reward.nextButton, "ClickSkip", chests);

		// The result screen, on the result panel: hidden until the chests are done (or at once for a game not cleared).
		StageResult result = Part(panel, "StageResult", typeof(StageResult)).GetComponent<StageResult>();
		GameObject go = result.gameObject;
		result.characterSlots = Children<StageResultCharacterSlot>(go, "character", 3);
		result.rewardItems = Children<StageResultCharacterInfo>(go, "reward", 3);
		Under(result.successObj, result.newRecordTexture);
		Under(result.failObj, result.failTipLabel, result.failTipTexture);
		result.newRecordTexture.gameObject.SetActive(false);
		result.nextStageButton = new UIButton[] { Button(go, "nextButton", "ClickNext", panel).AddComponent<UIButton>(),
			Button(go, "replayButton", "ClickReplay", panel).AddComponent<UIButton>() };
		Button(go, "manageButton", "ClickManage", panel);
		Button(go, "shopButton", "ClickShop", panel);
		Child(go, "lobbyButton").AddComponent<ClickMoveToLobby>();
	}

	// A button under parent that sends method to target.
	static GameObject Button(GameObject parent, string name, string method, GameObject target)
	{
		GameObject button = Child(parent, name);
		Prefabs.Button(button, method, target);
		return button;
	}
}
