/*
 * Restarts the hit animation on activation, and falls back to "hit01" when no "hit" clip exists.
 */
using UnityEngine;

public class BoxHit : Hit 
{
	void OnEnable()
	{
	    _aniCtrl.Stop();
		if(_aniCtrl.IsExist("hit"))
			_aniCtrl.Play("hit");
		else
			_aniCtrl.Play("hit01");
	}
}
