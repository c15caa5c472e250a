/*
 * Shows the latest chat line briefly. Each message refreshes the inner item, activates the object
 * and restarts a 7-second timer, and Update hides the object when the timer runs out.
 */
using UnityEngine;

public class ChatPreview : MonoBehaviour
{
	public ChatListItem	chatListItem;
	float				hideTimeout_;

	// Use this for initialization
	void Start ()
	{
		gameObject.SetActive(false);
	}
	
	public void SetMessage(int usn, string msg)
	{
		chatListItem.SetMessage(usn, msg);
		gameObject.SetActive(true);
		hideTimeout_ = 7f;
	}

	public void SetSystemMessage(int usn, string msg)
	{
		chatListItem.SetSystemMessage(usn, msg);
		gameObject.SetActive(true);
		hideTimeout_ = 7f;
	}

	// Update is called once per frame
	void Update ()
	{
		if (hideTimeout_ > 0f)
		{
			hideTimeout_ -= Time.deltaTime;
			if (hideTimeout_ <= 0f)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
