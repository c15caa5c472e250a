// Stand-in for the old chat server's socket protocol (the one src/ChatTest.cs speaks), not rebuilt: log in, join a room, relay a chat line to the room, ping -> pong.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
	/// <summary>
	/// A packet is a 9-character text header, "{0,5}{1,4}" (body length in UTF-8 bytes, protocol), then the body:
	/// numbers as 4 characters, strings as a 4-character byte count and the UTF-8 bytes.
	/// On connect the server asks for the session id (S2C_RequestSID); C2S_SID is accepted with S2C_LoginOK;
	/// C2S_JoinRoom(room) puts the user in the room and answers S2C_JoinRoom(room, "1"); C2S_Chat(msg) goes to
	/// everyone in the sender's room, the sender included, as S2C_Chat(usn, nick, msg); C2S_Ping is answered with S2C_Pong.
	/// </summary>
	public class ChatTestServer
	{
		/// <summary>The user (usn, nick) of a session id; unset, or null for a sid: usn 0 and an empty nick.</summary>
		public Func<string, (int usn, string nick)?> FindUser;

		const int S2C_Chat = 4, S2C_JoinRoom = 5, S2C_RequestSID = 6, S2C_LoginOK = 7, S2C_Pong = 8;
		const int C2S_Chat = 1002, C2S_JoinRoom = 1003, C2S_SID = 1004, C2S_Ping = 1005;

		class User
		{
			public TcpClient client;
			public string sid;
			public int room;
		}

		TcpListener listener;
		readonly List<User> users = new List<User>();

		/// <summary>Listens on 127.0.0.1:port (0 = a free port) and returns the bound port.</summary>
		public int Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(AcceptLoop) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public void Stop()
		{
			listener.Stop();
			lock (users)
			{
				foreach (User u in users)
					u.client.Close();
				users.Clear();
			}
		}

		void AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				User user = new User { client = client };
				lock (users)
					users.Add(user);
				new Thread(() => Serve(user)) { IsBackground = true }.Start();
			}
		}

		void Serve(User user)
		{
			try
			{
				Stream stream = user.client.GetStream();
				Send(user, S2C_RequestSID, string.Empty);
				byte[] header = new byte[9];
				while (true)
				{
					stream.ReadExactly(header, 0, 9);
					string text = Encoding.UTF8.GetString(header);
					byte[] body = new byte[int.Parse(text.Substring(0, 5))];
					stream.ReadExactly(body, 0, body.Length);
					int pos = 0;
					switch (int.Parse(text.Substring(5, 4)))
					{
					case C2S_SID:
						user.sid = ReadString(body, ref pos);
						Send(user, S2C_LoginOK, string.Empty);
						break;
					case C2S_JoinRoom:
						user.room = ReadNumber(body, ref pos);
						Send(user, S2C_JoinRoom, string.Format("{0,4}", user.room) + "1");
						break;
					case C2S_Chat:
						(int usn, string nick)? found = FindUser == null ? null : FindUser(user.sid);
						string chat = string.Format("{0,4}", found.HasValue ? found.Value.usn : 0) + Field(found.HasValue ? found.Value.nick : string.Empty) + Field(ReadString(body, ref pos));
						lock (users)
						{
							foreach (User u in users)
							{
								if (u.room == user.room)
									Send(u, S2C_Chat, chat);
							}
						}
						break;
					case C2S_Ping:
						Send(user, S2C_Pong, string.Empty);
						break;
					}
				}
			}
			catch (Exception)
			{
			}
			lock (users)
				users.Remove(user);
			user.client.Close();
		}

		static int ReadNumber(byte[] body, ref int pos)
		{
			pos += 4;
			return int.Parse(Encoding.UTF8.GetString(body, pos - 4, 4));
		}

		static string ReadString(byte[] body, ref int pos)
		{
			int length = ReadNumber(body, ref pos);
			pos += length;
			return Encoding.UTF8.GetString(body, pos - length, length);
		}

		static string Field(string text)
		{
			return string.Format("{0,4}", Encoding.UTF8.GetByteCount(text)) + text;
		}

		/// <summary>Writes under the user's lock: the sender's thread and a relaying thread may write at once.</summary>
		static void Send(User user, int protocol, string body)
		{
			byte[] data = Encoding.UTF8.GetBytes(string.Format("{0,5}{1,4}", Encoding.UTF8.GetByteCount(body), protocol) + body);
			lock (user)
			{
				try { user.client.GetStream().Write(data, 0, data.Length); }
				catch (Exception) { }
			}
		}
	}
}
