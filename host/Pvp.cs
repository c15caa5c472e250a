// The PvP match as its scenes hold it (part of the scene map): in sceneBase_pvp's HUD, each fighter's row of skill
// icons makes its icons from the PVPSkillIcon prefab (the skill's picture and its cooldown mask); the arena (the level
// "stage_pvp" of the PvP level files) with the two teams' points and the camera rig that follows the fight.
using StandIn;
using UnityEngine;
using static Prefabs;

public static class PvpParts
{
	// On HUDManager's template (Scenes' sceneBase and sceneBase_pvp); and the camera buttons: a fighter's button puts
	// the camera on it (own targetCamera0..2, enemy enemyCamera0..2), resetCamera back on the first own fighter;
	// shown in PvP only.
	public static void Hud(HUDManager hud)
	{
		foreach (PVPSkillIcons[] row in new PVPSkillIcons[][] { hud.pvpSkillIcons, hud.enemySkillIcons })
			foreach (PVPSkillIcons icons in row)
			{
				icons.prefab.transform.parent = null;
				icons.prefab = Scenes.Template("PVPSkillIcon", null, typeof(PVPSkillIcon));
			}
		GameObject cameras = Child(hud.gameObject, "pvpCameras");
		for (int i = 0; i < 3; i++)
		{
			Child(cameras, "targetCamera" + i).AddComponent<ClickTargetCamera>().index = i;
			Child(cameras, "enemyCamera" + i).AddComponent<ClickEnemyCamera>().index = i;
		}
		Child(cameras, "resetCamera").AddComponent<ClickResetCamera>();
		ActivateByGameMode pvpOnly = hud.gameObject.AddComponent<ActivateByGameMode>();
		pvpOnly.stageModeObject = pvpOnly.survivorModeObject = pvpOnly.BossModeObject = new GameObject[0];
		pvpOnly.pvpModeObject = new GameObject[] { cameras };
	}

	// The own team's points Respawn1..3 facing the enemy's Respawn4..6 across the ground, the start point between
	// them, and the camera rig (TargetSwitchCamera) with its near and its far pose behind the own team.
	public static void Arena()
	{
		new GameObject("StartPoint");
		for (int i = 0; i < 3; i++)
		{
			Point("Respawn" + (1 + i), new Vector3(3f * (i - 1), 0f, -6f), 0f);
			Point("Respawn" + (4 + i), new Vector3(3f * (i - 1), 0f, 6f), 180f);
		}
		TargetSwitchCamera rig = Engine.Build("TargetSwitchCamera", typeof(TargetSwitchCamera)).GetComponent<TargetSwitchCamera>();
		rig.mainCamera.transform.position = new Vector3(0f, 8f, -14f);
		rig.subCamera.transform.position = new Vector3(0f, 16f, -22f);
	}

	static void Point(string name, Vector3 position, float yaw)
	{
		GameObject go = new GameObject(name);
		go.tag = "Respawn";
		go.transform.position = position;
		go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
	}
}
