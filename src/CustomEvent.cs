using System.Collections;

/// <summary>
/// An event sent through EventManager: listeners registered under type get it by SendMessage.
/// </summary>
public class CustomEvent
{
	public string type;
	public Hashtable arguments = new Hashtable();

	public CustomEvent(string type)
	{
		this.type = type;
	}
}
