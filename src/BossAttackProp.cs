/*
 * Base for spawned boss props: holds the owning animation name, the target and the hit callback,
 * which are set through write-only properties and read by subclasses.
 */
using UnityEngine;

public class BossAttackProp : MonoBehaviour
{
	protected string _ownerAniName;
	protected GameObject _target;
	protected CallbackOnHitByProp _onHitCallback;


	public string OwnerAnimationName
	{ 
		set{ _ownerAniName = value; }
	}

	public GameObject Target
	{
		set{ _target = value; }
	}

	public CallbackOnHitByProp OnHitCallback
	{
		set{ _onHitCallback = value; }
	}
}
