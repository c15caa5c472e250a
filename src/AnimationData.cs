// What a timed signal of a clip sets off (AnimationController): Skill a hit of the playing skill
// (SkillManager.OnSignal), Effect / StopEffect an effect id (EffectController.OnSignal), Sound a sound id
// (SoundController.OnSignal), Event an animation event (the method named by param gets an AnimationEvent, as the
// engine sends it to the model's object).
public enum SignalType
{
	Skill,
	Effect,
	StopEffect,
	Sound,
	Event,
}

[System.Serializable]
public class AnimationSignal
{
	public float time;		// seconds from the start of the clip
	public SignalType type;
	public string param;	// effect or sound ids, comma separated; the method name of an Event
	public int intParameter;
	public UnityEngine.Object objectReferenceParameter;
}

/// <summary>
/// One clip of a character's model (AI.aniData): its name, its length in seconds (0 keeps the engine's) and its
/// timed signals.
/// </summary>
[System.Serializable]
public class AnimationData
{
	public string aniName;
	public float length;
	public AnimationSignal[] signals = new AnimationSignal[0];
}
