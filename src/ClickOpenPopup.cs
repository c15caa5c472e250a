/*
 * Shows the assigned popup object when this object receives an OnClick message.
 */
using UnityEngine;

public class ClickOpenPopup : MonoBehaviour
{
	////////////////////////////////////////////////////////////////
	// public member variables
	
	public GameObject popup;


	////////////////////////////////////////////////////////////////
	// private member functions

	void OnClick ()
	{
		popup.SetActive(true);
	}
}
