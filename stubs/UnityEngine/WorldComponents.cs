// Stand-in for UnityEngine's world components (no rendering, no sound, no physics): camera, renderers, light,
// particles, audio, animation, colliders, raycasts and layers.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	// A view two units high around the camera (what NGUI's UI camera shows), aspect times as wide.
	public class Camera : Behaviour
	{
		public float fov = 60f;
		public float aspect = (float)Screen.width / Screen.height;
		public RenderTexture targetTexture;

		// The first enabled camera, or null.
		public static Camera main
		{
			get
			{
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
					if (c.enabled)
						return c;
				return null;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(v.x / (2f * aspect) + 0.5f, v.y / 2f + 0.5f, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			return transform.position + transform.rotation * new Vector3((p.x - 0.5f) * 2f * aspect, (p.y - 0.5f) * 2f, p.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, 0f));
			return new Ray(origin, transform.rotation * Vector3.forward);
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
	}

	// Bounds of a unit mesh at the object's position, scaled as the object is.
	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public Material material { get { if (mat == null) mat = new Material(); return mat; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform rootBone;
	}

	public class Light : Behaviour { }

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioListener : Behaviour { }

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public float time;
		// Plain default: a clip lasts one second unless a length is set.
		public float length = 1f;
		internal bool playing;
	}

	public class AnimationEvent
	{
		public AnimationState animationState;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	// Legacy animation by clip name: a state is made on first use; a playing clip stops after its length.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
					states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public bool IsPlaying(string name) { AnimationState s; return states.TryGetValue(name, out s) && s.playing; }

		// Plays the clip from where it is (from the start once stopped) and stops the others.
		public bool Play(string name)
		{
			AnimationState s = this[name];
			foreach (AnimationState o in states.Values)
				if (o != s && o.playing) { o.playing = false; o.time = 0f; }
			s.playing = true;
			return true;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0f; } }

		public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0f; }

		void Update()
		{
			foreach (AnimationState s in states.Values)
			{
				if (!s.playing)
					continue;
				s.time += Time.deltaTime;
				if (s.time >= s.length) { s.playing = false; s.time = 0f; }
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider { }

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float height = 2f;
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	// There is nothing to hit.
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { hit = new RaycastHit(); return false; }
	}

	// Fixed layer numbers: the ground is 9 and the UI 10 in the code (1 << 9 raycasts, FindCameraForLayer(10)).
	public struct LayerMask
	{
		public static int NameToLayer(string name)
		{
			switch (name)
			{
				case "Default": return 0;
				case "Character": return 8;
				case "Ground": return 9;
				case "UI": return 10;
				case "Monster": return 11;
			}
			return -1;
		}
	}
}
