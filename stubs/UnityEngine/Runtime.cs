// Stands in for the engine's player loop: the scene objects, lifecycle and message methods found by name, the frame
// step (posted actions, Start, Update, coroutines, LateUpdate, end of frame, deferred Destroy, scene loads),
// coroutines with their yield instructions, SendMessage, scene loading through the host's loader, and Reset.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
	public class YieldInstruction { }

	// Waits in scaled time.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;   // set when started by name
		internal IEnumerator routine;
		internal object wait;     // what it yielded
		internal int frame;       // not resumed before this frame
		internal double until;    // WaitForSeconds: scaled time
		internal bool done;
	}

	internal static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<KeyValuePair<double, Object>> timedDestroy = new List<KeyValuePair<double, Object>>();
		internal static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Tuple<string, bool, AsyncOperation>> loads = new List<Tuple<string, bool, AsyncOperation>>();
		static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		static readonly Dictionary<ValueTuple<Type, string, bool>, ValueTuple<MethodInfo, int>> methods = new Dictionary<ValueTuple<Type, string, bool>, ValueTuple<MethodInfo, int>>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static int suspend;        // > 0 while Build wires an object: no lifecycle yet
		internal static int templateDepth;  // > 0 while a prefab template is built: new objects stay out of the scene
		static bool endOfFrame;

		internal static GameObject GameObjectOf(Object o)
		{
			Component c = o as Component;
			return ReferenceEquals(c, null) ? o as GameObject : c.go;
		}

		// ---- lifecycle

		// Awake once, then OnEnable when enabled and active.
		internal static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake", null, false);
			}
			Behaviour b = c as Behaviour;
			if (!c.live && !c.destroyed && (ReferenceEquals(b, null) || b.on) && c.go.activeInHierarchy)
			{
				c.live = true;
				Call(c, "OnEnable", null, false);
			}
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (!(c is Transform) && !c.destroyed && go.activeInHierarchy)
					Wake(c);
			foreach (Transform t in go.tr.children.ToArray())
				if (t.go.self && go.activeInHierarchy)
					Activate(t.go);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				StopCoroutines(c, null);
				SendDisable(c);
			}
			foreach (Transform t in go.tr.children.ToArray())
				Deactivate(t.go);
		}

		// OnDisable if it is enabled.
		static void SendDisable(Component c)
		{
			if (c.live)
			{
				c.live = false;
				Call(c, "OnDisable", null, false);
			}
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (suspend > 0 || !go.inScene || go.destroyed || go.activeInHierarchy == was)
				return;
			if (was)
				Deactivate(go);
			else
				Activate(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.destroyed || !b.awoken || !b.go.inScene)
				return;
			if (b.on)
				Wake(b);
			else
				SendDisable(b);
		}

		// The most derived method of that name with 0 or 1 parameter, private and inherited ones included; with an
		// argument the 1-parameter overload is preferred, without one the 0-parameter one. parameters is its count.
		internal static MethodInfo FindMethod(Type type, string name, bool withArg, out int parameters)
		{
			ValueTuple<Type, string, bool> key = ValueTuple.Create(type, name, withArg);
			ValueTuple<MethodInfo, int> found;
			if (methods.TryGetValue(key, out found))
			{
				parameters = found.Item2;
				return found.Item1;
			}
			MethodInfo m = null;
			parameters = 0;
			for (Type t = type; m == null && t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = mi.GetParameters().Length;
					if (mi.Name == name && n <= 1 && !mi.IsGenericMethodDefinition && (m == null || (n == 1) == withArg))
					{
						m = mi;
						parameters = n;
					}
				}
			methods[key] = ValueTuple.Create(m, parameters);
			return m;
		}

		// Calls the method if the component has it (an IEnumerator result runs as a coroutine); exceptions are logged.
		static bool Call(Component c, string name, object arg, bool withArg)
		{
			int parameters;
			MethodInfo m = FindMethod(c.GetType(), name, withArg, out parameters);
			if (m == null)
				return false;
			try
			{
				// Any called method that returns an IEnumerator, Awake and Update included, is run
				// as a coroutine here; Unity runs only some messages, such as Start, as coroutines
				// and reports an error for Update.
				IEnumerator e = m.Invoke(c, parameters == 0 ? null : new object[] { arg }) as IEnumerator;
				if (e != null && c is MonoBehaviour)
					StartCoroutine((MonoBehaviour)c, e, null);
			}
			catch (TargetInvocationException ex) { LogException(ex.InnerException); }
			catch (ArgumentException ex) { LogException(ex); }
			return true;
		}

		static void LogException(Exception e) { Debug.LogError(e.ToString()); }

		// To every MonoBehaviour of an active object (Broadcast: and of its active children).
		internal static void Send(GameObject go, string method, object arg, SendMessageOptions options, bool broadcast)
		{
			if (!SendTo(go, method, arg, broadcast) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		static bool SendTo(GameObject go, string method, object arg, bool broadcast)
		{
			bool found = false;
			if (!go.inScene || go.destroyed || !go.activeInHierarchy)
				return false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && Call(c, method, arg, arg != null))
					found = true;
			if (broadcast)
				foreach (Transform t in go.tr.children.ToArray())
					found |= SendTo(t.go, method, arg, true);
			return found;
		}

		internal static Type FindComponentType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found))
				return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (Type t in all)
					if (found == null && t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
						found = t;
			}
			types[name] = found;
			return found;
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string method, object arg)
		{
			int parameters;
			MethodInfo m = FindMethod(mb.GetType(), method, arg != null, out parameters);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + method + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try { routine = (IEnumerator)m.Invoke(mb, parameters == 0 ? null : new object[] { arg }); }
			catch (ArgumentException ex) { LogException(ex); return null; }
			return StartCoroutine(mb, routine, method);
		}

		// Runs to the first yield at once, as the engine does.
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (mb.destroyed || !mb.go.inScene || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.go.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, method = method, routine = routine };
			coroutines.Add(co);
			Resume(co);
			return co;
		}

		internal static void StopCoroutines(Component owner, string method)
		{
			foreach (Coroutine co in coroutines)
				if (ReferenceEquals(co.owner, owner) && (method == null || co.method == method))
					co.done = true;
		}

		static void Resume(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception ex)
			{
				LogException(ex);
				co.done = true;
				return;
			}
			co.wait = co.routine.Current;
			co.frame = Time.frameCount + (co.wait is WaitForEndOfFrame && !endOfFrame ? 0 : 1);
			WaitForSeconds w = co.wait as WaitForSeconds;
			if (w != null)
				co.until = Time.now + w.seconds;
		}

		static bool Ready(Coroutine co)
		{
			object y = co.wait;
			if (co.frame > Time.frameCount)
				return false;
			if (y is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (y is WaitForSeconds)
				return Time.now >= co.until - 1e-6;
			if (y is WWW)
				return ((WWW)y).isDone;
			if (y is AsyncOperation)
				return ((AsyncOperation)y).isDone;
			if (y is Coroutine)
				return ((Coroutine)y).done;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
					co.done = true;
				else if (Ready(co))
					Resume(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		// ---- the frame

		static List<Component> Live()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c.live)
						list.Add(c);
			return list;
		}

		static void Run(Action action)
		{
			try { action(); }
			catch (Exception ex) { LogException(ex); }
		}

		internal static void Step(float dt)
		{
			Time.frameCount++;
			// Not clamped: a long step gives an equally long deltaTime, whereas Unity caps it at
			// Time.maximumDeltaTime.
			Time.deltaTime = dt * Time.timeScale;
			Time.now += Time.deltaTime;
			Action action;
			for (int n = posted.Count; n > 0 && posted.TryDequeue(out action); n--)
				Run(action);
			foreach (Component c in Live())
				if (c.live && !c.started)
				{
					c.started = true;
					Call(c, "Start", null, false);
				}
			Triggers.Step();
			foreach (Component c in Live())
				if (c.live && c.started)
					Call(c, "Update", null, false);
			RunCoroutines();
			foreach (Component c in Live())
				if (c.live && c.started)
					Call(c, "LateUpdate", null, false);
			endOfFrame = true;
			RunCoroutines();
			endOfFrame = false;
			foreach (KeyValuePair<double, Object> timed in timedDestroy.FindAll(d => d.Key <= Time.now))
				Object.Destroy(timed.Value);
			timedDestroy.RemoveAll(d => d.Key <= Time.now);
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
			RunLoads();
		}

		// ---- destroy

		internal static void DestroyNow(Object o)
		{
			if (!o)
				return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			GameObject owner = GameObjectOf(o);
			if (!ReferenceEquals(owner, null) && !owner.inScene)
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
			else if (!ReferenceEquals(go, null))
				DestroyObject(go);
			else if (c is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (!ReferenceEquals(c, null))
			{
				Kill(c);
				c.go.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		static void DestroyObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				Kill(c);
			foreach (Transform t in go.tr.children.ToArray())
				DestroyObject(t.go);
			go.destroyed = true;
			objects.Remove(go);
			if (!ReferenceEquals(go.tr.parentT, null) && !go.tr.parentT.go.destroyed)
				go.tr.parentT.children.Remove(go.tr);
		}

		// OnDisable if enabled, OnDestroy if it ever woke; it counts as destroyed (null) from the start.
		static void Kill(Component c)
		{
			if (c.destroyed)
				return;
			c.destroyed = true;
			StopCoroutines(c, null);
			SendDisable(c);
			if (c.awoken)
				Call(c, "OnDestroy", null, false);
		}

		// ---- scenes and prefabs

		// A non-additive load replaces the loads still waiting in this frame.
		internal static void QueueLoad(string scene, bool additive, AsyncOperation op)
		{
			if (!additive)
			{
				foreach (Tuple<string, bool, AsyncOperation> l in loads)
					if (l.Item3 != null)
						l.Item3.isDone = true;
				loads.Clear();
			}
			loads.Add(Tuple.Create(scene, additive, op));
		}

		// Loads queued while a scene loads (e.g. additive screens from an Awake) run in the same frame.
		static void RunLoads()
		{
			for (int pass = 0; loads.Count > 0 && pass < 10; pass++)
			foreach (Tuple<string, bool, AsyncOperation> l in TakeLoads())
			{
				if (!l.Item2)
					foreach (GameObject go in objects.ToArray())
						if (ReferenceEquals(go.tr.parentT, null) && !go.keep)
							DestroyNow(go);
				if (Engine.SceneLoader != null)
					Run(() => Engine.SceneLoader(l.Item1, l.Item2));
				if (l.Item3 != null)
					l.Item3.isDone = true;
			}
		}

		static Tuple<string, bool, AsyncOperation>[] TakeLoads()
		{
			Tuple<string, bool, AsyncOperation>[] list = loads.ToArray();
			loads.Clear();
			return list;
		}

		// Built once, outside the scene: it never runs; Instantiate clones it into the scene.
		internal static GameObject Template(string path, Func<GameObject> build)
		{
			GameObject t;
			if (templates.TryGetValue(path, out t))
				return t;
			templateDepth++;
			try { t = build(); }
			finally { templateDepth--; }
			templates[path] = t;
			return t;
		}

		// The template of a prefab registered in Engine.Prefabs under path; false if there is none.
		internal static bool Prefab(string path, out GameObject template)
		{
			Func<GameObject> build;
			template = null;
			if (!Engine.Prefabs.TryGetValue(path, out build))
				return false;
			template = Template(path, build);
			return true;
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				DestroyNow(go);
			objects.Clear();
			pendingDestroy.Clear();
			timedDestroy.Clear();
			coroutines.Clear();
			loads.Clear();
			templates.Clear();
			Action action;
			while (posted.TryDequeue(out action)) { }
			suspend = templateDepth = 0;
			Time.frameCount = 0;
			Time.now = 0;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
		}
	}
}
