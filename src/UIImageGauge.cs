using UnityEngine;

/// <summary>
/// A row of images (grade stars, life keys): its children, of which the first n are shown.
/// </summary>
public class UIImageGauge : MonoBehaviour
{
	public void SetCount(int n)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(i < n);
		}
	}
}
