/*
 * Shows a message and slides every child TweenPosition across the screen; when a tween finishes,
 * the message is cleared and the panel deactivates itself.
 */
using UnityEngine;

public class LevelChangeBossPhaseUIPanel : MonoBehaviour
{
    public UILabel _messageLabel;
    public void Show(string message)
    {
        _messageLabel.text = message;
        TweenPosition[] tps = GetComponentsInChildren<TweenPosition>();
        foreach (TweenPosition tp in tps)
        {
            tp.onFinished += new UITweener.OnFinished(onFineshed);

            // Endpoints move 200 units past the screen edge on the side of their sign, with 0
            // counting as the right side: at width 1280, -5 becomes -1480.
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
        _messageLabel.text = string.Empty;
        this.gameObject.SetActive(false);
    }
}
