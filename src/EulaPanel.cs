using UnityEngine;

/// <summary>
/// The terms panel of the title, shown on the first sign-in. Its agree button leads to
/// TitleMain.ShowKakaoLoginButtons, which hides the panel (a ClickMessageToParent in the scene).
/// </summary>
public class EulaPanel : MonoBehaviour
{
}
