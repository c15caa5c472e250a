using UnityEngine;

/// <summary>
/// The project's text entry (nickname): a UIInput.
/// </summary>
public class UICustomInput : UIInput
{
}
