/*
 * On click, refreshes the remaining experience-boost time and shows it in a localized tooltip to
 * the right of the icon.
 */
using UnityEngine;

public class ExpBoostIcon : MonoBehaviour {

    void OnClick() 
    {
        int timeLeft = TimerManager.instance.UpdateExpBoostTimer();
        string desc = string.Format(Localization.Localize("LOBBY25"), TimerManager.GetShortKoreanTimeString(timeLeft));
        // UpperLeft with a size of 60 shifts the tooltip 60 units right of the icon's position.
        TooltipUI.Show(Localization.Localize("LOBBY24"), desc, 
                       transform.position.x, transform.position.y, 60.0f, TextAnchor.UpperLeft);
    }
}
