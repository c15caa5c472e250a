using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid built from a data list: one copy of the prefab per data item, each told its item by SetData.
/// </summary>
public class UICustomGrid : UIGrid
{
	List<object> dataList_ = new List<object>();
	List<GameObject> itemList_ = new List<GameObject>();

	/// <summary>
	/// Replaces the items with one per entry of list, in list order.
	/// </summary>
	public void SetDataList(GameObject prefab, List<object> list)
	{
		ClearImmediate();
		dataList_.Clear();
		itemList_.Clear();
		foreach (object data in list)
		{
			GameObject item = NGUITools.AddChild(gameObject, prefab);
			item.SendMessage("SetData", data);
			dataList_.Add(data);
			itemList_.Add(item);
		}
		Reposition();
	}

	/// <summary>
	/// Puts the items in the order of their data under comparison.
	/// </summary>
	public void Sort(Comparison<object> comparison)
	{
		List<int> indexList = new List<int>();
		for (int i = 0; i < dataList_.Count; i++)
		{
			indexList.Add(i);
		}
		indexList.Sort(delegate(int a, int b) { return comparison(dataList_[a], dataList_[b]); });

		List<object> dataList = new List<object>();
		List<GameObject> itemList = new List<GameObject>();
		List<Transform> order = new List<Transform>();
		foreach (int i in indexList)
		{
			dataList.Add(dataList_[i]);
			itemList.Add(itemList_[i]);
			order.Add(itemList_[i].transform);
		}
		dataList_ = dataList;
		itemList_ = itemList;
		SetOrder(order);
		Reposition();
	}

	public GameObject GetItem(int index)
	{
		return transform.GetChild(index).gameObject;
	}

	/// <summary>
	/// Removes the item made for data (destroyed at the end of the frame); the rest close up in the next frame. Data
	/// the grid has no item for removes nothing.
	/// </summary>
	public void DeleteObject(object data)
	{
		int index = dataList_.IndexOf(data);
		if (index < 0)
			return;
		Destroy(itemList_[index]);
		dataList_.RemoveAt(index);
		itemList_.RemoveAt(index);
		repositionNow = true;
	}

	public void ResetScrollPosition()
	{
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (panel != null)
		{
			panel.ResetPosition();
		}
	}
}
