// Stands in for the small SDK names src/ uses: Partytrack (install tracking), SampleWebView (web view plugin),
// NcCurveAnimation and NgObject (effects package).
using UnityEngine;

public static class Partytrack
{
	// Starts install tracking: there is nothing to report to.
	public static void start(int appId, string appKey)
	{
	}
}

// A web view over the game screen: with no screen, it logs what it would show.
public class SampleWebView : MonoBehaviour
{
	public void LoadUrl(string url)
	{
		Debug.Log("SampleWebView.LoadUrl " + url);
	}

	public void Hide()
	{
		Debug.Log("SampleWebView.Hide");
	}
}

public class NcCurveAnimation : MonoBehaviour
{
}

public static class NgObject
{
	// Destroys every child of parent, at once (immediate) or at the end of the frame.
	public static void RemoveAllChildObject(GameObject parent, bool immediate)
	{
		Transform t = parent.transform;
		for (int i = t.childCount - 1; i >= 0; i--)
		{
			if (immediate)
				Object.DestroyImmediate(t.GetChild(i).gameObject);
			else
				Object.Destroy(t.GetChild(i).gameObject);
		}
	}
}
