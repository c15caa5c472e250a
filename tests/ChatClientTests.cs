using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Nettention.Proud;
using StandIn;
using UnityEngine;
using Xunit;

// ChatClient and PVPClient (ProudNet clients) against the chat and PvP server stand-ins; the activity's store.
[Collection("Engine")]
public class ChatClientTests : IDisposable
{
	public ChatClientTests()
	{
		Engine.Reset();
		ServerInfo.chat_server_list.Clear();
		ServerInfo.chat_server_ip = "127.0.0.1";
		ServerInfo.pvp_server_ip = "127.0.0.1";
		UserManager.instance.myUser.sid = "sid-1";
	}

	public void Dispose()
	{
		Engine.Reset();
		// The user singleton outlives a test, so the login and sid a test set are cleared here.
		UserManager.instance.Clear();
	}

	// ChatClient as the ChatUI prefab holds it: a chat list (a grid of chat lines in a draggable panel), a preview, a channel label.
	static ChatClient Client(string name)
	{
		GameObject root = new GameObject(name);
		root.AddComponent<UIDraggablePanel>();
		GameObject list = new GameObject("chatList");
		list.transform.parent = root.transform;
		// The list stays inactive while its components and fields are set and is switched on only
		// after prefab and rootCamera are in place, as an inactive object's components are not
		// started until it is activated.
		list.SetActive(false);
		list.AddComponent<UIGrid>();
		ChatClient chat = root.AddComponent<ChatClient>();
		chat.chatList = list.AddComponent<ChatList>();
		chat.chatList.prefab = Prefabs.ChatLine();
		chat.chatList.rootCamera = new GameObject("camera").AddComponent<UICamera>();
		list.SetActive(true);
		chat.chatPreview = Engine.Build("chatPreview", typeof(ChatPreview)).GetComponent<ChatPreview>();
		chat.chatPreview.chatListItem = Prefabs.ChatLine().GetComponent<ChatListItem>();
		chat.channelLabel = new GameObject("channelLabel").AddComponent<UILabel>();
		return chat;
	}

	// Runs frames until the condition holds (the servers answer on their own threads).
	internal static void StepUntil(Func<bool> done)
	{
		// At most 300 rounds of a 10 ms sleep plus a 0.01 s frame, so about 3 s of waiting; if the
		// condition still fails, the assertion after the loop ends the test.
		for (int i = 0; i < 300 && !done(); i++)
		{
			Thread.Sleep(10);
			Engine.Step(0.01f);
		}
		Assert.True(done());
	}

	static string Shown(ChatClient chat)
	{
		return Shown(chat.chatList);
	}

	// The texts of the list's lines (also ChatTest's).
	internal static string Shown(ChatList list)
	{
		StringBuilder text = new StringBuilder();
		// Inactive labels are included, and every text is followed by '|', so a test can match the
		// end of one label, as "Ann|" does.
		foreach (UILabel label in list.GetComponentsInChildren<UILabel>(true))
			text.Append(label.text).Append('|');
		foreach (UISysFontLabel label in list.GetComponentsInChildren<UISysFontLabel>(true))
			text.Append(label.Text).Append('|');
		return text.ToString();
	}

	[Fact]
	public void ChatLineSentByOneClientArrivesAtAnotherInTheChannel()
	{
		// FindUser maps only "sid-1" to usn 7 and nick Ann; any other session id finds no user.
		ChatServer server = new ChatServer { FindUser = sid => sid == "sid-1" ? (7, "Ann") : null };
		server.Start(0);
		ServerInfo.chat_server_port = server.Port;
		try
		{
			// Both clients log in with the same sid "sid-1", so the server sees both as Ann; "bob"
			// names only the object.
			ChatClient ann = Client("ann");
			ChatClient bob = Client("bob");
			StepUntil(() => ann.GetConnectionStatus() == ChatClient.State.JoinChannel && bob.GetConnectionStatus() == ChatClient.State.JoinChannel);
			// The '&' and '%' check that the text crosses the server unchanged.
			ann.SendChat("hello there & 100%");
			StepUntil(() => Shown(bob).Contains(" hello there & 100%|"));
			Assert.Contains("Ann|", Shown(bob));

			// After Bob moves to channel 2 (his own line comes back from there), lines no longer cross.
			bob.SendJoinChannel(2, false);
			bob.SendChat("from two");
			StepUntil(() => Shown(bob).Contains(" from two|"));
			ann.SendChat("from one");
			StepUntil(() => Shown(ann).Contains(" from one|"));
			// One more frame gives a line that wrongly crossed channels the chance to be shown
			// before the negative checks.
			Engine.Step(0.01f);
			Assert.DoesNotContain("from one", Shown(bob));
			Assert.DoesNotContain("from two", Shown(ann));
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void WithoutAChatServerTheClientIsLeftNotConnected()
	{
		// Binding port 0 and stopping at once leaves a port that was free and has no listener, so
		// the client's connection is refused.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		ServerInfo.chat_server_port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		ChatClient chat = Client("chat");
		StepUntil(() => chat.GetConnectionStatus() == ChatClient.State.NotConnected);
		Assert.NotEqual(ErrorType.ErrorType_Ok, chat.GetLastError());
	}

	[Fact]
	public void LineupIsAnsweredWithAnotherPlayersLineupOrItsOwnWhenAlone()
	{
		PvpServer server = new PvpServer { FindUser = sid => sid == "sid-1" ? (7, "Ann") : sid == "sid-2" ? (8, "Bob") : null };
		server.Start(0);
		ServerInfo.pvp_server_port = server.Port;
		try
		{
			List<string> got = new List<string>();
			// The sid is switched only after Ann reaches Login, so Ann is logged in as "sid-1"
			// (usn 7) and Bob as "sid-2" (usn 8).
			PVPClient ann = new GameObject("ann").AddComponent<PVPClient>();
			StepUntil(() => ann.GetConnectionStatus() == PVPClient.State.Login);
			UserManager.instance.myUser.sid = "sid-2";
			PVPClient bob = new GameObject("bob").AddComponent<PVPClient>();
			StepUntil(() => bob.GetConnectionStatus() == PVPClient.State.Login);
			foreach (PVPClient client in new PVPClient[] { ann, bob })
			{
				string name = client.name;
				// Each handler records usn, nick, the first character's four values, the third
				// character's first value and the last value, tagged with its client's name.
				client.m_stub.SearchPVPOpponentResult2 += (remote, context, result, usn, profile_url, nick, r1, r2, r3, c1, l1, e1, s1, c2, l2, e2, s2, c3, l3, e3, s3, i1, i2, i3, i4, i5, i6) =>
				{
					got.Add(name + ": " + usn + " " + nick + " " + c1 + "/" + l1 + "/" + e1 + "/" + s1 + " " + c3 + " " + i6);
					return true;
				};
			}

			// Ann sends 101/5/1/2, then 102..., then 103..., and last 32, so her own lineup reads
			// "101/5/1/2 103 32"; being alone, she gets it back, and Bob, coming next, is also
			// answered with Ann's lineup.
			ann.SendSendMyPartyInfo3("", 1000, 1200, 101, 5, 1, 2, 102, 6, 2, 1, 103, 7, 3, 0, 11, 12, 21, 22, 31, 32);
			StepUntil(() => got.Count == 1);
			bob.SendSendMyPartyInfo3("", 1000, 1210, 201, 9, 0, 1, 202, 9, 0, 1, 203, 9, 0, 1, 0, 0, 0, 0, 0, 0);
			StepUntil(() => got.Count == 2);
			Assert.Equal(new string[] { "ann: 7 Ann 101/5/1/2 103 32", "bob: 7 Ann 101/5/1/2 103 32" }, got);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void AStorePurchaseIsNotPaidAndEndsInTheCancelPopup()
	{
		GameServer server = new GameServer();
		// GameServer.Start returns the port it bound, which becomes the base URL of the game's
		// HTTP calls.
		ServerInfo.url = "http://127.0.0.1:" + server.Start(0) + "/";
		Activity.Install();
		Prefabs.Register();
		try
		{
			string login = new HttpClient().GetStringAsync(ServerInfo.url + "login?userid=2001&img_url=&channelkey=2001&nick=Buyer&ver=1.00&platform=Android&isguest=true").Result;
			UserManager.instance.Clear();
			// The login reply is URL-escaped, so it is unescaped before ParseLogin; Clear first
			// drops the user that the constructor set up.
			UserManager.instance.ParseLogin(Uri.UnescapeDataString(login));
			ShopItemData item = new ShopItemData();
			item.itemid = "a1001";
			AndroidManager.instance.Purchase(0, "tid-1", "mac", 100, item);
			// The purchase is finished when the popup shows the "SHOP9" localized text.
			StepUntil(() => PopupUI.instance.msgLabel.Text == Localization.Localize("SHOP9"));
		}
		finally
		{
			server.Stop();
		}
	}
}
