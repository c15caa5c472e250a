// Stand-in servers' program: starts the stand-in for the game's HTTP server (with the patch host files), and the
// chat and PvP server stand-ins, on this machine at the ports in settings.json, and runs until stopped.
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
		Console.WriteLine("chat server on 127.0.0.1:" + chat.Port);
		PvpServer pvp = new PvpServer { FindUser = http.FindUser };
		pvp.Seed(http.world);
		pvp.Start(Settings.GetInt("pvp_port"));
		Console.WriteLine("PvP server on 127.0.0.1:" + pvp.Port);
		Console.WriteLine("chat test server on 127.0.0.1:" + new ChatTestServer { FindUser = http.FindUser }.Start(Settings.GetInt("chat_test_port")));
		Thread.Sleep(Timeout.Infinite);
	}
}
