using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays a character's clips (on the model, next to its Animation and AudioSource) and fires the timed signals of
/// the playing clip, read from the character's AI.aniData: Skill signals go to SkillManager.OnSignal (the last one
/// of the clip as the last hit), Effect / StopEffect to EffectController.OnSignal, Sound to SoundController.OnSignal,
/// Event as an animation event to the model's object (AnimationEventListener).
/// </summary>
public class AnimationController : MonoBehaviour
{
	Animation anim_;
	AnimationData[] aniData_;
	SkillManager skillManager_;
	EffectController effectController_;
	SoundController soundController_;
	List<string> playedEffects_ = new List<string>();

	string current_;		// the clip whose signals are followed
	float signalTime_;		// signals up to this time have fired
	bool loop_;				// PlayWithCheckLoop: replayed when it ends
	bool advancing_;

	// Read once the character is put together (its AI part sits next to the model).
	void Init()
	{
		if (null != anim_ && null != skillManager_)
			return;

		anim_ = GetComponentInChildren<Animation>();

		// The character root is the nearest parent that holds the SkillManager (the AI prefab sits under it).
		Transform root = transform;
		while (null != root.parent && null == root.GetComponentInChildren<SkillManager>())
			root = root.parent;

		skillManager_ = root.GetComponentInChildren<SkillManager>();
		effectController_ = root.GetComponentInChildren<EffectController>();
		soundController_ = root.GetComponentInChildren<SoundController>();

		AI ai = root.GetComponentInChildren<AI>();
		aniData_ = (null != ai && null != ai.aniData) ? ai.aniData : new AnimationData[0];
		foreach (AnimationData data in aniData_)
		{
			if (data.length > 0f)
				anim_[data.aniName].length = data.length;
		}
	}

	void Start()
	{
		Init();
	}

	// Plays the clip from its start; one already playing goes on unless bRestart is set.
	public void Play(string ani, bool bRestart = false)
	{
		Init();
		loop_ = false;
		if (!bRestart && anim_.IsPlaying(ani))
			return;

		anim_[ani].time = 0f;
		anim_.Play(ani);
		current_ = ani;
		signalTime_ = -1f;
	}

	// Plays the clip over and over until another clip is played or Stop is called.
	public void PlayWithCheckLoop(string ani, bool bRestart = false)
	{
		Play(ani, bRestart);
		loop_ = true;
	}

	public void Stop()
	{
		Init();
		anim_.Stop();
		current_ = null;
		loop_ = false;
	}

	public bool IsPlaying(string ani)
	{
		Init();
		// The clip's signals are brought up to date first, so a clip that has just ended fires its last
		// signals before anyone learns that it ended.
		Advance();
		return anim_.IsPlaying(ani);
	}

	public bool IsExist(string ani)
	{
		return null != GetData(ani);
	}

	public void SendEffectSignal(string id)
	{
		Init();
		if (null == effectController_)
			return;
		if (!playedEffects_.Contains(id))
			playedEffects_.Add(id);
		effectController_.OnSignal(id, true);
	}

	public void SendEffectStopSignal(string id)
	{
		Init();
		if (null == effectController_)
			return;
		effectController_.OnSignal(id, false);
	}

	public void SendSoundSignal(string id)
	{
		Init();
		if (null == soundController_)
			return;
		soundController_.OnSignal(id);
	}

	public void StopAllEffects()
	{
		Init();
		if (null == effectController_)
			return;
		foreach (string id in playedEffects_)
			effectController_.OnSignal(id, false);
	}

	// The time in seconds of the clip's first signal of that type (0 when it has none).
	public float GetFirstSignalFrame(string aniName, SignalType type)
	{
		AnimationData data = GetData(aniName);
		if (null == data)
			return 0f;

		float first = float.PositiveInfinity;
		foreach (AnimationSignal signal in data.signals)
		{
			if (signal.type == type && signal.time < first)
				first = signal.time;
		}
		return float.IsPositiveInfinity(first) ? 0f : first;
	}

	AnimationData GetData(string ani)
	{
		Init();
		foreach (AnimationData data in aniData_)
		{
			if (data.aniName == ani)
				return data;
		}
		return null;
	}

	void Update()
	{
		Advance();
	}

	void Advance()
	{
		if (null == current_ || advancing_)
			return;

		advancing_ = true;
		string ani = current_;
		bool playing = anim_.IsPlaying(ani);
		// A clip that has ended fires the signals it had left.
		float time = playing ? anim_[ani].time : float.PositiveInfinity;
		float from = signalTime_;
		signalTime_ = time;
		try
		{
			FireSignals(ani, from, time);
		}
		finally
		{
			advancing_ = false;
		}

		// A signal may have started or stopped a clip.
		if (current_ != ani || playing)
			return;

		if (loop_)
		{
			anim_[ani].time = 0f;
			anim_.Play(ani);
			signalTime_ = -1f;
		}
		else
			current_ = null;
	}

	void FireSignals(string ani, float from, float to)
	{
		AnimationData data = GetData(ani);
		if (null == data)
			return;

		foreach (AnimationSignal signal in data.signals)
		{
			if (signal.time <= from || signal.time > to)
				continue;

			switch (signal.type)
			{
			case SignalType.Skill:
				if (null != skillManager_)
					skillManager_.OnSignal(signal.param, signal.time == LastSkillTime(data));
				break;
			case SignalType.Effect:
				SendEffectSignal(signal.param);
				break;
			case SignalType.StopEffect:
				SendEffectStopSignal(signal.param);
				break;
			case SignalType.Sound:
				SendSoundSignal(signal.param);
				break;
			case SignalType.Event:
				AnimationEvent evt = new AnimationEvent();
				evt.animationState = anim_[ani];
				evt.intParameter = signal.intParameter;
				evt.objectReferenceParameter = signal.objectReferenceParameter;
				anim_.gameObject.SendMessage(signal.param, evt, SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
	}

	// The time of the clip's last Skill signal: that hit ends the skill.
	static float LastSkillTime(AnimationData data)
	{
		float lastSkill = float.NegativeInfinity;
		foreach (AnimationSignal signal in data.signals)
		{
			if (signal.type == SignalType.Skill && signal.time > lastSkill)
				lastSkill = signal.time;
		}
		return lastSkill;
	}
}
