// Stand-in for the game's chat server (not rebuilt): log in, join a channel, relay a chat line to the channel.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Nettention.Proud;

namespace StandIn
{
	/// <summary>
	/// Receives through the game's own PVPServerC2S.Stub and answers through PVPServerS2C.Proxy.
	/// Login answers LoginResult(1, FirstChannel, ""); JoinChannel(c) puts the user in c and answers
	/// JoinChannelResult(1, c); SendChat sends Chat {nick, msg, msg_type, usn} to everyone in the
	/// sender's channel, the sender included; CloseMe drops the connection.
	/// </summary>
	public class ChatServer
	{
		/// <summary>
		/// The user (usn, nick) of a session id, set by the program from the game server's sessions.
		/// Unset, or null for a sid: usn 0 and an empty nick.
		/// </summary>
		public Func<string, (int usn, string nick)?> FindUser;

		class User
		{
			public string sid;
			public int channel;
		}

		/// <summary>The first channel of the range this server holds (the version file's min_ch): the one a login is recommended.</summary>
		public int FirstChannel = 1;

		readonly NetServer server = new NetServer();
		readonly PVPServerC2S.Stub stub = new PVPServerC2S.Stub();
		readonly PVPServerS2C.Proxy proxy = new PVPServerS2C.Proxy();
		readonly Dictionary<HostID, User> users = new Dictionary<HostID, User>();

		public int Port
		{
			get { return server.Port; }
		}

		public void Start(int port)
		{
			server.AttachStub(stub);
			server.AttachProxy(proxy);
			server.ClientJoinHandler = id => users[id] = new User();
			server.ClientLeaveHandler = id => users.Remove(id);
			stub.Login = OnLogin;
			stub.JoinChannel = OnJoinChannel;
			stub.SendChat = OnSendChat;
			stub.CloseMe = (remote, context) => server.CloseConnection(remote);
			server.Start(port);
		}

		public void Stop()
		{
			server.Stop();
		}

		bool OnLogin(HostID remote, RmiContext context, string sid)
		{
			users[remote].sid = sid;
			return proxy.LoginResult(remote, RmiContext.ReliableSend, 1, FirstChannel, string.Empty);
		}

		bool OnJoinChannel(HostID remote, RmiContext context, int channel_idx)
		{
			users[remote].channel = channel_idx;
			return proxy.JoinChannelResult(remote, RmiContext.ReliableSend, 1, channel_idx);
		}

		/// <summary>chat_msg arrives URI-escaped from the client and goes out as is; the nick is escaped here.</summary>
		bool OnSendChat(HostID remote, RmiContext context, string msg_type, string chat_msg)
		{
			User sender = users[remote];
			(int usn, string nick)? user = FindUser == null ? null : FindUser(sender.sid);
			Dictionary<string, object> json = new Dictionary<string, object>();
			json["nick"] = Uri.EscapeDataString(user.HasValue ? user.Value.nick : string.Empty);
			json["msg"] = chat_msg;
			json["msg_type"] = msg_type;
			json["usn"] = user.HasValue ? user.Value.usn : 0;
			List<HostID> channel = new List<HostID>();
			foreach (KeyValuePair<HostID, User> u in users)
			{
				if (u.Value.channel == sender.channel)
					channel.Add(u.Key);
			}
			return proxy.Chat(channel.ToArray(), RmiContext.ReliableSend, JsonSerializer.Serialize(json));
		}
	}
}
