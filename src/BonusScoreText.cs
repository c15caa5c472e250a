/*
 * Spawns a label prefab under the HUD root that follows this object; without a HUD root the
 * component removes itself, and its destruction also destroys the spawned label.
 */
using UnityEngine;

public class BonusScoreText : MonoBehaviour {

    UILabel mLabel;
    GameObject mObj;
    public UILabel uiLabel { get { return mLabel; } }

    public void Init(GameObject prefab) {

        if(null == HUDRoot.go) {
			Destroy(this);
			return;
		}

        mObj = NGUITools.AddChild(HUDRoot.go, prefab);
		mLabel = mObj.GetComponentInChildren<UILabel>();
		
		UIFollowTarget target = mObj.AddComponent<UIFollowTarget>();
		target.target = transform;
    }

	void OnDestroy() {
        if(null != mObj) {
            Destroy(mObj);
        }
	}
}
