using UnityEngine;
using System.Collections;

/// <summary>
/// Plays an effect prefab under this object after delay seconds. The instance is made on the first play (the prefab
/// may be set after AddComponent) and shown again on later plays; Stop hides it.
/// </summary>
public class CustomEffectComponent : MonoBehaviour
{
	public GameObject prefab;
	public float delay;
	public bool autoPlay;

	GameObject instance_;

	void OnEnable()
	{
		if (autoPlay)
			Play();
	}

	public void Play()
	{
		StopCoroutine("PlayRoutine");
		StartCoroutine("PlayRoutine");
	}

	public void Stop()
	{
		StopCoroutine("PlayRoutine");
		if (null != instance_)
			instance_.SetActive(false);
	}

	IEnumerator PlayRoutine()
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);

		if (null == prefab)
			yield break;

		if (null == instance_)
		{
			instance_ = Instantiate(prefab) as GameObject;
			instance_.transform.parent = transform;
			instance_.transform.localPosition = Vector3.zero;
			instance_.transform.localRotation = Quaternion.identity;
		}

		// Hidden and shown again, so the effect starts over.
		instance_.SetActive(false);
		instance_.SetActive(true);
	}
}
