/*
 * Runs one prop through warning, activation and cleanup. Awake hides the attack object and the end
 * effect and shows the warning; Start waits _activeTime, then ActiveProp picks the behaviour by
 * _propType. Normal checks for a hit at once, Fall drops the attack object in Update and checks on
 * landing, and Wide and Warning only show effects. Each type ends by destroying the prop after a
 * delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossAttackPropSingle : BossAttackProp
{
	/* 어떤 이벤트 ( 액션 ) 이 발생할지 결정하는 변수 */
	public enum PropType
	{
		Normal,
		Fall,
		Wide,
		Warning
	}
	public PropType _propType;


	public float _activeTime;
	public GameObject _attackObj;
	public GameObject _warningEffect;
	public GameObject _fallingEndEffect;
	
	public AudioSource	_audioSource;

	public float _attackRadius;

	private bool _showGizmo = false;
	private bool _doUpdate = false;



	void Awake ()
	{
		// 시작할 때 비활성화 시킴.
		if(_attackObj != null)
			_attackObj.SetActive(false);

		if(_fallingEndEffect != null)
			_fallingEndEffect.SetActive(false);

		if(_warningEffect != null)
			_warningEffect.SetActive(true);
	}


	IEnumerator Start()
	{
		yield return new WaitForSeconds(_activeTime);

		ActiveProp();
	}


	void Update()
	{
		// Only the falling prop sets this flag, so Update does nothing for the other types.
		if(_doUpdate == false)
			return;

		if(_propType == PropType.Fall)
			UpdatePosition();
	}
	
	void UpdatePosition()
	{
		Vector3 	position = _attackObj.transform.position;

		// The fall ends once the attack object reaches world height 0 or below.
		if(position.y <= 0)
		{
			OnFinishFallingProp();
		}
		else
		{
			// The object moves 0.25 per frame at 60 fps, which is 15 units a second, so a 10 unit
			// drop lands in about two thirds of a second.
			position.y = position.y - (0.25f * Time.deltaTime * 60.0f);

			_attackObj.transform.position = position;
			_attackObj.transform.rotation = Quaternion.LookRotation(new Vector3(0.0f, 0.2f, 0.0f));
		}
	}


	void ActiveProp()
	{
		switch(_propType)
		{
		case PropType.Normal :
			ActiveNormalProp();
			break;
		case PropType.Fall :
			ActiveFallingProp();
			break;
		case PropType.Wide :
			ActiveWideProp();
			break;
		case PropType.Warning :
			ActiveWarningProp();
			break;
		}
	}

	void ActiveNormalProp()
	{
		_attackObj.SetActive(true);

		AudioManager.PlaySFX(_audioSource);

		if(_warningEffect != null)
		{
			_warningEffect.SetActive(false);
			
			NgObject.RemoveAllChildObject(_warningEffect, true);
		}

		// The hit test is skipped when there is no target.
		if(_target != null)
			CheckHitRadius();

		StartCoroutine(DestroyProp(3.0f));
	}

	void ActiveFallingProp()
	{
		_attackObj.SetActive(true);
		
		AudioManager.PlaySFX(_audioSource);

		Vector3 position = _attackObj.transform.position;
		// Raised 10 units so that Update can drop it back down.
		position.y += 10.0f;
		_attackObj.transform.position = position;
			
		_doUpdate = true;
	}
	
	void ActiveWideProp()
	{
		_attackObj.SetActive(true);

		AudioManager.PlaySFX(_audioSource);

		StartCoroutine(DestroyProp(3.0f));
	}
	
	void ActiveWarningProp()
	{
		_warningEffect.SetActive(true);

		StartCoroutine(DestroyProp(3.0f));
	}
	

	void OnFinishFallingProp()
	{
		_doUpdate = false;

		if(_target != null)
			CheckHitRadius();
		
		// The Fall type needs both _warningEffect and _fallingEndEffect to be assigned.
		_attackObj.SetActive(false);
		_warningEffect.SetActive(false);
		
		_fallingEndEffect.SetActive(true);

		StartCoroutine(DestroyProp(2.0f));
	}

	IEnumerator DestroyProp(float delayTime)
	{
		// A zero or negative delay destroys the prop without waiting.
		if(delayTime > 0.0f)
		{
			yield return new WaitForSeconds(delayTime);
		}

		Destroy(this.gameObject);
	}


	private void CheckHitRadius()
	{
		NavMeshAgent navMashAgent = _target.GetComponentInChildren<NavMeshAgent>();
		if(navMashAgent == null)
		{
			return;
		}
		
		// Distance is measured from the prop's own position, not from the attack object. A hit
		// counts when the distance is below _attackRadius plus the agent radius.
		float dist = Vector3.Distance(_target.transform.position, transform.position);
		
		if(dist < _attackRadius + navMashAgent.radius)
		{
			if(_onHitCallback != null)
				_onHitCallback(_ownerAniName, _target);
		}
	}
}
