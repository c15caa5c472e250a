using UnityEngine;

/// <summary>
/// Base of the AI's states. AI makes each state on its own child object (AddComponent by the script name in
/// AIData) and switches exactly one on at a time (AI.SetState), so a state starts switched off.
/// </summary>
public class State : MonoBehaviour
{
	protected AI _ai;
	protected AnimationController _aniCtrl;
	protected NavMeshAgent _navAgent;

	void Awake()
	{
		enabled = false;
		Init();
	}

	// Also called when a reused mob gets a new NavMeshAgent, so the references are read again.
	public virtual void Init()
	{
		_ai = transform.parent.GetComponent<AI>();
		_aniCtrl = _ai._aniCtrl;
		_navAgent = _ai.GetRootGameObject().GetComponent<NavMeshAgent>();
	}
}
