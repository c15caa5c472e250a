/*
 * Builds an HP bar from a prefab under the shared HUD root and keeps it following this object. A
 * warning sprite is found through its TweenAlpha and is toggled with ShowWarning, starting hidden.
 */
using UnityEngine;

public class HPBar : MonoBehaviour
{
    UISlider    mSlider;
    UISprite    mWarning;

    public UISlider uiSlider { get { return mSlider; } }

    public void Init(GameObject prefab)
    {
        // Without a HUD root the component removes itself and creates nothing.
        if (null == HUDRoot.go)
        {
            Destroy(this);
            return;
        }

        GameObject go = NGUITools.AddChild(HUDRoot.go, prefab);
        mSlider = go.GetComponentInChildren<UISlider>();

        TweenAlpha tme = go.GetComponentInChildren<TweenAlpha>();
        if(null != tme)
        {
            mWarning = tme.GetComponent<UISprite>();
        }

        go.AddComponent<UIFollowTarget>().target = transform;
        ShowWarning(false);
    }

    private void OnDestroy()
    {
        if (null != mSlider)
            Destroy(mSlider.gameObject);

        if(null != mWarning)
        {
            Destroy(mWarning.gameObject);
        }
    }

    /// <summary>
    /// On, the alpha tween runs and the sprite starts at full alpha; off, the tween stops and alpha
    /// is 0.
    /// </summary>
    public void ShowWarning(bool show)
    {
        if(null != mWarning)
        {
            TweenAlpha tme = mWarning.GetComponent<TweenAlpha>();
            tme.enabled = show;
            mWarning.alpha = show ? 1.0f : 0.0f;
        }
    }
}
