// Stands in for the engine's own side (the player that runs the scripts): the API the host and the tests drive the
// UnityEngine stand-in with: data root, scene loader, prefab map, frame step, posting to the main thread, Reset.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace StandIn
{
	public static class Engine
	{
		// The folder Resources.Load reads.
		public static string DataRoot = Path.Combine(Settings.Root, "src", "Resources");
		// The PlayerPrefs file (obj/ is git-ignored).
		public static string PrefsPath = Path.Combine(Settings.Root, "obj", "playerprefs.json");
		// (sceneName, additive), called by Application.LoadLevel* at the end of the frame.
		public static Action<string, bool> SceneLoader;
		// Prefab path (or asset name in a bundle) -> builder; Resources.Load builds the template once.
		public static Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
		// The activity stand-in: (Java method name, args) -> result.
		public static Func<string, object[], object> ActivityHandler;

		// One frame: Time, posted actions, Start, Update, coroutines, LateUpdate, end of frame, Destroy, scene loads.
		public static void Step(float dt) { Runtime.Step(dt); }

		// Runs on the main thread at the start of the next Step; callable from any thread.
		public static void Post(Action action) { Runtime.posted.Enqueue(action); }

		// GameObject.Find(objectName).SendMessage(method, arg) in the next frame, as the Android player does.
		public static void UnitySendMessage(string objectName, string method, string arg)
		{
			Post(() =>
			{
				GameObject go = GameObject.Find(objectName);
				if (go == null)
					Debug.LogWarning("UnitySendMessage: no object " + objectName);
				else
					go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			});
		}

		// Destroys every object (OnDisable/OnDestroy sent) and clears frames, coroutines, posts, loads and templates.
		public static void Reset() { Runtime.Reset(); }

		// A scene object as a scene would make it: the components, their null public fields wired (see
		// GameObject.Build), then Awake and OnEnable.
		public static GameObject Build(string name, params Type[] components) { return GameObject.Build(name, components); }
	}
}
