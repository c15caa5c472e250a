/*
 * Decodes client-to-server remote procedure calls for the PVP server and passes each one to a
 * handler delegate that application code can replace. ProcessReceivedMessage reads an RmiID from
 * the front of a received message and picks the matching case among the eight IDs 3001 to 3008.
 * That case reads the call's arguments in a fixed order and invokes the delegate field of the same
 * name with the sender's HostID and a freshly built RmiContext. Each delegate starts out as a
 * handler that returns false, so until the application assigns its own, every call is decoded but
 * then reported through core.ShowNotImplementedRmiWarning. The notification and profiling hooks
 * inherited from RmiStub wrap each handler call only when their enable flags are set.
 */
using System;
using Nettention.Proud;
namespace PVPServerC2S
{
	/// <summary>
	/// Holds one public delegate field per RMI, and each case of ProcessReceivedMessage calls
	/// exactly one of them. An instance keeps its handlers in instance fields, so assigning a
	/// handler on one Stub leaves the others unchanged, apart from the shared default Login
	/// delegate described below.
	/// </summary>
	public class Stub : RmiStub
	{
		/// <summary>
		/// Handler shape for the Login call: the sender, its context, and the single string read
		/// from the message. Returning true means the call was handled; returning false makes the
		/// dispatcher log a not-implemented warning.
		/// </summary>
		public delegate bool LoginDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string sid );
		const string RmiName_Login = "Login";
		/// <summary>
		/// Holds the same text as RmiName_Login, which is the name of the lowest ID in this stub
		/// (3001).
		/// </summary>
		const string RmiName_First = "Login";
		/// <summary>
		/// The wire ID that ProcessReceivedMessage compares against the first value read from each
		/// message; the sender must use the same number for the call to reach Login.
		/// </summary>
		const RmiID RmiId_Login = (RmiID)3001;
		/// <summary>
		/// Static, so the first Stub constructed creates it and every later instance reuses that
		/// same delegate object as its initial Login handler.
		/// </summary>
		private static LoginDelegate defaultLoginHandler;
		/// <summary>
		/// Replace this with the real login handler; the dispatcher calls whatever delegate is
		/// stored here at the moment a Login message arrives.
		/// </summary>
		public LoginDelegate Login;
		/// <summary>
		/// Handler shape for SendChat: two strings, read from the message as msg_type first and
		/// chat_msg second.
		/// </summary>
		public delegate bool SendChatDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string msg_type , string chat_msg );
		const string RmiName_SendChat = "SendChat";
		const RmiID RmiId_SendChat = (RmiID)3002;
		private static SendChatDelegate defaultSendChatHandler;
		/// <summary>
		/// Invoked by the RmiId_SendChat case; the constructor fills it with a lambda that returns
		/// false until the application assigns its own handler.
		/// </summary>
		public SendChatDelegate SendChat;
		/// <summary>
		/// Handler shape for JoinChannel: one int channel index, passed through exactly as it was
		/// read, with no range check in this stub.
		/// </summary>
		public delegate bool JoinChannelDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int channel_idx );
		const string RmiName_JoinChannel = "JoinChannel";
		const RmiID RmiId_JoinChannel = (RmiID)3003;
		private static JoinChannelDelegate defaultJoinChannelHandler;
		public JoinChannelDelegate JoinChannel;
		/// <summary>
		/// CloseMe carries no arguments beyond the sender and context, so its message body after
		/// the RmiID is expected to be empty.
		/// </summary>
		public delegate bool CloseMeDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext );
		const string RmiName_CloseMe = "CloseMe";
		const RmiID RmiId_CloseMe = (RmiID)3004;
		private static CloseMeDelegate defaultCloseMeHandler;
		public CloseMeDelegate CloseMe;
		/// <summary>
		/// Party data for three slots, s1 to s3, each sent as a charid int, a level short, an
		/// enchant short and a stratery byte, preceded by profile_url and elo. The slot fields are
		/// read slot by slot, so s1's four values all come before s2's.
		/// </summary>
		public delegate bool SendMyPartyInfoDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string profile_url , int elo , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery );
		const string RmiName_SendMyPartyInfo = "SendMyPartyInfo";
		const RmiID RmiId_SendMyPartyInfo = (RmiID)3005;
		private static SendMyPartyInfoDelegate defaultSendMyPartyInfoHandler;
		public SendMyPartyInfoDelegate SendMyPartyInfo;
		/// <summary>
		/// Same leading fields as SendMyPartyInfo, followed by two item ints per slot; all six item
		/// values come after all three slots' base fields rather than being interleaved with them.
		/// </summary>
		public delegate bool SendMyPartyInfo2Delegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string profile_url , int elo , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery , int s1_item1 , int s1_item2 , int s2_item1 , int s2_item2 , int s3_item1 , int s3_item2 );
		const string RmiName_SendMyPartyInfo2 = "SendMyPartyInfo2";
		const RmiID RmiId_SendMyPartyInfo2 = (RmiID)3006;
		private static SendMyPartyInfo2Delegate defaultSendMyPartyInfo2Handler;
		public SendMyPartyInfo2Delegate SendMyPartyInfo2;
		/// <summary>
		/// Same as SendMyPartyInfo2 except that pscore is inserted between profile_url and elo,
		/// which shifts every later field on the wire by one int.
		/// </summary>
		public delegate bool SendMyPartyInfo3Delegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string profile_url , int pscore , int elo , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery , int s1_item1 , int s1_item2 , int s2_item1 , int s2_item2 , int s3_item1 , int s3_item2 );
		const string RmiName_SendMyPartyInfo3 = "SendMyPartyInfo3";
		const RmiID RmiId_SendMyPartyInfo3 = (RmiID)3007;
		private static SendMyPartyInfo3Delegate defaultSendMyPartyInfo3Handler;
		public SendMyPartyInfo3Delegate SendMyPartyInfo3;
		/// <summary>
		/// Has exactly the same parameter list and wire order as SendMyPartyInfo3, but arrives
		/// under its own ID, 3008, and goes to a separate handler field.
		/// </summary>
		public delegate bool SendMyLowRankPartyInfoDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string profile_url , int pscore , int elo , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery , int s1_item1 , int s1_item2 , int s2_item1 , int s2_item2 , int s3_item1 , int s3_item2 );
		const string RmiName_SendMyLowRankPartyInfo = "SendMyLowRankPartyInfo";
		const RmiID RmiId_SendMyLowRankPartyInfo = (RmiID)3008;
		private static SendMyLowRankPartyInfoDelegate defaultSendMyLowRankPartyInfoHandler;
		public SendMyLowRankPartyInfoDelegate SendMyLowRankPartyInfo;
		
		#region instantiation
		/// <summary>
		/// Installs a rejecting handler into every delegate field, so no field is null when
		/// ProcessReceivedMessage invokes it.
		/// </summary>
		public Stub()
		{
			// Lazy one-time creation of the shared default; only the first construction takes this
			// branch, and later instances skip it.
			if( defaultLoginHandler == null )
				defaultLoginHandler = new LoginDelegate( RejectLogin );
			// Login receives the shared RejectLogin-based delegate, unlike the other fields, which
			// each get a new lambda per instance.
			Login = defaultLoginHandler;
			// Each lambda ignores its arguments and returns false, which produces the same outcome
			// in the dispatcher as a missing handler: a not-implemented warning.
			SendChat = new SendChatDelegate( ( remote, rmiContext ,_msg_type , _chat_msg )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			JoinChannel = new JoinChannelDelegate( ( remote, rmiContext ,_channel_idx )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			// Even with no arguments to ignore, the default CloseMe still returns false, so an
			// unhandled CloseMe is reported like the others.
			CloseMe = new CloseMeDelegate( ( remote, rmiContext )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			SendMyPartyInfo = new SendMyPartyInfoDelegate( ( remote, rmiContext ,_profile_url , _elo , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			SendMyPartyInfo2 = new SendMyPartyInfo2Delegate( ( remote, rmiContext ,_profile_url , _elo , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery , _s1_item1 , _s1_item2 , _s2_item1 , _s2_item2 , _s3_item1 , _s3_item2 )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			SendMyPartyInfo3 = new SendMyPartyInfo3Delegate( ( remote, rmiContext ,_profile_url ,_pscore , _elo , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery , _s1_item1 , _s1_item2 , _s2_item1 , _s2_item2 , _s3_item1 , _s3_item2 )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			SendMyLowRankPartyInfo = new SendMyLowRankPartyInfoDelegate( ( remote, rmiContext ,_profile_url ,_pscore , _elo , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery , _s1_item1 , _s1_item2 , _s2_item1 , _s2_item2 , _s3_item1 , _s3_item2 )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
		}
		#endregion
		
		#region ProcessReceivedMessage
		/// <summary>
		/// Returns false without touching the read position when the message is too short to hold
		/// an RmiID or carries an ID this stub does not know. Returns true for any known ID, even
		/// when the handler itself returned false. hostTag is not interpreted here; it is copied
		/// into the context and the profiling summaries.
		/// </summary>
		public override bool ProcessReceivedMessage( Nettention.Proud.ReceivedMessage pa, object hostTag )
		{
			// The sender's HostID, passed to the handler and to the profiling summaries.
			HostID remote = pa.RemoteHostID;
			// A message with no sender ID only produces a warning; decoding and dispatch still
			// continue with HostID_None as the remote.
			if( remote == HostID.HostID_None)
			{
				ShowUnknownHostIDWarning( remote ); 
			} 
			
			Message __msg = pa.ReadOnlyMessage;
			// Saved so that both rejection paths below can rewind the message to the state it was
			// in on entry.
			int __readOffset = __msg.ReadOffset;
			RmiID __rmiID = RmiID.RmiID_None;
			// If the RmiID cannot be read, the offset is rewound and false is returned, so the
			// message goes back to the caller unconsumed.
			if( __msg.Read(out __rmiID) == false )
			{
				__msg.ReadOffset = __readOffset;
				return false;
			}
			// Each case reads only its own arguments; an ID with no case falls to default and is
			// rejected.
			switch( __rmiID )
			{
			case RmiId_Login:
				{
					// A new context per call: sentFrom repeats the sender, relayed copies
					// pa.IsRelayed, and hostTag is passed through unchanged for the handler to
					// use.
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// The single argument is read straight after the RmiID; a sender that writes
					// anything else first would shift every later read.
					string _sid; Nettention.Proud.Marshaler.Read( __msg, out _sid );
					// Called once all arguments are read and before the handler runs, with the
					// RMI's name so that anything it reports refers to Login.
					core.PostCheckReadMessage(__msg, RmiName_Login);
					// Builds a trailing-comma list of argument values for NotifyCallFromStub; for
					// example, a sid of abc becomes the text "abc,".
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						strTemp += _sid.ToString() + ",";
						NotifyCallFromStub(RmiId_Login, RmiName_Login,strTemp);
					}
					// The before hook fires ahead of the handler and receives the ID, name, sender
					// and host tag, but no argument values.
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_Login;
						beforeRmiSummary.rmiName = RmiName_Login;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					// Taken whether or not profiling is on; only the after block below uses it.
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// The handler's return value only decides whether a warning is shown; it does
					// not change what this method returns.
					bool ret = Login( remote, rmiContext , _sid );
					// A false result, including the default handlers' false, logs a
					// not-implemented warning naming this RMI.
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_Login);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_Login;
						afterRmiSummary.rmiName = RmiName_Login;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						// Unsigned subtraction keeps the result correct when Environment.TickCount
						// wraps: if the start is 4294967290 (TickCount -6 cast to uint) and the
						// end is 5, the difference is 11 ms in the default unchecked context.
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
					
					
				}
				// Breaking out of the switch leads to the final return true, marking the message
				// as handled.
				break;
			case RmiId_SendChat:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// msg_type must be read before chat_msg to match the order in which the sender
					// wrote them; swapping these two lines would swap the values without any
					// error.
					string _msg_type; Nettention.Proud.Marshaler.Read( __msg, out _msg_type );
					string _chat_msg; Nettention.Proud.Marshaler.Read( __msg, out _chat_msg );
					core.PostCheckReadMessage(__msg, RmiName_SendChat);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						// With msg_type "all" and chat_msg "hi", the notify text becomes
						// "all,hi,".
						strTemp += _msg_type.ToString() + ",";
						strTemp += _chat_msg.ToString() + ",";
						NotifyCallFromStub(RmiId_SendChat, RmiName_SendChat,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_SendChat;
						beforeRmiSummary.rmiName = RmiName_SendChat;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					bool ret = SendChat( remote, rmiContext , _msg_type , _chat_msg );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_SendChat);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_SendChat;
						afterRmiSummary.rmiName = RmiName_SendChat;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
					
					
				}
				break;
			case RmiId_JoinChannel:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// The channel index reaches the handler exactly as sent, including negative
					// values; any range check belongs in the handler.
					int _channel_idx; Nettention.Proud.Marshaler.Read( __msg, out _channel_idx );
					core.PostCheckReadMessage(__msg, RmiName_JoinChannel);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						strTemp += _channel_idx.ToString() + ",";
						NotifyCallFromStub(RmiId_JoinChannel, RmiName_JoinChannel,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_JoinChannel;
						beforeRmiSummary.rmiName = RmiName_JoinChannel;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// A JoinChannel handler decides acceptance itself; this stub only reports a
					// false return as not implemented.
					bool ret = JoinChannel( remote, rmiContext , _channel_idx );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_JoinChannel);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_JoinChannel;
						afterRmiSummary.rmiName = RmiName_JoinChannel;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
					
					
				}
				break;
			case RmiId_CloseMe:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// There are no arguments to read, so the check runs immediately after the
					// RmiID.
					core.PostCheckReadMessage(__msg, RmiName_CloseMe);
					if( enableNotifyCallFromStub )
					{
						// With no arguments the notify text stays empty, but the hook is still
						// called so the call is recorded.
						String strTemp = String.Empty;
						NotifyCallFromStub(RmiId_CloseMe, RmiName_CloseMe,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_CloseMe;
						beforeRmiSummary.rmiName = RmiName_CloseMe;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// The same sender and context as the other calls, and no payload.
					bool ret = CloseMe( remote, rmiContext  );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_CloseMe);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_CloseMe;
						afterRmiSummary.rmiName = RmiName_CloseMe;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
					
					
				}
				break;
			case RmiId_SendMyPartyInfo:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// Fifteen values follow the RmiID in this order: profile_url, elo, then
					// charid, level, enchant and stratery for each of slots 1 to 3. The types must
					// match the sender's, since a short read as an int would misalign every field
					// after it.
					string _profile_url; Nettention.Proud.Marshaler.Read( __msg, out _profile_url );
					int _elo; Nettention.Proud.Marshaler.Read( __msg, out _elo );
					int _s1_charid; Nettention.Proud.Marshaler.Read( __msg, out _s1_charid );
					short _s1_level; Nettention.Proud.Marshaler.Read( __msg, out _s1_level );
					short _s1_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s1_enchant );
					byte _s1_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s1_stratery );
					int _s2_charid; Nettention.Proud.Marshaler.Read( __msg, out _s2_charid );
					short _s2_level; Nettention.Proud.Marshaler.Read( __msg, out _s2_level );
					short _s2_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s2_enchant );
					byte _s2_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s2_stratery );
					int _s3_charid; Nettention.Proud.Marshaler.Read( __msg, out _s3_charid );
					short _s3_level; Nettention.Proud.Marshaler.Read( __msg, out _s3_level );
					short _s3_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s3_enchant );
					byte _s3_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s3_stratery );
					// Runs after the last slot-3 field, so any bytes the sender added after
					// stratery are left unread at this point.
					core.PostCheckReadMessage(__msg, RmiName_SendMyPartyInfo);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						strTemp += _profile_url.ToString() + ",";
						strTemp += _elo.ToString() + ",";
						strTemp += _s1_charid.ToString() + ",";
						strTemp += _s1_level.ToString() + ",";
						strTemp += _s1_enchant.ToString() + ",";
						strTemp += _s1_stratery.ToString() + ",";
						strTemp += _s2_charid.ToString() + ",";
						strTemp += _s2_level.ToString() + ",";
						strTemp += _s2_enchant.ToString() + ",";
						strTemp += _s2_stratery.ToString() + ",";
						strTemp += _s3_charid.ToString() + ",";
						strTemp += _s3_level.ToString() + ",";
						strTemp += _s3_enchant.ToString() + ",";
						strTemp += _s3_stratery.ToString() + ",";
						// The notify text lists all fifteen values in read order, each followed by
						// a comma.
						NotifyCallFromStub(RmiId_SendMyPartyInfo, RmiName_SendMyPartyInfo,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_SendMyPartyInfo;
						beforeRmiSummary.rmiName = RmiName_SendMyPartyInfo;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// Arguments are passed in the same order as they were read and as the delegate
					// declares them.
					bool ret = SendMyPartyInfo( remote, rmiContext , _profile_url , _elo , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_SendMyPartyInfo);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_SendMyPartyInfo;
						afterRmiSummary.rmiName = RmiName_SendMyPartyInfo;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
					
					
				}
				break;
			case RmiId_SendMyPartyInfo2:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// The first fifteen reads match SendMyPartyInfo exactly, so the two messages
					// differ only in their ID and the six item values that follow.
					string _profile_url; Nettention.Proud.Marshaler.Read( __msg, out _profile_url );
					int _elo; Nettention.Proud.Marshaler.Read( __msg, out _elo );
					int _s1_charid; Nettention.Proud.Marshaler.Read( __msg, out _s1_charid );
					short _s1_level; Nettention.Proud.Marshaler.Read( __msg, out _s1_level );
					short _s1_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s1_enchant );
					byte _s1_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s1_stratery );
					int _s2_charid; Nettention.Proud.Marshaler.Read( __msg, out _s2_charid );
					short _s2_level; Nettention.Proud.Marshaler.Read( __msg, out _s2_level );
					short _s2_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s2_enchant );
					byte _s2_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s2_stratery );
					int _s3_charid; Nettention.Proud.Marshaler.Read( __msg, out _s3_charid );
					short _s3_level; Nettention.Proud.Marshaler.Read( __msg, out _s3_level );
					short _s3_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s3_enchant );
					byte _s3_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s3_stratery );
					// Item values are read only after all three slots' base fields, in the order
					// s1 item1, s1 item2, s2, then s3.
					int _s1_item1; Nettention.Proud.Marshaler.Read( __msg, out _s1_item1 );
					int _s1_item2; Nettention.Proud.Marshaler.Read( __msg, out _s1_item2 );
					int _s2_item1; Nettention.Proud.Marshaler.Read( __msg, out _s2_item1 );
					int _s2_item2; Nettention.Proud.Marshaler.Read( __msg, out _s2_item2 );
					int _s3_item1; Nettention.Proud.Marshaler.Read( __msg, out _s3_item1 );
					int _s3_item2; Nettention.Proud.Marshaler.Read( __msg, out _s3_item2 );
					core.PostCheckReadMessage(__msg, RmiName_SendMyPartyInfo2);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						strTemp += _profile_url.ToString() + ",";
						strTemp += _elo.ToString() + ",";
						strTemp += _s1_charid.ToString() + ",";
						strTemp += _s1_level.ToString() + ",";
						strTemp += _s1_enchant.ToString() + ",";
						strTemp += _s1_stratery.ToString() + ",";
						strTemp += _s2_charid.ToString() + ",";
						strTemp += _s2_level.ToString() + ",";
						strTemp += _s2_enchant.ToString() + ",";
						strTemp += _s2_stratery.ToString() + ",";
						strTemp += _s3_charid.ToString() + ",";
						strTemp += _s3_level.ToString() + ",";
						strTemp += _s3_enchant.ToString() + ",";
						strTemp += _s3_stratery.ToString() + ",";
						strTemp += _s1_item1.ToString() + ",";
						strTemp += _s1_item2.ToString() + ",";
						strTemp += _s2_item1.ToString() + ",";
						strTemp += _s2_item2.ToString() + ",";
						strTemp += _s3_item1.ToString() + ",";
						strTemp += _s3_item2.ToString() + ",";
						// The notify text holds twenty-one values, the fifteen base fields
						// followed by the six items.
						NotifyCallFromStub(RmiId_SendMyPartyInfo2, RmiName_SendMyPartyInfo2,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_SendMyPartyInfo2;
						beforeRmiSummary.rmiName = RmiName_SendMyPartyInfo2;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// Calls the SendMyPartyInfo2 handler, not SendMyPartyInfo, so a handler
					// written for the shorter call will not see these messages.
					bool ret = SendMyPartyInfo2( remote, rmiContext , _profile_url , _elo , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery , _s1_item1 , _s1_item2 , _s2_item1 , _s2_item2 , _s3_item1 , _s3_item2 );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_SendMyPartyInfo2);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_SendMyPartyInfo2;
						afterRmiSummary.rmiName = RmiName_SendMyPartyInfo2;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
					
					
				}
				break;
			case RmiId_SendMyPartyInfo3:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					string _profile_url; Nettention.Proud.Marshaler.Read( __msg, out _profile_url );
					// pscore sits between profile_url and elo; a sender using the SendMyPartyInfo2
					// layout under ID 3007 would have its elo read as pscore and every later field
					// shifted.
					int _pscore; Nettention.Proud.Marshaler.Read( __msg, out _pscore );
					int _elo; Nettention.Proud.Marshaler.Read( __msg, out _elo );
					int _s1_charid; Nettention.Proud.Marshaler.Read( __msg, out _s1_charid );
					short _s1_level; Nettention.Proud.Marshaler.Read( __msg, out _s1_level );
					short _s1_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s1_enchant );
					byte _s1_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s1_stratery );
					int _s2_charid; Nettention.Proud.Marshaler.Read( __msg, out _s2_charid );
					short _s2_level; Nettention.Proud.Marshaler.Read( __msg, out _s2_level );
					short _s2_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s2_enchant );
					byte _s2_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s2_stratery );
					int _s3_charid; Nettention.Proud.Marshaler.Read( __msg, out _s3_charid );
					short _s3_level; Nettention.Proud.Marshaler.Read( __msg, out _s3_level );
					short _s3_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s3_enchant );
					byte _s3_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s3_stratery );
					int _s1_item1; Nettention.Proud.Marshaler.Read( __msg, out _s1_item1 );
					int _s1_item2; Nettention.Proud.Marshaler.Read( __msg, out _s1_item2 );
					int _s2_item1; Nettention.Proud.Marshaler.Read( __msg, out _s2_item1 );
					int _s2_item2; Nettention.Proud.Marshaler.Read( __msg, out _s2_item2 );
					int _s3_item1; Nettention.Proud.Marshaler.Read( __msg, out _s3_item1 );
					int _s3_item2; Nettention.Proud.Marshaler.Read( __msg, out _s3_item2 );
					core.PostCheckReadMessage(__msg, RmiName_SendMyPartyInfo3);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						strTemp += _profile_url.ToString() + ",";
						strTemp += _pscore.ToString() + ",";
						strTemp += _elo.ToString() + ",";
						strTemp += _s1_charid.ToString() + ",";
						strTemp += _s1_level.ToString() + ",";
						strTemp += _s1_enchant.ToString() + ",";
						strTemp += _s1_stratery.ToString() + ",";
						strTemp += _s2_charid.ToString() + ",";
						strTemp += _s2_level.ToString() + ",";
						strTemp += _s2_enchant.ToString() + ",";
						strTemp += _s2_stratery.ToString() + ",";
						strTemp += _s3_charid.ToString() + ",";
						strTemp += _s3_level.ToString() + ",";
						strTemp += _s3_enchant.ToString() + ",";
						strTemp += _s3_stratery.ToString() + ",";
						strTemp += _s1_item1.ToString() + ",";
						strTemp += _s1_item2.ToString() + ",";
						strTemp += _s2_item1.ToString() + ",";
						strTemp += _s2_item2.ToString() + ",";
						strTemp += _s3_item1.ToString() + ",";
						strTemp += _s3_item2.ToString() + ",";
						// Twenty-two values in read order, with pscore second.
						NotifyCallFromStub(RmiId_SendMyPartyInfo3, RmiName_SendMyPartyInfo3,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_SendMyPartyInfo3;
						beforeRmiSummary.rmiName = RmiName_SendMyPartyInfo3;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// Dispatched to SendMyPartyInfo3 with pscore passed as the second data
					// argument.
					bool ret = SendMyPartyInfo3( remote, rmiContext , _profile_url ,_pscore , _elo , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery , _s1_item1 , _s1_item2 , _s2_item1 , _s2_item2 , _s3_item1 , _s3_item2 );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_SendMyPartyInfo3);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_SendMyPartyInfo3;
						afterRmiSummary.rmiName = RmiName_SendMyPartyInfo3;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
					
					
				}
				break;
			case RmiId_SendMyLowRankPartyInfo:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// Reads the same twenty-two fields in the same order as the SendMyPartyInfo3
					// case; only the ID and the handler differ.
					string _profile_url; Nettention.Proud.Marshaler.Read( __msg, out _profile_url );
					int _pscore; Nettention.Proud.Marshaler.Read( __msg, out _pscore );
					int _elo; Nettention.Proud.Marshaler.Read( __msg, out _elo );
					int _s1_charid; Nettention.Proud.Marshaler.Read( __msg, out _s1_charid );
					short _s1_level; Nettention.Proud.Marshaler.Read( __msg, out _s1_level );
					short _s1_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s1_enchant );
					byte _s1_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s1_stratery );
					int _s2_charid; Nettention.Proud.Marshaler.Read( __msg, out _s2_charid );
					short _s2_level; Nettention.Proud.Marshaler.Read( __msg, out _s2_level );
					short _s2_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s2_enchant );
					byte _s2_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s2_stratery );
					int _s3_charid; Nettention.Proud.Marshaler.Read( __msg, out _s3_charid );
					short _s3_level; Nettention.Proud.Marshaler.Read( __msg, out _s3_level );
					short _s3_enchant; Nettention.Proud.Marshaler.Read( __msg, out _s3_enchant );
					byte _s3_stratery; Nettention.Proud.Marshaler.Read( __msg, out _s3_stratery );
					int _s1_item1; Nettention.Proud.Marshaler.Read( __msg, out _s1_item1 );
					int _s1_item2; Nettention.Proud.Marshaler.Read( __msg, out _s1_item2 );
					int _s2_item1; Nettention.Proud.Marshaler.Read( __msg, out _s2_item1 );
					int _s2_item2; Nettention.Proud.Marshaler.Read( __msg, out _s2_item2 );
					int _s3_item1; Nettention.Proud.Marshaler.Read( __msg, out _s3_item1 );
					int _s3_item2; Nettention.Proud.Marshaler.Read( __msg, out _s3_item2 );
					core.PostCheckReadMessage(__msg, RmiName_SendMyLowRankPartyInfo);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						strTemp += _profile_url.ToString() + ",";
						strTemp += _pscore.ToString() + ",";
						strTemp += _elo.ToString() + ",";
						strTemp += _s1_charid.ToString() + ",";
						strTemp += _s1_level.ToString() + ",";
						strTemp += _s1_enchant.ToString() + ",";
						strTemp += _s1_stratery.ToString() + ",";
						strTemp += _s2_charid.ToString() + ",";
						strTemp += _s2_level.ToString() + ",";
						strTemp += _s2_enchant.ToString() + ",";
						strTemp += _s2_stratery.ToString() + ",";
						strTemp += _s3_charid.ToString() + ",";
						strTemp += _s3_level.ToString() + ",";
						strTemp += _s3_enchant.ToString() + ",";
						strTemp += _s3_stratery.ToString() + ",";
						strTemp += _s1_item1.ToString() + ",";
						strTemp += _s1_item2.ToString() + ",";
						strTemp += _s2_item1.ToString() + ",";
						strTemp += _s2_item2.ToString() + ",";
						strTemp += _s3_item1.ToString() + ",";
						strTemp += _s3_item2.ToString() + ",";
						// Reported under the SendMyLowRankPartyInfo ID and name, which keeps
						// notifications for the two identically shaped calls apart.
						NotifyCallFromStub(RmiId_SendMyLowRankPartyInfo, RmiName_SendMyLowRankPartyInfo,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_SendMyLowRankPartyInfo;
						beforeRmiSummary.rmiName = RmiName_SendMyLowRankPartyInfo;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// Goes to a handler separate from SendMyPartyInfo3, so an application can
					// treat the two calls differently even though their data has the same shape.
					bool ret = SendMyLowRankPartyInfo( remote, rmiContext , _profile_url ,_pscore , _elo , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery , _s1_item1 , _s1_item2 , _s2_item1 , _s2_item2 , _s3_item1 , _s3_item2 );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_SendMyLowRankPartyInfo);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_SendMyLowRankPartyInfo;
						afterRmiSummary.rmiName = RmiName_SendMyLowRankPartyInfo;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
					
					
				}
				break;
			// An ID outside 3001 to 3008 is not for this stub: the offset is rewound and false is
			// returned without calling any hook.
			default:
				__msg.ReadOffset = __readOffset;
				return false;
			}
			// Reached only through one of the eight cases, after its handler and hooks have run.
			return true;
		}
		#endregion
		
		/// <summary>
		/// Returns the ID list kept in Common rather than one built from the constants in this
		/// class, so that list and the cases above have to be kept in step by hand.
		/// </summary>
		public override RmiID[] GetRmiIDList{ get{ return Common.RmiIDList; }}
		
		
		#region default methods
		/// <summary>
		/// Source of the shared default Login delegate; returning false makes an unhandled Login
		/// produce the not-implemented warning.
		/// </summary>
		private static bool RejectLogin( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string sid )
		{
			return false; // for security, all unhandled RMI execution request are rejected.
		}
		private static bool RejectSendChat( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string msg_type , string chat_msg )
		{
			return false; // for security, all unhandled RMI execution request are rejected.
		}
		private static bool RejectJoinChannel( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int channel_idx )
		{
			return false; // for security, all unhandled RMI execution request are rejected.
		}
		private static bool RejectCloseMe( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext  )
		{
			return false; // for security, all unhandled RMI execution request are rejected.
		}
		private static bool RejectSendMyPartyInfo( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string profile_url , int elo , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery )
		{
			return false; // for security, all unhandled RMI execution request are rejected.
		}
		private static bool RejectSendMyPartyInfo2( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string profile_url , int elo , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery , int s1_item1 , int s1_item2 , int s2_item1 , int s2_item2 , int s3_item1 , int s3_item2 )
		{
			return false; // for security, all unhandled RMI execution request are rejected.
		}
		private static bool RejectSendMyPartyInfo3( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string profile_url , int pscore , int elo , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery , int s1_item1 , int s1_item2 , int s2_item1 , int s2_item2 , int s3_item1 , int s3_item2 )
		{
			return false; // for security, all unhandled RMI execution request are rejected.
		}
		/// <summary>
		/// Returns false for any party data, so a SendMyLowRankPartyInfo field set to this method
		/// would report every 3008 message as not implemented.
		/// </summary>
		private static bool RejectSendMyLowRankPartyInfo( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string profile_url , int pscore , int elo , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery , int s1_item1 , int s1_item2 , int s2_item1 , int s2_item2 , int s3_item1 , int s3_item2 )
		{
			return false; // for security, all unhandled RMI execution request are rejected.
		}
		#endregion
	}
}
