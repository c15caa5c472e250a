using UnityEngine;

/// <summary>
/// Sends chat messages to the server.
/// </summary>
[RequireComponent(typeof(UIInput))]
[AddComponentMenu("NGUI/Examples/Chat Input")]
public class ChatInput : MonoBehaviour
{
	public ChatClient	chatclient;
	public UIInput		channelInput;
	public bool			fillWithDummyData = false;

	private UIInput mInput;

	void Start()
	{
		mInput = GetComponent<UIInput>();
	}

	void Update()
	{
	}

	/// <summary>
	/// Text typed here is sent as "CO", the only type ChatUI runs through the ban-word filter.
	/// Only the input of the client ChatUI sends through sends.
	/// </summary>
	void OnSubmit()
	{
		if (chatclient != ChatUI.instance.GetComponent<ChatClient>())
			return;
		
		string text = NGUITools.StripSymbols(mInput.text);
		
		if (!string.IsNullOrEmpty(text))
		{
			ChatUI.SendChat("CO", text);
			mInput.text = string.Empty;
			mInput.selected = false;
		}
	}

	void OnSubmitChannel()
	{
		if (chatclient != ChatUI.instance.GetComponent<ChatClient>())
			return;

		string text = NGUITools.StripSymbols(channelInput.text);
		if (!string.IsNullOrEmpty(text))
		{
			// int.Parse throws on non-numeric input, so the field must hold a channel number.
			chatclient.SendJoinChannel(int.Parse(channelInput.text), false);
			channelInput.text = string.Empty;
			channelInput.selected = false;
		}
	}
}
