using LitJson;
using UnityEngine;

/// <summary>
/// The message box: one MessageListSlot per message, fetched from the server each time the box is shown. A row's
/// read (SendReadMessage) receives its reward and the row goes; an expired row goes at once (RemoveMessage).
/// Reply of "getmessagelist": now, message_list [{sn, send_type, msg_type, send_ctype, char_id, msg_value, qty,
/// send_usn, send_nick, expire_dt}]. Reply of "readmessage": sn and the user's totals (as geteventreward's), and for a
/// character ticket the character drawn (gacha_list, as a gacha's).
/// </summary>
public class MessageList : MonoBehaviour
{
	public GameObject prefab;

	private void OnEnable()
	{
		string url = "getmessagelist?sid=" + UserManager.instance.myUser.sid;
		WWWUtil.instance.Get(url, gameObject, "onSuccess", "LoadTitle");
	}

	private void OnDisable()
	{
		GetComponent<UIGrid>().Clear();
	}

	private void onSuccess(string text)
	{
		GetComponent<UIGrid>().ClearImmediate();
		long now = 0;
		long endTime = 0;
		int count = 0;
		MessageData data = null;
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "now"))
			{
				now = JsonUtil.GetValueLong(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "message_list"))
			{
				while (reader.Read() && !JsonUtil.IsArrayEndToken(reader))
				{
					if (JsonUtil.IsObjectStartToken(reader)) data = new MessageData();
					else if (JsonUtil.IsObjectEndToken(reader))
					{
						// The server's "now" comes first, so the time left is known here.
						data.timer.Setup(now, endTime);
						NGUITools.AddChild(gameObject, prefab).GetComponent<MessageListSlot>().data = data;
						count++;
					}
					else if (JsonUtil.IsPropertyName(reader, "sn")) data.sn = JsonUtil.GetValueLong(reader);
					else if (JsonUtil.IsPropertyName(reader, "send_type")) data.send_type = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "msg_type")) data.msg_type = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "send_ctype")) data.send_ctype = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "char_id")) data.char_id = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "msg_value")) data.msg_value = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "qty")) data.qty = JsonUtil.GetValueInt(reader);
					else if (JsonUtil.IsPropertyName(reader, "send_usn")) data.send_usn = JsonUtil.GetValueLong(reader);
					else if (JsonUtil.IsPropertyName(reader, "send_nick")) data.send_nick = JsonUtil.GetValue(reader);
					else if (JsonUtil.IsPropertyName(reader, "expire_dt")) endTime = JsonUtil.GetValueLong(reader);
				}
			}
		}
		GetComponent<UIGrid>().repositionNow = true;

		UserManager.instance.myUser.unread_msg = count;
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MSG_NEW_UPDATE));
	}

	private void SendReadMessage(long sn)
	{
		string url = "readmessage?sid=" + UserManager.instance.myUser.sid + "&sn=" + sn;
		WWWUtil.instance.Get(url, gameObject, "onSuccessRead", "LoadTitle");
	}

	private void onSuccessRead(string text)
	{
		// The reward is in the totals; the read message leaves the box.
		UserManager.instance.ParseRewardInfoList(text);
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "sn"))
			{
				RemoveMessage(JsonUtil.GetValueLong(reader));
			}
			else if (JsonUtil.IsPropertyName(reader, "gacha_list"))
			{
				// A character ticket's draw: the gacha popup it opened (MessageListSlot) takes it as a gacha reply.
				RewardCharacterUI.instance.SendMessage("onSuccess", text);
			}
		}
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MSG_NEW_UPDATE));
	}

	private void RemoveMessage(long sn)
	{
		foreach (MessageListSlot slot in GetComponentsInChildren<MessageListSlot>())
		{
			if (slot.data.sn == sn)
			{
				Destroy(slot.gameObject);
			}
		}
		GetComponent<UIGrid>().repositionNow = true;
	}
}
