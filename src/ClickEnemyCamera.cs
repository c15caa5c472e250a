/*
 * On click, moves the camera to the indexed enemy unless dead.
 */
using UnityEngine;

public class ClickEnemyCamera : MonoBehaviour {

	public int index;

	void OnClick() {
		AI ai = LevelManager.instance.GetEnemyAI(index);
		if(ai.IsDead())
			return;

		LevelManager.instance.SetCameraAI(ai);
	}

}
