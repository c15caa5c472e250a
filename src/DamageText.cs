/*
 * Spawns a HUDText from the given prefab under the shared HUD root, makes it follow this object's
 * transform, and destroys it when this component is destroyed.
 */
using UnityEngine;

public class DamageText : MonoBehaviour
{
    HUDText mText;

    public HUDText hudText { get { return mText; } }

    public void Init (GameObject prefab)
    {
        if (null == HUDRoot.go)
        {
            Destroy(this);
            return;
        }

        GameObject go = NGUITools.AddChild(HUDRoot.go, prefab);
        mText = go.GetComponentInChildren<HUDText>();
        go.AddComponent<UIFollowTarget>().target = transform;
    }

    private void OnDestroy()
    {
        if (null != mText)
            Destroy(mText.gameObject);
    }
}
