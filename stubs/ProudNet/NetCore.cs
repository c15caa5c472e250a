// Stand-in for the ProudNet client/server library (the part client and server share), written from its callers in src/.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Nettention.Proud
{
	public enum ErrorType
	{
		ErrorType_Ok = 0,
		ErrorType_TCPConnectFailure,
		ErrorType_DisconnectFromRemote,
		ErrorType_InvalidPacketFormat,
		ErrorType_InvalidHostID,
		ErrorType_RMIFailed
	}

	public class ErrorInfo
	{
		public ErrorType errorType;
		public string comment;

		public ErrorInfo(ErrorType type, string text)
		{
			errorType = type;
			comment = text;
		}

		public override string ToString()
		{
			return errorType + ": " + comment;
		}
	}

	public class NetConnectionParam
	{
		public string serverIP;
		public ushort serverPort;
		public Guid protocolVersion;
	}

	/// <summary>
	/// Attached stubs and proxies, the shared handlers, and the wire: each message travels as one
	/// frame, a 4-byte little-endian length followed by the message bytes.
	/// </summary>
	public abstract class NetCore
	{
		public delegate void ErrorInfoDelegate(ErrorInfo errorInfo);
		public delegate void ExceptionDelegate(HostID remote, Exception e);
		public delegate void NoRmiProcessedDelegate(RmiID rmiID);

		public ErrorInfoDelegate ErrorHandler;
		public ErrorInfoDelegate WarningHandler;
		public ExceptionDelegate ExceptionHandler;
		public NoRmiProcessedDelegate NoRmiProcessedHandler;

		readonly List<RmiStub> stubs = new List<RmiStub>();

		public void AttachProxy(RmiProxy proxy)
		{
			proxy.core = this;
		}

		public void AttachStub(RmiStub stub)
		{
			stub.core = this;
			stubs.Add(stub);
		}

		/// <summary>A message must be read to its end by the stub that decoded it.</summary>
		public void PostCheckReadMessage(Message msg, string rmiName)
		{
			if (msg.ReadOffset != msg.Length)
				RaiseWarning(ErrorType.ErrorType_InvalidPacketFormat, rmiName + ": " + (msg.Length - msg.ReadOffset) + " bytes left unread");
		}

		public void ShowNotImplementedRmiWarning(string rmiName)
		{
			RaiseWarning(ErrorType.ErrorType_RMIFailed, rmiName + " was not handled");
		}

		internal void RaiseWarning(ErrorType type, string comment)
		{
			if (WarningHandler != null)
				WarningHandler(new ErrorInfo(type, comment));
		}

		internal abstract bool Send(HostID[] remotes, Message msg);

		/// <summary>Offers a received message to each attached stub until one takes it.</summary>
		internal void Dispatch(HostID from, byte[] data)
		{
			Message msg = new Message(data);
			ReceivedMessage pa = new ReceivedMessage();
			pa.RemoteHostID = from;
			pa.ReadOnlyMessage = msg;
			try
			{
				foreach (RmiStub stub in stubs)
				{
					if (stub.ProcessReceivedMessage(pa, null))
						return;
				}
				RmiID id;
				msg.Read(out id);
				if (NoRmiProcessedHandler != null)
					NoRmiProcessedHandler(id);
			}
			catch (Exception e) when (ExceptionHandler != null)
			{
				ExceptionHandler(from, e);
			}
		}

		internal static byte[] Frame(Message msg)
		{
			byte[] frame = new byte[4 + msg.Length];
			BinaryPrimitives.WriteInt32LittleEndian(frame, msg.Length);
			Array.Copy(msg.Data, 0, frame, 4, msg.Length);
			return frame;
		}

		/// <summary>Throws EndOfStreamException or IOException once the connection is gone.</summary>
		internal static async Task<byte[]> ReadFrame(Stream stream)
		{
			byte[] head = new byte[4];
			await stream.ReadExactlyAsync(head);
			byte[] body = new byte[BinaryPrimitives.ReadInt32LittleEndian(head)];
			await stream.ReadExactlyAsync(body);
			return body;
		}
	}
}
