// Stands in for UnityEngine.GameObject: name, tag, layer, its components (a Transform first), SetActive with
// OnEnable/OnDisable on the subtree, AddComponent (Awake and OnEnable before it returns), messages and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform tr;
		internal bool self = true;
		internal bool inScene;  // false for prefab templates: they never run
		internal bool keep;     // DontDestroyOnLoad

		public string tag { get; set; }
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			inScene = Runtime.templateDepth == 0;
			if (inScene)
				Runtime.objects.Add(this);
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (ReferenceEquals(tr.parentT, null) || tr.parentT.go.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (self == value)
				return;
			bool was = activeInHierarchy;
			self = value;
			Runtime.ActiveChanged(this, was);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T)
					return (T)c;
			return null;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		// Depth first over this object and its children, active objects only.
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is T)
					found.Add((T)c);
			foreach (Transform child in go.tr.children)
				Collect(child.go, includeInactive, found);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// By simple class name, in every loaded assembly.
		public Component AddComponent(string className)
		{
			Type type = Runtime.FindComponentType(className);
			if (type == null)
			{
				Debug.LogError("AddComponent asking for invalid class name '" + className + "'");
				return null;
			}
			return AddComponent(type);
		}

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (Runtime.suspend == 0 && inScene && activeInHierarchy)
				Runtime.Wake(c);
			return c;
		}

		public void SendMessage(string methodName) { Runtime.Send(this, methodName, null, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value) { Runtime.Send(this, methodName, value, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, SendMessageOptions options) { Runtime.Send(this, methodName, null, options, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Runtime.Send(this, methodName, value, options, false); }
		public void BroadcastMessage(string methodName) { Runtime.Send(this, methodName, null, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Runtime.Send(this, methodName, null, options, true); }

		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// The first active scene object of that name.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Runtime.objects)
				if (go.name == name && !go.destroyed && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Runtime.objects)
				if (go.tag == tag && !go.destroyed && go.activeInHierarchy)
					found.Add(go);
			return found.ToArray();
		}

		// A scene object: its components, then (before Awake) each null public field the scene would have wired.
		internal static GameObject Build(string name, Type[] types)
		{
			GameObject go;
			Runtime.suspend++;
			try
			{
				go = new GameObject(name);
				foreach (Type t in types)
					go.AddComponent(t);
				List<Type> chain = new List<Type>(types);
				foreach (Component c in go.components.ToArray())
					Fill(c, chain, 0);
			}
			finally { Runtime.suspend--; }
			if (Runtime.suspend == 0 && go.inScene)
				Runtime.Activate(go);
			return go;
		}

		// A field of type GameObject or of a component type (not [HideInInspector]) gets a new child named after
		// the field, holding that component, wired the same way (no type twice on a path, three levels at most).
		// Strings, arrays, lists and [Serializable] classes get the empty values the engine gives them.
		static void Fill(Component c, List<Type> chain, int depth)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType;
				if (f.IsInitOnly || f.DeclaringType.Assembly == typeof(GameObject).Assembly || f.GetValue(c) != null)
					continue;
				if (t == typeof(string))
					f.SetValue(c, "");
				else if (t.IsArray)
					f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if ((t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || PlainClass(t))
					f.SetValue(c, Activator.CreateInstance(t, true));
				else if (depth < 3 && !f.IsDefined(typeof(HideInInspector), true) && !chain.Contains(t) && (t == typeof(GameObject)
					|| (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour))))
				{
					GameObject child = new GameObject(f.Name);
					child.tr.parent = c.transform;
					if (t == typeof(GameObject))
					{
						f.SetValue(c, child);
						continue;
					}
					Component n = t == typeof(Transform) ? child.tr : child.AddComponent(t);
					f.SetValue(c, n);
					chain.Add(t);
					Fill(n, chain, depth + 1);
					chain.RemoveAt(chain.Count - 1);
				}
			}
		}
	}
}
