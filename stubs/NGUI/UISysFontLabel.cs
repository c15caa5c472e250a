// Stands in for the third-party system-font label (UISysFontLabel), a UIWidget showing Text in the device font.
public class UISysFontLabel : UIWidget
{
	public string Text = "";
}
