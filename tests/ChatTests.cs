using System.Collections.Generic;
using System.Text;
using StandIn;
using UnityEngine;
using Xunit;

// The lobby chat as the program joins it: ChatUI installed by the lobby, its ChatClient, ChatInput, ChatList and lines.
[Collection("Engine")]
public class ChatTests
{
	// The rows of a chat list, newest first; a row's pieces in order (a player by the name shown, a character by its name).
	static List<string> Rows(ChatList list)
	{
		List<string> rows = new List<string>();
		for (int i = 0; i < list.transform.childCount; i++)
			rows.Add(Pieces(list.transform.GetChild(i).GetComponent<ChatListItem>()));
		return rows;
	}

	static string Pieces(ChatListItem line)
	{
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < line.transform.childCount; i++)
		{
			GameObject piece = line.transform.GetChild(i).gameObject;
			if (piece.GetComponent<UILabel>() != null)
				text.Append(piece.GetComponent<UILabel>().text).Append('|');
			else if (piece.GetComponent<ChatId>() != null)
				text.Append(piece.GetComponent<ChatId>().label.Text).Append('|');
			else if (piece.GetComponent<ChatCharacter>() != null)
				text.Append(piece.GetComponent<ChatCharacter>().nameLabel.text).Append('|');
		}
		return text.ToString();
	}

	[Fact]
	public void ALineTypedInTheLobbyReachesAnotherPlayerAndShowsInBothLists()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Ann");
			ChatClient ann = ChatUI.instance.GetComponent<ChatClient>();
			game.Until(() => ann.GetConnectionStatus() == ChatClient.State.JoinChannel);
			// Bob: the chat of another player's game (the same prefab, its list hidden as at install), signed in as Bob.
			string annSid = UserManager.instance.myUser.sid;
			UserManager.instance.myUser.sid = LitJson.JsonMapper.ToObject(game.Ask("login?userid=9002&img_url=&channelkey=9002&nick=Bob&ver=1.0.0&platform=Android&isguest=true"))["sid"].ToString();
			ChatUI bobUI = ((GameObject)Object.Instantiate(Resources.Load("ui/ChatUI.prefab"))).GetComponent<ChatUI>();
			bobUI.inputPanel.gameObject.SetActive(false);
			bobUI.listPanel.gameObject.SetActive(false);
			ChatClient bob = bobUI.GetComponent<ChatClient>();
			game.Until(() => bob.GetConnectionStatus() == ChatClient.State.JoinChannel);
			UserManager.instance.myUser.sid = annSid;

			GameRun.Click("chatButton");
			Engine.Step(0.05f);
			GameRun.Type("input", "hi Bob & 100% [FF0000]");
			GameRun.Click("sendButton");
			// (Both chats run in this one process with Ann's user, so Bob's list too marks her name as "me".)
			// The server sends the line to each client of the channel, Ann's own included.
			game.Until(() => Rows(bob.chatList)[0] == "Ann (me)| hi Bob & 100% |" && Rows(ann.chatList)[0] == "Ann (me)| hi Bob & 100% |");
			Assert.Equal(new[] { "Ann (me)| hi Bob & 100% |", "Joined channel 1.|" }, Rows(ann.chatList));
			Assert.Equal("", GameRun.Find("input").GetComponent<UIInput>().text);
			// The preview shows the latest line for 7 s.
			Assert.True(bob.chatPreview.gameObject.activeSelf);
			Engine.Step(6.9f);
			Assert.True(bob.chatPreview.gameObject.activeSelf);
			Engine.Step(0.2f);
			Assert.False(bob.chatPreview.gameObject.activeSelf);
			// The list's close button closes it, and the lobby takes touches again.
			GameRun.Click("listPanel/closeButton");
			Assert.False(GameRun.Shown("input"));
			GameRun.Click("messageButton");
			Assert.True(GameRun.Shown("messageBox"));
		}
	}

	[Fact]
	public void AChannelOutsideTheServersRangeMovesTheChatToTheServerThatHoldsIt()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Ann");
			ChatClient ann = ChatUI.instance.GetComponent<ChatClient>();
			game.Until(() => ann.channelLabel.text == "Channel 1");
			GameRun.Click("chatButton");
			Engine.Step(0.05f);
			// Channel 2000: the version file's chat server of channels 1001-2000.
			GameRun.Type("channelInput", "2000");
			GameRun.Click("channelButton");
			game.Until(() => ann.channelLabel.text == "Channel 2000");
			GameRun.Type("input", "there");
			GameRun.Click("sendButton");
			game.Until(() => Rows(ann.chatList)[0] == "Ann (me)| there|");
		}
	}

	[Fact]
	public void ALineIsSplitIntoTextAndTagsAndTheListKeepsMaxLinesRows()
	{
		Engine.Reset();
		Prefabs.Register();
		GameObject ui = (GameObject)Object.Instantiate(Resources.Load("ui/ChatUI.prefab"));
		ChatClient chat = ui.GetComponent<ChatClient>();
		chat.enabled = false;
		ChatListItem line = ((GameObject)Object.Instantiate(chat.chatList.prefab)).GetComponent<ChatListItem>();
		line.SetMessage(90005, "hi [#id:Bob] go [#x:y] [#character:6] [#character:x] [#id:a:b] end [#open");
		Assert.Equal("hi |Bob| go |[#x:y]| |Dragoon| |[#character:x]| |[#id:a:b]| end |[#open|", Pieces(line));

		// In the preview the character is a coloured name; a system line's player is not clickable.
		chat.chatPreview.SetSystemMessage(90005, "[#id:Bob] got [#character:6]");
		Engine.Step(0f);
		Assert.Equal("Bob| got |[FF6000]Dragoon|", Pieces(chat.chatPreview.chatListItem));
		Assert.False(chat.chatPreview.chatListItem.GetComponentsInChildren<ChatId>(true)[0].collider.enabled);

		// Past maxLines the oldest row is reused as the newest.
		chat.chatList.maxLines = 2;
		foreach (string text in new[] { "one", "two", "three" })
			chat.chatList.Append(90005, text);
		Engine.Step(0f);
		Assert.Equal(new[] { "three|", "two|" }, Rows(chat.chatList));
		Engine.Reset();
	}
}
