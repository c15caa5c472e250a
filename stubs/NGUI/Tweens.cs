// Stands in for NGUI 2.x tweens: UITweener (plays while enabled, from Time.deltaTime), TweenPosition, TweenAlpha,
// TweenScale. A tween waits `delay` seconds, runs `duration` seconds once, then turns itself off and calls onFinished.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public OnFinished onFinished;
	// The prefab's "when finished" message: callWhenFinished sent to eventReceiver.
	public GameObject eventReceiver;
	public string callWhenFinished;
	public float duration = 1f;
	public float delay = 0f;

	float time_;
	bool forward_ = true;

	// Back to the start (of the current direction), playing again.
	public void Reset()
	{
		enabled = true;
		time_ = 0f;
		Sample(forward_ ? 0f : 1f);
	}

	// Plays from→to (forward) or to→from.
	public void Play(bool forward)
	{
		forward_ = forward;
		enabled = true;
	}

	protected void Update()
	{
		time_ += Time.deltaTime;
		if (time_ < delay)
			return;
		float factor = duration > 0f ? Mathf.Clamp((time_ - delay) / duration, 0f, 1f) : 1f;
		Sample(forward_ ? factor : 1f - factor);
		if (factor < 1f)
			return;
		enabled = false;
		if (onFinished != null)
			onFinished(this);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
	}

	// Puts the tweened value at factor (0 = from, 1 = to). Not abstract, so a scene field of this type can be filled.
	protected virtual void Sample(float factor)
	{
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}
