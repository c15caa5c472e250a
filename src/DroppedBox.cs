using UnityEngine;

/// <summary>
/// The treasure box of "item/DroppedBox2.prefab" (a box regen, a gift box, a dying monster's drop): it flies from its
/// start to its destination in flyTime, then stays there among the round's monsters until the party breaks it. A box
/// loses 1 hp a hit (AI.GotoHitState), so hp is the number of hits it takes; BoxDie pays the gold.
/// </summary>
public class DroppedBox : MonoBehaviour
{
	public int hp;
	public float flyTime;
	public float flyHeight;		// top of the flight's arc

	private AI ai_;
	private Vector3 start_;
	private Vector3 destination_;
	private float time_;

	void Awake()
	{
		// The status sits on the AI's object, as LevelLoader gives a monster its own.
		ai_ = GetComponentInChildren<AI>();
		CharacterStatus status = ai_.gameObject.AddComponent<CharacterStatus>();
		status.maxhp = hp;
		status.hp = hp;
	}

	public void SetStartPosition(Vector3 position)
	{
		start_ = position;
		transform.position = position;
	}

	public void SetDestination(Vector3 position)
	{
		destination_ = position;
		time_ = 0f;
	}

	void Update()
	{
		time_ += Time.deltaTime;
		float t = Mathf.Clamp01(time_ / flyTime);
		transform.position = Vector3.Lerp(start_, destination_, t) + Vector3.up * (flyHeight * 4f * t * (1f - t));
		if (t < 1f)
			return;

		// Landed: from now on the party finds it and can hit it.
		LevelRoundData.instance.AddMob(ai_);
		enabled = false;
	}
}
