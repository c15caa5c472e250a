/// <summary>
/// The current event popups; null while there is none (the lobby then hides the event button).
/// No reply in src names an event list, so nothing fills it yet.
/// </summary>
public class EventPopupManager
{
	private EventPopupData[] eventPopupData_;

	public EventPopupData[] GetEventPopupData()
	{
		return eventPopupData_;
	}
}

public class EventPopupData
{
	public string title;
	public string webUrl;
	public string text;
}
