/*
 * Scrolling chat list capped at maxLines items. New lines go to the front of the grid, and once
 * the grid is full the item at index maxLines - 1 is moved to the front and reused. While the list
 * is enabled, it turns off collision on every other UI camera so only the chat takes touches, and
 * it restores them on disable.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatList : MonoBehaviour
{
	public GameObject	prefab;
	public int			maxLines = 20;
	public UICamera		rootCamera;

	UIGrid				grid_;
	UIDraggablePanel	drag_;
	List<UICamera>		cameraList_ = new List<UICamera>();	
	bool				isInit_;

	// Use this for initialization
	void Awake ()
	{
		grid_ = GetComponent<UIGrid>();
		drag_ = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}

	void Start()
	{
		isInit_ = true;
	}

	void OnEnable()
	{
		EnableCollision(false);
		// The first enable runs before Start sets isInit_, so the initial scroll is skipped.
		if (isInit_)
			grid_.ScrollTo(1f);	// 아래로 감~
	}

	void OnDisable()
	{
		EnableCollision(true);
	}

	public void Append(int usn, string msg)
	{
		GameObject item;
		// With maxLines 20, the 21st message reuses the item at index 19 instead of adding one,
		// and reactivates it in case it was hidden.
		if (grid_.GetItemCount() < maxLines)
		{
			item = grid_.AddFront(prefab);
		}
		else
		{
			item = grid_.MoveToFront(maxLines - 1);
			item.SetActive(true);
		}

		ChatListItem[] listItemArray = item.GetComponentsInChildren<ChatListItem>(true);
		foreach (ChatListItem listItem in listItemArray)
		{
			listItem.SetMessage(usn, msg);
		}

		grid_.Reposition();
		// Scrolls to the bottom only when the parent panel is shown and the user is not dragging,
		// so reading older lines is not interrupted.
		if (transform.parent.gameObject.activeSelf)
		{
			if (drag_.pressed == false)
				grid_.ScrollTo(1f);	// 아래로 감~
		}
	}

	public void AppendSystem(int usn, string msg)
	{
		GameObject item;
		if (grid_.GetItemCount() < maxLines)
		{
			item = grid_.AddFront(prefab);
		}
		else
		{
			item = grid_.MoveToFront(maxLines - 1);
			item.SetActive(true);
		}

		ChatListItem[] listItemArray = item.GetComponentsInChildren<ChatListItem>(true);
		foreach (ChatListItem listItem in listItemArray)
		{
			listItem.SetSystemMessage(usn, msg);
		}

		grid_.Reposition();
		if (transform.parent.gameObject.activeSelf)
		{
			if (drag_.pressed == false)
				grid_.ScrollTo(1f);	// 아래로 감~
		}
	}

	void EnableCollision(bool enable)
	{
		// Records only the cameras it switched off. Re-enabling later restores those and leaves
		// cameras that were already off alone, and destroyed ones are skipped. The root camera is
		// forced on.
		if (enable == false)
		{
			cameraList_.Clear();
			UICamera[]	cameraArray = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach (UICamera camera in cameraArray)
			{
				if (camera == rootCamera)
					continue;
				
				if (camera.IsCollisionEnabled())
				{
					camera.EnableCollision(false);
					cameraList_.Add(camera);
				}
			}

			rootCamera.EnableCollision(true);
		}
		else
		{
			foreach (UICamera camera in cameraList_)
			{
				if (null != camera)
				{
					camera.EnableCollision(true);
				}
			}
		}
	}
}
