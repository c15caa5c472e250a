/*
 * A scrolling rank list that receives lists and scroll positions by SendMessage. Each frame it
 * asks the main object for the previous or next page when the panel is dragged past either end.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurvivorRankList : MonoBehaviour {

	public GameObject prefab;
	public GameObject main;

	UIPanel panel_;

	/// <summary>
	/// The panel's starting y, which the overscroll thresholds are measured from.
	/// </summary>
	float initialY_;

	void Start () {
		panel_ = NGUITools.FindInParents<UIPanel>(gameObject);
		initialY_ = panel_.transform.localPosition.y;
	}

	void Update() {
		UICustomGrid grid = GetComponent<UICustomGrid>();
		if (null == grid) {
			return;
		}

		int count = grid.GetItemCount();
		if (0 == count) {
			return;
		}

		// Dragging 80 units below the start requests the previous page. The next page needs the
		// panel past the content end (66 per row, minus 282, plus 80): with 50 rows that is
		// initialY_ + 3098.
		if (initialY_ - 80f >= panel_.transform.localPosition.y) {
			main.SendMessage ("SendRequestPrevPage", SendMessageOptions.DontRequireReceiver);
		} else if (initialY_ + (66f * count) - 282.0f + 80.0f <= panel_.transform.localPosition.y) {
			if (count < 50) {
				return;
			}

			main.SendMessage ("SendRequestNextPage", SendMessageOptions.DontRequireReceiver);
		}
	}

	void UpdateList(List<object> rankList) {
		// An empty list leaves the current rows in place.
		if(rankList.Count == 0){
			return;
		}

		GetComponent<UICustomGrid>().SetDataList(prefab, rankList);
		GetComponent<UICustomGrid>().repositionNow = true;
	}

	void ScrollTo(float delta){
		GetComponent<UICustomGrid>().ScrollTo(delta); 
	}

	void ClearList(){
		GetComponent<UICustomGrid>().Clear();
	}
}
