// Stand-in for the game's HTTP server and its patch host: a plain HTTP/1.1 server on 127.0.0.1 that serves
// the patch files (version.txt made from this server's own address, su.txt, the content of src/Resources) and answers the
// game requests in WWWUtil's format, from a small in-memory state (GameWorld).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace StandIn
{
	public delegate object Handler(GameRequest r);

	public class GameServer
	{
		TcpListener listener;
		public readonly GameWorld world = new GameWorld();
		readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();
		public int Port { get; private set; }

		// The folder PatchSystem.GetVersionPath() points at: patch_url + "current/".
		public const string VersionFolder = "current/";

		public GameServer()
		{
			AccountRequests.Add(handlers);
			ShopRequests.Add(handlers);
			CharacterRequests.Add(handlers);
			FriendRequests.Add(handlers);
			PlayRequests.Add(handlers);
			MessageRequests.Add(handlers);
		}

		/// <summary>Listens on 127.0.0.1:port (0 = a free port) and returns the bound port.</summary>
		public int Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Thread thread = new Thread(AcceptLoop);
			thread.IsBackground = true;
			thread.Start();
			return Port;
		}

		public void Stop()
		{
			listener.Stop();
		}

		/// <summary>The signed-in player (usn, nick) of a session id, for the chat and PvP servers; null if unknown.</summary>
		public (int usn, string nick)? FindUser(string sid)
		{
			lock (world)
			{
				Player p = world.BySid(sid ?? string.Empty);
				return p == null ? null : ((int)p.usn, p.nick);
			}
		}

		void AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(client));
			}
		}

		void Serve(TcpClient client)
		{
			using (client)
			{
				NetworkStream stream = client.GetStream();
				try
				{
					byte[] head = ReadHead(stream);
					string[] lines = Encoding.ASCII.GetString(head).Split("\r\n");
					string[] first = lines[0].Split(' ');
					int length = 0;
					foreach (string line in lines)
						if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
							length = int.Parse(line.Substring(15).Trim());
					byte[] body = new byte[length];
					stream.ReadExactly(body, 0, length);
					int status = 200;
					byte[] reply = Answer(first[0], first[1], Encoding.UTF8.GetString(body), ref status);
					string header = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nDate: " + DateTime.UtcNow.ToString("r")
						+ "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n";
					stream.Write(Encoding.ASCII.GetBytes(header));
					stream.Write(reply);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + e.Message);
				}
			}
		}

		static byte[] ReadHead(NetworkStream stream)
		{
			MemoryStream head = new MemoryStream();
			int matched = 0;
			while (matched < 4)
			{
				int b = stream.ReadByte();
				if (b < 0)
					throw new IOException("connection closed");
				head.WriteByte((byte)b);
				matched = (b == (matched % 2 == 0 ? '\r' : '\n')) ? matched + 1 : (b == '\r' ? 1 : 0);
			}
			return head.ToArray();
		}

		byte[] Answer(string method, string target, string body, ref int status)
		{
			int q = target.IndexOf('?');
			string path = q < 0 ? target : target.Substring(0, q);
			string patchPath = new Uri(Settings.Get("patch_url")).AbsolutePath;
			if (path.StartsWith(patchPath))
				return PatchFile(path.Substring(patchPath.Length), ref status);

			Handler handler;
			if (!handlers.TryGetValue(path.TrimStart('/'), out handler))
			{
				status = 404;
				return new byte[0];
			}
			// WWWUtil posts the query Base64-encoded in the form field "epp" and then expects a Base64 reply;
			// a GET (notice) carries its query as is and gets the URL-escaped reply only.
			bool encoded = method == "POST";
			string query = q < 0 ? string.Empty : target.Substring(q + 1);
			if (encoded)
				query = Encoding.UTF8.GetString(Convert.FromBase64String(GameRequest.Parse(body).Get("epp").Replace(' ', '+')));
			GameRequest request = GameRequest.Parse(query);
			object result;
			lock (world)
			{
				request.world = world;
				request.now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				string sid = request.Get("sid");
				request.player = world.BySid(sid);
				if (request.player == null && (sid.Length > 0 || !GameWorld.NoSession.Contains(path.TrimStart('/'))))
					result = GameRequest.Error("session-expired");
				else
					result = handler(request);
			}
			string text = result as string ?? JsonSerializer.Serialize(result);
			string escaped = Uri.EscapeDataString(text);
			return Encoding.UTF8.GetBytes(encoded ? Convert.ToBase64String(Encoding.UTF8.GetBytes(escaped)) : escaped);
		}

		byte[] PatchFile(string name, ref int status)
		{
			if (name == "version.txt")
				return Encoding.UTF8.GetBytes(VersionFile());
			if (name == "su.txt")
				return new byte[0]; // no super users
			// The current patch's content is the game's own data folder (src/Resources: ui/Text/<Language>.txt ...).
			string file = Path.Combine(Settings.Root, "src", "Resources", name.StartsWith(VersionFolder) ? name.Substring(VersionFolder.Length) : "-");
			if (File.Exists(file))
				return File.ReadAllBytes(file);
			// Downloaded pictures (shop event and event popups) are shown as they come: a blank one stands in.
			if (name.StartsWith(VersionFolder + "ui/") && name.EndsWith(".png"))
				return BlankPng;
			status = 404;
			return new byte[0];
		}

		string VersionFile()
		{
			string host = Settings.Get("host");
			return JsonSerializer.Serialize(GameRequest.J(
				"notice", "", "min_ver", 0, "max_ver", 0, "market_url1", "", "market_url2", "", "review_url", "",
				"server_list2", new object[] { GameRequest.J("type", Settings.Get("service_target"), "url", "http://" + host + ":" + Port + "/",
					"pvp", host + ":" + Settings.Get("pvp_port"), "log", "",
					// A user starts on the entry at usn % 2 (ChatClient.TryConnect): the first user, usn 1, on channels 1-1000.
					"chat", new object[] { GameRequest.J("min_ch", 1001, "max_ch", 2000, "ip", host, "port", Settings.GetInt("chat_port2")),
						GameRequest.J("min_ch", 1, "max_ch", 1000, "ip", host, "port", Settings.GetInt("chat_port")) }) },
				"common_data", new object[] { GameRequest.J("oneshotItemCoin", GameWorld.OneshotItemCoin, "randomItemCoin", 1000,
					"rewardRetryCash", GameWorld.RewardRetryCash, "friendpointCooltime", FriendRequests.PointCooltime,
					"randomLevelupCash1", 30, "randomLevelupCash2", 50, "randomLevelupCash3", 70) }));
		}

		// A 1x1 transparent PNG.
		static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNgYGBgAAAABQABpfZFQAAAAABJRU5ErkJggg==");
	}

	/// <summary>One game request: its parameters (repeated keys kept), the signed-in player and the time.</summary>
	public class GameRequest
	{
		readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
		public GameWorld world;
		public Player player;
		public long now;

		public static GameRequest Parse(string query)
		{
			GameRequest r = new GameRequest();
			foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				if (!r.values.ContainsKey(key))
					r.values[key] = new List<string>();
				r.values[key].Add(eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1)));
			}
			return r;
		}

		public List<string> All(string key)
		{
			List<string> list;
			return values.TryGetValue(key, out list) ? list : new List<string>();
		}

		public string Get(string key)
		{
			List<string> list = All(key);
			return list.Count > 0 ? list[0] : string.Empty;
		}

		public int Int(string key)
		{
			int value;
			return int.TryParse(Get(key), out value) ? value : 0;
		}

		public long Long(string key)
		{
			long value;
			return long.TryParse(Get(key), out value) ? value : 0;
		}

		/// <summary>A JSON object from name/value pairs, in that order.</summary>
		public static Dictionary<string, object> J(params object[] pairs)
		{
			Dictionary<string, object> o = new Dictionary<string, object>();
			for (int i = 0; i < pairs.Length; i += 2)
				o[(string)pairs[i]] = pairs[i + 1];
			return o;
		}

		public static Dictionary<string, object> Error(string reason)
		{
			return J("err", 1, "reason", reason);
		}
	}
}
