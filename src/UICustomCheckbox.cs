using UnityEngine;

/// <summary>
/// The project's checkbox: a UICheckbox (OnActivate to its object, radio groups); screens look it up by this name.
/// </summary>
public class UICustomCheckbox : UICheckbox
{
}
