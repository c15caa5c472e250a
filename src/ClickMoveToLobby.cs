/*
 * On click, starts the fade-out of LevelUIManager.
 */
using UnityEngine;

public class ClickMoveToLobby : MonoBehaviour {

	private void OnClick() {
		LevelUIManager.instance.FadeOut();
	}
}
