// Stands in for UnityEngine.Object: names, "a destroyed object equals null", deferred Destroy (at the frame's end,
// or after some seconds), FindObject(s)OfType over the active scene objects, DontDestroyOnLoad and Instantiate (a deep
// copy of a GameObject hierarchy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original)
		{
			GameObject go = Runtime.GameObjectOf(original);
			if (ReferenceEquals(go, null))
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			return Clone(original, go, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, Runtime.GameObjectOf(original), position, rotation);
		}

		// Deferred to the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj && !Runtime.pendingDestroy.Contains(obj))
				Runtime.pendingDestroy.Add(obj);
		}

		// Deferred until t seconds of game time have passed.
		public static void Destroy(Object obj, float t)
		{
			Runtime.timedDestroy.Add(new KeyValuePair<double, Object>(Time.now + t, obj));
		}

		public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = Runtime.GameObjectOf(target);
			if (go)
				go.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		// Active scene objects only; the array's runtime type is type[].
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Runtime.objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		// The hierarchy is copied without running anything, the fields are copied (references into the copied
		// hierarchy now point at the copies), then Awake/OnEnable run on the clone. Returns the copy of original.
		internal static Object Clone(Object original, GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform))
					CopyFields(p.Key, p.Value, map, 0);
			root.name = source.name + "(Clone)";
			root.tr.lp = position;
			root.tr.lr = rotation;
			if (root.inScene)
				Runtime.Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.self = source.self;
			map[source] = go;
			map[source.tr] = go.tr;
			go.tr.lp = source.tr.lp;
			go.tr.lr = source.tr.lr;
			go.tr.ls = source.tr.ls;
			if (!ReferenceEquals(parent, null))
			{
				go.tr.parentT = parent;
				parent.children.Add(go.tr);
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				map[c] = n;
				if (c is Behaviour)
					((Behaviour)n).on = ((Behaviour)c).on;
			}
			foreach (Transform t in source.tr.children)
				if (!t.go.destroyed)
					CloneTree(t.go, go.tr, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in CopiedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();

		// The fields CopyFields copies, the most derived type's first; found once per type.
		static FieldInfo[] CopiedFields(Type type)
		{
			FieldInfo[] fields;
			if (copiedFields.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || t.Assembly == typeof(Object).Assembly) && Serialized(f.FieldType))
						list.Add(f);
			fields = list.ToArray();
			copiedFields[type] = fields;
			return fields;
		}

		// What the engine keeps of a script: public fields (every field of the stand-ins' own components) of plain
		// values, objects, one-dimensional arrays, lists and [Serializable] classes.
		internal static bool Serialized(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serialized(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || PlainClass(t);
		}

		internal static bool PlainClass(Type t)
		{
			return t.IsClass && t.IsSerializable && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t)
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			Object o = v as Object;
			Object copied;
			if (!ReferenceEquals(o, null))
				return map.TryGetValue(o, out copied) ? copied : o;
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			IList list = v as IList;
			if (list != null)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list)
					n.Add(CopyValue(e, map, depth));
				return n;
			}
			if (depth >= 7)
				return null;
			object copy = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
