using UnityEngine;

/// <summary>
/// The own-character list of the Manage screen. Back needs nothing from it, as from ManageCharacterList.
/// </summary>
public class MyCharacterList : MonoBehaviour
{
	void OnBack()
	{
	}
}
