/*
 * Shows just the icon whose index matches the assigned attack type's integer value.
 */
using UnityEngine;

public class UIAtkTypeIcons : MonoBehaviour {

public UISprite[] icons;

public AttackType attackType {

		set {
		
			for(int i=0; i< icons.Length; i++)
			{
					// A value outside the array's range leaves every icon hidden.
					if( i == (int) value) 
						icons[i].gameObject.SetActive(true);
					else
						icons[i].gameObject.SetActive(false);
			}			
		}
}

}
