/*
 * Places a flame hazard at a spawn point and runs its timed life. It enters state 1 after 0.5
 * seconds. After another 5.5 seconds it hides its visual object, unregisters from GimmickManager
 * and enters state 3. It removes itself 3 seconds later. GimmickManager polls IsInRange every
 * frame to hurt the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Flame : Gimmick
{
	public AudioSource audioSource_;

	//===============================================
	private GameObject CreateObject( GameObject prefab )
	{
		GameObject obj = Spawner.Spawn( prefab, Vector3.zero, Quaternion.identity );
		obj.transform.parent = this.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = prefab.transform.rotation;
		obj.transform.localScale = prefab.transform.localScale;
		return obj;
	}

	public override void CreateGimmick()
	{		
		_data.pos = GetGimmickRegenPoint(); 
		gimmickObj_.transform.position = _data.pos;
		StartCoroutine( "ReadyGimmick" );
	}

	IEnumerator ReadyGimmick()
	{
		WaitForSeconds wFs2 = new WaitForSeconds( 0.5f );
		yield return wFs2;

		this.state = 1;

		WaitForSeconds wFs3 = new WaitForSeconds( 5.5f );
		yield return wFs3;


		StartCoroutine( DestroyGimmick() );
   }


	public override bool IsInRange()
	{
		// State 3 is set once the flame has left the manager's list, so it no longer counts as a
		// hit.
		if ( this.state == 3)
			return false;

		AI player = LevelManager.instance.GetMyPlayerAI();
		// A squared distance under 2 means the player is within about 1.41 units in 3D of the
		// stored spawn position.
		return ( player.GetPosition() - this._data.pos ).sqrMagnitude < 2.0f;
	}

	
	IEnumerator DestroyGimmick()
	{
		gimmickObj_.SetActive(false);
		GimmickManager.instance.DestroyGimmick( this );
		this.state = 3;
		WaitForSeconds wFs = new WaitForSeconds( 3f );
		yield return wFs;
		Destroy( this.gameObject );
	}
}
