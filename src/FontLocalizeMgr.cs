/*
 * Swaps a label's placeholder font for one matching the device language. Only fonts whose name
 * contains "Default" are replaced. The language font, or its "_front" variant, is loaded from
 * Resources once and cached in static fields.
 */
using System;
using UnityEngine;

public class FontLocalizeMgr {
    static string		currentLanguage;
    static UIFont		defaultFont;
    static UIFont		defaultFrontFont;

    public static void Localize(UILabel label) {
        if (label.font == null)
            return;

        // The language is read once, on the first label that has a font.
        if (string.IsNullOrEmpty(currentLanguage)) {
            currentLanguage = Application.systemLanguage.ToString();
            DebugLog.Print("currentLanguage : " + currentLanguage);
        }

        if (label.font.name.Contains("Default") == false)
            return;

        label.font = GetFont(label);
    }

    private static UIFont GetFont(UILabel label) {
        bool isFrontFont = label.font.name.Contains("_front");
        if (isFrontFont == false) {
            if (defaultFont == null) {
                // With the language English, this loads "font/English". If that resource is
                // missing, the first label's own font is cached instead, and later labels of that
                // kind get that font too.
                GameObject obj = Resources.Load("font/" + currentLanguage) as GameObject;
                if (obj != null)
                    defaultFont = obj.GetComponent<UIFont>();
                else
                    defaultFont = label.font;
            }

            return defaultFont;
        }

        if (defaultFrontFont == null) {
            GameObject obj = Resources.Load("font/" + currentLanguage + "_front") as GameObject;
            if (obj != null)
                defaultFrontFont = obj.GetComponent<UIFont>();
            else
                defaultFrontFont = label.font;
        }
        return defaultFrontFont;
    }
}
