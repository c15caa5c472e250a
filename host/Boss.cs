// The boss raid's part of the scene map: in sceneBase the phase banner and the boss result's button, and the boss
// stage (stage_boss): the ground of a stage with the points the boss attacks and the points it recalls mobs to.
// (The boss itself is in the prefab map: Prefabs.Boss.)
using UnityEngine;

public static class BossParts
{
	// On LevelUIManager's template (Scenes' sceneBase): the phase banner, hidden until a phase begins, its message
	// sliding across the screen in 3 s; the boss result's button (every result button leads back to the boss screen).
	public static void Level(LevelUIManager ui)
	{
		LevelChangeBossPhaseUIPanel banner = ui.bossPhasePanel;
		TweenPosition slide = banner._messageLabel.gameObject.AddComponent<TweenPosition>();
		slide.from = new Vector3(-1f, 0f, 0f);
		slide.to = new Vector3(1f, 0f, 0f);
		slide.duration = 3f;
		banner.gameObject.SetActive(false);

		Prefabs.Button(Prefabs.Child(ui.resultPanel.bossResultPanel.gameObject, "bossOkButton"), "ClickNext", ui.resultPanel.gameObject);
	}

	// stage_boss: the stage's ground (Scenes.StageLevel), then, around the boss's regen point 1 (-2, 0, 8), its four
	// attack points (0 in front of it toward the start, 1 under it and wide, 2 and 3 at its sides) and two recall
	// points, one each side.
	public static void Stage()
	{
		Vector3 boss = new Vector3(-2f, 0f, 8f);
		BossAttackPointManager points = Scene<BossAttackPointManager>("BossAttackPoints", boss);
		points._attackPointers = new GameObject[] { Point(points, "front", new Vector3(0f, 0f, -2.5f), 2.5f), Point(points, "ground", Vector3.zero, 5f),
			Point(points, "left", new Vector3(-3f, 0f, 0f), 2f), Point(points, "right", new Vector3(3f, 0f, 0f), 2f) };
		points.gameObject.SetActive(true);

		BossRecallPointerManager recall = Scene<BossRecallPointerManager>("BossRecallPoints", boss);
		recall.recallPointers = new GameObject[] { Child(recall.gameObject, "recall0", new Vector3(-4f, 0f, -2f)), Child(recall.gameObject, "recall1", new Vector3(4f, 0f, -2f)) };
		recall.gameObject.SetActive(true);
	}

	// A scene object whose component wakes when the object is switched on (after its inspector values are set).
	static T Scene<T>(string name, Vector3 position) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static GameObject Point(Component parent, string name, Vector3 local, float radius)
	{
		GameObject go = Child(parent.gameObject, name, local);
		go.AddComponent<BossAttackPointerTrigger>()._radius = radius;
		return go;
	}

	static GameObject Child(GameObject parent, string name, Vector3 local)
	{
		GameObject go = Prefabs.Child(parent, name);
		go.transform.localPosition = local;
		return go;
	}
}
