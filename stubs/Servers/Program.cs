// Stand-in servers' program: starts the stand-in for the game's HTTP server (with the patch host files), and the
// chat (two channel ranges) and PvP server stand-ins, on this machine at the ports in settings.json, and runs until stopped.
using System;
using System.Threading;
using StandIn;

static class Program // (not public: the tests see the host's Program)
{
	public static void Main()
	{
		GameServer http = new GameServer();
		Console.WriteLine("HTTP game server and patch host on 127.0.0.1:" + http.Start(Settings.GetInt("http_port")));
		ChatServer chat = new ChatServer { FindUser = http.FindUser };
		chat.Start(Settings.GetInt("chat_port"));
		// The chat server of channels 1001-2000, on chat_port2 or a free port: the version file names it.
		ChatServer chat2 = new ChatServer { FindUser = http.FindUser, FirstChannel = 1001 };
		chat2.Start(Settings.GetInt("chat_port2"));
		Settings.Set("chat_port2", chat2.Port.ToString());
		Console.WriteLine("chat servers on 127.0.0.1:" + chat.Port + " (channels 1-1000) and " + chat2.Port + " (1001-2000)");
		PvpServer pvp = new PvpServer { FindUser = http.FindUser };
		pvp.Seed(http.world);
		pvp.Start(Settings.GetInt("pvp_port"));
		Console.WriteLine("PvP server on 127.0.0.1:" + pvp.Port);
		Console.WriteLine("chat test server on 127.0.0.1:" + new ChatTestServer { FindUser = http.FindUser }.Start(Settings.GetInt("chat_test_port")));
		Thread.Sleep(Timeout.Infinite);
	}
}
