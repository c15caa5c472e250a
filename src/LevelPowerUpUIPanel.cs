/*
 * Slides each child TweenPosition from off-screen to off-screen, and deactivates the panel when a
 * tween finishes.
 */
using UnityEngine;

public class LevelPowerUpUIPanel : MonoBehaviour
{
    void Start()
    {
    }

    public void Show()
    {
        TweenPosition[] tps = GetComponentsInChildren<TweenPosition>();
        foreach(TweenPosition tp in tps)
        {
            tp.onFinished += new UITweener.OnFinished(onFineshed);

            // Each endpoint keeps its side by sign and lands 200 units past the screen edge; an x
            // of 0 counts as the right side.
            if (tp.from.x < 0)
                tp.from.x = -Screen.width - 200.0f;
            else
                tp.from.x = Screen.width + 200.0f;

            if (tp.to.x < 0)
                tp.to.x = -Screen.width - 200.0f;
            else
                tp.to.x = Screen.width + 200.0f;

            tp.Reset();
            tp.Play(true);
        }
    }

    private void onFineshed(UITweener tween)
    {
        this.gameObject.SetActive(false);
    }
}
