// Stand-in for the ProudNet client/server library (the client), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Nettention.Proud
{
	/// <summary>
	/// One TCP connection to a server. Connect and receiving run in the background; every callback
	/// (join result, leave, received RMIs) is queued and raised only inside FrameMove, on the
	/// caller's thread. Disconnect drops the connection and whatever it still had queued, without
	/// a leave callback.
	/// </summary>
	public class NetClient : NetCore
	{
		public delegate void JoinServerCompleteDelegate(ErrorInfo info, ByteArray replyFromServer);
		public delegate void LeaveServerDelegate(ErrorInfo errorInfo);
		public delegate void P2PMemberJoinDelegate(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField);
		public delegate void P2PMemberLeaveDelegate(HostID memberHostID, HostID groupHostID, int memberCount);

		public JoinServerCompleteDelegate JoinServerCompleteHandler;
		public LeaveServerDelegate LeaveServerHandler;
		public P2PMemberJoinDelegate P2PMemberJoinHandler;
		public P2PMemberLeaveDelegate P2PMemberLeaveHandler;

		class Connection
		{
			public TcpClient tcp = new TcpClient();
			public bool joined;
		}

		Connection current;
		readonly List<KeyValuePair<Connection, Action>> queue = new List<KeyValuePair<Connection, Action>>();

		public bool Connect(NetConnectionParam param)
		{
			Disconnect();
			Connection conn = new Connection();
			current = conn;
			Task.Run(() => Run(conn, param.serverIP, param.serverPort));
			return true;
		}

		async Task Run(Connection conn, string ip, int port)
		{
			NetworkStream stream;
			try
			{
				conn.tcp.NoDelay = true;
				await conn.tcp.ConnectAsync(ip, port);
				stream = conn.tcp.GetStream();
			}
			catch (Exception e)
			{
				Post(conn, delegate
				{
					current = null;
					if (JoinServerCompleteHandler != null)
						JoinServerCompleteHandler(new ErrorInfo(ErrorType.ErrorType_TCPConnectFailure, e.Message), null);
				});
				return;
			}
			Post(conn, delegate
			{
				conn.joined = true;
				if (JoinServerCompleteHandler != null)
					JoinServerCompleteHandler(new ErrorInfo(ErrorType.ErrorType_Ok, string.Empty), null);
			});
			try
			{
				while (true)
				{
					byte[] data = await ReadFrame(stream);
					Post(conn, delegate { Dispatch(HostID.HostID_Server, data); });
				}
			}
			catch (Exception e)
			{
				Post(conn, delegate
				{
					current = null;
					conn.tcp.Close();
					if (LeaveServerHandler != null)
						LeaveServerHandler(new ErrorInfo(ErrorType.ErrorType_DisconnectFromRemote, e.Message));
				});
			}
		}

		void Post(Connection conn, Action action)
		{
			lock (queue)
				queue.Add(new KeyValuePair<Connection, Action>(conn, action));
		}

		public void Disconnect()
		{
			if (current == null)
				return;
			current.tcp.Close();
			current = null;
		}

		/// <summary>Raises what arrived since the last call; events of a dropped connection are skipped.</summary>
		public void FrameMove()
		{
			List<KeyValuePair<Connection, Action>> events;
			lock (queue)
			{
				if (queue.Count == 0)
					return;
				events = new List<KeyValuePair<Connection, Action>>(queue);
				queue.Clear();
			}
			foreach (KeyValuePair<Connection, Action> e in events)
			{
				if (e.Key == current)
					e.Value();
			}
		}

		internal override bool Send(HostID[] remotes, Message msg)
		{
			if (current == null || !current.joined)
				return false;
			try
			{
				current.tcp.GetStream().Write(NetCore.Frame(msg));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
