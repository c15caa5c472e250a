using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The current event popups, read from the patched data file text/data/eventPopupList.txt (an array of {title,
/// webUrl, text}: webUrl is a picture under the patch's ui/, else the text is shown); null while there is none
/// (the lobby then hides the event button).
/// </summary>
public class EventPopupManager
{
	private EventPopupData[] eventPopupData_;

	public EventPopupData[] GetEventPopupData()
	{
		if (eventPopupData_ == null)
		{
			List<EventPopupData> list = new List<EventPopupData>();
			TextAsset text = AssetBundleLoader.Load("text/data/eventPopupList.txt", typeof(TextAsset)) as TextAsset;
			if (text != null)
			{
				EventPopupData data = null;
				JsonReader reader = new JsonReader(text.text);
				while (reader.Read())
				{
					if (JsonUtil.IsObjectStartToken(reader)) data = new EventPopupData();
					else if (JsonUtil.IsObjectEndToken(reader)) list.Add(data);
					else if (JsonUtil.IsPropertyName(reader, "title")) data.title = JsonUtil.GetValue(reader);
					else if (JsonUtil.IsPropertyName(reader, "webUrl")) data.webUrl = JsonUtil.GetValue(reader);
					else if (JsonUtil.IsPropertyName(reader, "text")) data.text = JsonUtil.GetValue(reader);
				}
			}
			eventPopupData_ = list.ToArray();
		}
		return eventPopupData_.Length > 0 ? eventPopupData_ : null;
	}
}

public class EventPopupData
{
	public string title;
	public string webUrl;
	public string text;
}
