// Stands in for NGUI 2.x scroll lists: UIGrid (lays out its children; Clear, ClearImmediate, ScrollTo, AddFront,
// MoveToFront and GetItemCount are the project's additions), UIDraggablePanel (moved by drags and scrolls; nothing is
// drawn), UIDragPanelContents.
using System.Collections.Generic;
using UnityEngine;

// The items are the grid's children, in child order. Cell i sits at column i % maxPerLine, row i / maxPerLine
// (maxPerLine 0: all in one row), cellWidth/cellHeight apart.
public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Set to lay the children out again in the next frame.
	public bool repositionNow = false;

	protected void Start()
	{
		Reposition();
	}

	protected void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, t.localPosition.z);
		}
	}

	public int GetItemCount()
	{
		return transform.childCount;
	}

	// Destroys every item at the end of the frame (they still count until then).
	public void Clear()
	{
		NgObject.RemoveAllChildObject(gameObject, false);
	}

	public void ClearImmediate()
	{
		NgObject.RemoveAllChildObject(gameObject, true);
	}

	// Scrolls the list to a fraction of its length (0 = top, 1 = bottom): the draggable panel above it moves there.
	public void ScrollTo(float amount)
	{
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (panel != null)
			panel.ScrollTo(amount);
	}

	// A new item from prefab, made the first one.
	public GameObject AddFront(GameObject prefab)
	{
		GameObject item = NGUITools.AddChild(gameObject, prefab);
		MoveToFront(transform.childCount - 1);
		return item;
	}

	// Makes the item at index the first one and returns it.
	public GameObject MoveToFront(int index)
	{
		Transform item = transform.GetChild(index);
		List<Transform> order = new List<Transform>();
		order.Add(item);
		for (int i = 0; i < transform.childCount; i++)
		{
			if (i != index)
				order.Add(transform.GetChild(i));
		}
		SetOrder(order);
		return item.gameObject;
	}

	// Puts the children in the given order: each is taken out and put back, which adds it after the others.
	protected void SetOrder(List<Transform> order)
	{
		foreach (Transform t in order)
		{
			Vector3 pos = t.localPosition;
			Quaternion rot = t.localRotation;
			Vector3 scale = t.localScale;
			t.parent = null;
			t.parent = transform;
			t.localPosition = pos;
			t.localRotation = rot;
			t.localScale = scale;
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	// True while a finger is down on the panel's contents.
	public bool pressed;

	HashSet<Transform> shown_ = new HashSet<Transform>();

	// Where the panel rests with its contents at the start (taken when it starts), and whether a drag moved it since.
	Vector3 rest_;
	bool hasRest_, dragged_;

	protected void Start()
	{
		Rest();
	}

	Vector3 Rest()
	{
		if (!hasRest_)
		{
			rest_ = transform.localPosition;
			hasRest_ = true;
		}
		return rest_;
	}

	// The contents dragged by delta: the panel moves with them (a list's panel goes up as its rows are pulled up),
	// past their ends too while the finger is down.
	public void Drag(Vector2 delta)
	{
		Rest();
		transform.localPosition += new Vector3(delta.x, delta.y, 0f);
		dragged_ = true;
	}

	// How far the contents scroll: the rows of its grids (maxPerLine items a row, cellHeight apart) beyond the
	// height of its clipping panel's view.
	public float ScrollLength()
	{
		float length = 0f;
		foreach (UIGrid grid in GetComponentsInChildren<UIGrid>())
		{
			if (grid.maxPerLine > 0)
				length = Mathf.Max(length, (grid.GetItemCount() + grid.maxPerLine - 1) / grid.maxPerLine * grid.cellHeight);
		}
		UIPanel panel = GetComponent<UIPanel>();
		return Mathf.Max(0f, length - (panel != null ? panel.clipRange.w : 0f));
	}

	// Moves to a fraction of the contents (0 = the start, 1 = the end).
	public void ScrollTo(float amount)
	{
		Vector3 rest = Rest();
		transform.localPosition = new Vector3(rest.x, rest.y + amount * ScrollLength(), rest.z);
	}

	// Scrolls back to the start.
	public void ResetPosition()
	{
		ScrollTo(0f);
	}

	// The rows of the lists in this panel (the children of its grids) come into view: nothing is drawn, so the view
	// holds them all. Each row is told OnVisible(true) once, in the frame it first shows (the rows fill their labels).
	protected void LateUpdate()
	{
		HashSet<Transform> shown = new HashSet<Transform>();
		foreach (UIGrid grid in GetComponentsInChildren<UIGrid>())
		{
			for (int i = 0; i < grid.transform.childCount; i++)
			{
				Transform row = grid.transform.GetChild(i);
				if (!row.gameObject.activeInHierarchy)
					continue;
				shown.Add(row);
				if (!shown_.Contains(row))
					row.SendMessage("OnVisible", true, SendMessageOptions.DontRequireReceiver);
			}
		}
		shown_ = shown;

		// Let go after a drag, the contents spring back within their ends.
		if (dragged_ && !pressed)
		{
			dragged_ = false;
			Vector3 pos = transform.localPosition;
			transform.localPosition = new Vector3(pos.x, Mathf.Clamp(pos.y, rest_.y, rest_.y + ScrollLength()), pos.z);
		}
	}
}

// On a list item: a press on it is a press on the draggable panel above it.
public class UIDragPanelContents : MonoBehaviour
{
	void OnPress(bool isPressed)
	{
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (panel != null)
			panel.pressed = isPressed;
	}

	// A drag on it moves the draggable panel above it.
	void OnDrag(Vector2 delta)
	{
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (panel != null)
			panel.Drag(delta);
	}
}
