/*
 * Opens the chat list on click, except while time scale is zero or below.
 */
using UnityEngine;

public class ClickOpenChatList : MonoBehaviour
{
	void Awake()
	{
	}

	void OnClick()
	{
		if (Time.timeScale <= 0f)
			return;

		ChatUI.ShowList(true);
	}
}
