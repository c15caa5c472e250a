/*
 * Hides the assigned popup object when this object receives an OnClick message.
 */
using UnityEngine;

public class ClickClosePopup : MonoBehaviour
{
	////////////////////////////////////////////////////////////////
	// public member variables
	
	public GameObject popup;


	////////////////////////////////////////////////////////////////
	// private member functions

	void OnClick ()
	{
		popup.SetActive(false);
	}
}
