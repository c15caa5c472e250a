// The scene map: what each scene of the game creates (the engine's scene files are not part of the project).
using System;
using StandIn;
using UnityEngine;

public static class Scenes
{
	public static void Load(string name, bool additive)
	{
		Debug.LogWarning("no scene " + name);
	}
}
