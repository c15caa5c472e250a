// Stand-in for the ProudNet client/server library (the server, used by the stand-in servers), written from its callers.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Nettention.Proud
{
	/// <summary>
	/// Listens on loopback. Each client gets a HostID from 1000 up. Join, leave and received RMIs
	/// run on background threads, one at a time (under one lock), so handlers need no locking.
	/// </summary>
	public class NetServer : NetCore
	{
		public delegate void ClientJoinDelegate(HostID clientHostID);
		public delegate void ClientLeaveDelegate(HostID clientHostID);

		public ClientJoinDelegate ClientJoinHandler;
		public ClientLeaveDelegate ClientLeaveHandler;

		readonly object gate = new object();
		readonly Dictionary<HostID, TcpClient> clients = new Dictionary<HostID, TcpClient>();
		TcpListener listener;
		int nextHostID = 1000;

		/// <summary>The port listened on (the one chosen by the system when Start was given 0).</summary>
		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Task.Run(Accept);
		}

		public void Stop()
		{
			listener.Stop();
			lock (gate)
			{
				foreach (TcpClient tcp in clients.Values)
					tcp.Close();
				clients.Clear();
			}
		}

		async Task Accept()
		{
			while (true)
			{
				TcpClient tcp;
				try
				{
					tcp = await listener.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				tcp.NoDelay = true;
				HostID id;
				lock (gate)
				{
					id = (HostID)nextHostID++;
					clients[id] = tcp;
					if (ClientJoinHandler != null)
						ClientJoinHandler(id);
				}
				_ = Task.Run(() => Receive(id, tcp));
			}
		}

		async Task Receive(HostID id, TcpClient tcp)
		{
			try
			{
				NetworkStream stream = tcp.GetStream();
				while (true)
				{
					byte[] data = await ReadFrame(stream);
					lock (gate)
						Dispatch(id, data);
				}
			}
			catch (Exception)
			{
			}
			lock (gate)
			{
				tcp.Close();
				if (clients.Remove(id) && ClientLeaveHandler != null)
					ClientLeaveHandler(id);
			}
		}

		/// <summary>Drops a client; its leave is raised when its receive loop ends.</summary>
		public bool CloseConnection(HostID clientHostID)
		{
			lock (gate)
			{
				TcpClient tcp;
				if (!clients.TryGetValue(clientHostID, out tcp))
					return false;
				tcp.Close();
				return true;
			}
		}

		internal override bool Send(HostID[] remotes, Message msg)
		{
			byte[] frame = Frame(msg);
			bool all = true;
			lock (gate)
			{
				foreach (HostID id in remotes)
				{
					TcpClient tcp;
					try
					{
						if (clients.TryGetValue(id, out tcp))
							tcp.GetStream().Write(frame);
						else
							all = false;
					}
					catch (Exception)
					{
						all = false;
					}
				}
			}
			return all;
		}
	}
}
