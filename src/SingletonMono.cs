using UnityEngine;

/// <summary>
/// A component found in the scene or created on first use, kept across level loads.
/// </summary>
public abstract class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance_;

	public static T Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = FindObjectOfType(typeof(T)) as T;
				if (instance_ == null)
					instance_ = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(instance_.gameObject);
			}
			return instance_;
		}
	}

	public static bool IsCreated()
	{
		return instance_ != null || FindObjectOfType(typeof(T)) != null;
	}
}

/// <summary>
/// As SingletonMono, but the object dies with its scene ("Destory" as the callers spell it).
/// </summary>
public abstract class SingletonMono_DestoryType<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance_;

	public static T Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = FindObjectOfType(typeof(T)) as T;
				if (instance_ == null)
					instance_ = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance_;
		}
	}
}
