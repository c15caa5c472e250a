using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

// ChatTest, the older chat client on its own packet protocol over a raw socket.
[Collection("Engine")]
public class ChatTestTests : IDisposable
{
	public ChatTestTests()
	{
		Engine.Reset();
		Settings.Set("host", "127.0.0.1");
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	// ChatTest as the host puts it in the running game (the typed line "press ChatTest"): with its list, preview and label.
	static ChatTest Client()
	{
		Program.Run("press ChatTest");
		return Program.Find("ChatTest").GetComponent<ChatTest>();
	}

	static string Shown(ChatTest chat)
	{
		return ChatClientTests.Shown(chat.chatList);
	}

	[Fact]
	public void LogsInJoinsARoomAndGetsItsLineBack()
	{
		ChatTestServer server = new ChatTestServer { FindUser = sid => sid == "sid-1" ? (7, "Ann") : null };
		Settings.Set("chat_test_port", server.Start(0).ToString());
		UserManager.instance.myUser.sid = "sid-1";
		try
		{
			ChatTest chat = Client();
			ChatClientTests.StepUntil(() => chat.channelLabel.text == "Channel 1");
			chat.SendChat("hello there");
			ChatClientTests.StepUntil(() => Shown(chat).Contains(" hello there|"));
			Assert.Contains("Ann|", Shown(chat));
		}
		finally
		{
			server.Stop();
			// UserManager is shared and this class's Dispose does not clear it, so the sid is
			// reset here.
			UserManager.instance.myUser.sid = null;
		}
	}

	[Fact]
	public void ReadsABodyThatComesAfterItsHeaderAndTwoPacketsInOneRead()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Settings.Set("chat_test_port", ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
		try
		{
			ChatTest chat = Client();
			// One frame lets the client start connecting before AcceptTcpClient blocks waiting for
			// it.
			Engine.Step(0.01f);
			using (TcpClient peer = listener.AcceptTcpClient())
			{
				NetworkStream stream = peer.GetStream();
				// The first write is sent alone and the 100 ms pause lets the client read it, so
				// it must keep that header until its body comes; the second write carries the body
				// and a whole second packet in one piece.
				Write(stream, "    5   5");
				Thread.Sleep(100);
				Write(stream, "   31" + "   17   4   7   3Bob   2hi");
				ChatClientTests.StepUntil(() => Shown(chat).Contains(" hi|"));
				Assert.Equal("Channel 3", chat.channelLabel.text);
				Assert.Contains("Bob|", Shown(chat));
			}
		}
		finally
		{
			listener.Stop();
		}
	}

	static void Write(NetworkStream stream, string text)
	{
		byte[] data = Encoding.UTF8.GetBytes(text);
		stream.Write(data, 0, data.Length);
	}
}
