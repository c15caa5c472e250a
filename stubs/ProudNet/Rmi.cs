// Stand-in for the ProudNet client/server library (RMI stub and proxy bases), written from its callers in src/.
using System;

namespace Nettention.Proud
{
	/// <summary>HostID_Server is the server as seen by a client; a server numbers its clients from 1000.</summary>
	public enum HostID
	{
		HostID_None = 0,
		HostID_Server = 1
	}

	/// <summary>Over TCP every send is reliable; the two presets differ only in name.</summary>
	public class RmiContext
	{
		public static readonly RmiContext ReliableSend = new RmiContext();
		public static readonly RmiContext SecureReliableSend = new RmiContext();

		public HostID sentFrom;
		public bool relayed;
		public object hostTag;
	}

	public class ReceivedMessage
	{
		public HostID RemoteHostID;
		public bool IsRelayed;
		public Message ReadOnlyMessage;
	}

	public class BeforeRmiSummary
	{
		public RmiID rmiID;
		public string rmiName;
		public HostID hostID;
		public object hostTag;
	}

	public class AfterRmiSummary
	{
		public RmiID rmiID;
		public string rmiName;
		public HostID hostID;
		public object hostTag;
		public uint elapsedTime;
	}

	/// <summary>Receiving half of a protocol; the generated subclass decodes and dispatches.</summary>
	public abstract class RmiStub
	{
		public NetCore core;
		public bool enableNotifyCallFromStub;
		public bool enableStubProfiling;

		public abstract bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag);

		public abstract RmiID[] GetRmiIDList { get; }

		/// <summary>Trace and profiling hooks, called only when the flags above are set.</summary>
		public virtual void NotifyCallFromStub(RmiID rmiID, string rmiName, string paramString)
		{
		}

		public virtual void BeforeRmiInvocation(BeforeRmiSummary summary)
		{
		}

		public virtual void AfterRmiInvocation(AfterRmiSummary summary)
		{
		}

		public void ShowUnknownHostIDWarning(HostID remote)
		{
			core.RaiseWarning(ErrorType.ErrorType_InvalidHostID, "message from unknown host " + remote);
		}
	}

	/// <summary>Sending half of a protocol; the generated subclass marshals and calls RmiSend.</summary>
	public abstract class RmiProxy
	{
		public NetCore core;

		public abstract RmiID[] GetRmiIDList();

		public bool RmiSend(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
		{
			return core != null && core.Send(remotes, msg);
		}
	}
}

/// <summary>Called unqualified by the generated proxies, so it lives in the global namespace.</summary>
public static class HostIdArrays
{
	public static Nettention.Proud.HostID[] Create(int count)
	{
		return new Nettention.Proud.HostID[count];
	}
}
