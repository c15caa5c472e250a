/*
 * Decodes server-to-client remote calls from a received Proud message and hands each one to a
 * replaceable delegate field. ProcessReceivedMessage reads the leading RmiID, picks the matching
 * case, unmarshals that call's arguments in a fixed order, runs the post-read check, optionally
 * emits a notify string and profiling summaries, and then invokes the handler. The constructor
 * installs default handlers that return false, so a call with no game handler only raises a
 * not-implemented warning instead of a null-delegate exception. If the ID can't be read or isn't
 * one of the six here, the read offset is restored and false is returned, leaving the message as
 * it was found.
 */
using System;
using Nettention.Proud;
namespace PVPServerS2C
{
	/// <summary>
	/// Server-to-client receiving stub for PVPServerS2C, the half that ChatClient, PVPClient and
	/// ClickStartGame attach to. Each call is read in the order PVPServerS2C.Proxy writes it and
	/// handed to a public delegate field; until the game sets one, a handler returning false answers.
	/// </summary>
	public class Stub : RmiStub
	{
		/// <summary>
		/// Handler parameters after rmiContext follow the exact order in which the matching case
		/// reads them from the message. Returning false makes the dispatcher call
		/// ShowNotImplementedRmiWarning for this call name.
		/// </summary>
		public delegate bool LoginResultDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int Result , int recommend_channel_index , string message );
		const string RmiName_LoginResult = "LoginResult";
		/// <summary>
		/// Holds the same name as RmiName_LoginResult, the call with the lowest ID in this set.
		/// </summary>
		const string RmiName_First = "LoginResult";
		/// <summary>
		/// IDs run 4001 to 4006, one per call, and each is a case label in ProcessReceivedMessage;
		/// an ID the sender writes that isn't listed here falls to the default branch and is not
		/// handled.
		/// </summary>
		const RmiID RmiId_LoginResult = (RmiID)4001;
		/// <summary>
		/// Public field that game code overwrites with its own handler; until then it holds the
		/// false-returning default set in the constructor.
		/// </summary>
		public LoginResultDelegate LoginResult;
		public delegate bool JoinChannelResultDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int Result , int channel_idx );
		const string RmiName_JoinChannelResult = "JoinChannelResult";
		const RmiID RmiId_JoinChannelResult = (RmiID)4002;
		public JoinChannelResultDelegate JoinChannelResult;
		public delegate bool ChatDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , string chat_msg );
		const string RmiName_Chat = "Chat";
		const RmiID RmiId_Chat = (RmiID)4003;
		public ChatDelegate Chat;
		/// <summary>
		/// Payload of 21 values: result, usn, profile_url, nick, three random seeds, then three
		/// slots, each with an int charid, a short level, a short enchant and a byte stratery.
		/// </summary>
		public delegate bool SearchPVPOpponentResultDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int result , int usn , string profile_url , string nick , int random_seed1 , int random_seed2 , int random_seed3 , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery );
		const string RmiName_SearchPVPOpponentResult = "SearchPVPOpponentResult";
		const RmiID RmiId_SearchPVPOpponentResult = (RmiID)4004;
		public SearchPVPOpponentResultDelegate SearchPVPOpponentResult;
		/// <summary>
		/// Same 21 leading values as SearchPVPOpponentResult, followed by six ints, two items per
		/// slot, appended after all the slot fields rather than interleaved with them.
		/// </summary>
		public delegate bool SearchPVPOpponentResult2Delegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int result , int usn , string profile_url , string nick , int random_seed1 , int random_seed2 , int random_seed3 , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery , int s1_item1 , int s1_item2 , int s2_item1 , int s2_item2 , int s3_item1 , int s3_item2 );
		const string RmiName_SearchPVPOpponentResult2 = "SearchPVPOpponentResult2";
		const RmiID RmiId_SearchPVPOpponentResult2 = (RmiID)4005;
		public SearchPVPOpponentResult2Delegate SearchPVPOpponentResult2;
		/// <summary>
		/// Argument layout matches SearchPVPOpponentResult2 exactly; only the ID (4006), the name
		/// and the handler field differ.
		/// </summary>
		public delegate bool SearchLowRankPVPOpponentResultDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int result , int usn , string profile_url , string nick , int random_seed1 , int random_seed2 , int random_seed3 , int s1_charid , short s1_level , short s1_enchant , byte s1_stratery , int s2_charid , short s2_level , short s2_enchant , byte s2_stratery , int s3_charid , short s3_level , short s3_enchant , byte s3_stratery , int s1_item1 , int s1_item2 , int s2_item1 , int s2_item2 , int s3_item1 , int s3_item2 );
		const string RmiName_SearchLowRankPVPOpponentResult = "SearchLowRankPVPOpponentResult";
		const RmiID RmiId_SearchLowRankPVPOpponentResult = (RmiID)4006;
		public SearchLowRankPVPOpponentResultDelegate SearchLowRankPVPOpponentResult;
		
		/// <summary>
		/// Gives every handler field a non-null default so ProcessReceivedMessage can invoke any of
		/// them without a null check.
		/// </summary>
		public Stub()
		{
			LoginResult = new LoginResultDelegate( ( remote, rmiContext , _Result , _recommend_channel_index , _message )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			JoinChannelResult = new JoinChannelResultDelegate( ( remote, rmiContext , _Result , _channel_idx )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			Chat = new ChatDelegate( ( remote, rmiContext , _chat_msg )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			SearchPVPOpponentResult = new SearchPVPOpponentResultDelegate( ( remote, rmiContext , _result , _usn , _profile_url , _nick , _random_seed1 , _random_seed2 , _random_seed3 , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			SearchPVPOpponentResult2 = new SearchPVPOpponentResult2Delegate( ( remote, rmiContext , _result , _usn , _profile_url , _nick , _random_seed1 , _random_seed2 , _random_seed3 , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery , _s1_item1 , _s1_item2 , _s2_item1 , _s2_item2 , _s3_item1 , _s3_item2 )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
			SearchLowRankPVPOpponentResult = new SearchLowRankPVPOpponentResultDelegate( ( remote, rmiContext , _result , _usn , _profile_url , _nick , _random_seed1 , _random_seed2 , _random_seed3 , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery , _s1_item1 , _s1_item2 , _s2_item1 , _s2_item2 , _s3_item1 , _s3_item2 )=>
			{
				return false; // for security, all unhandled RMI execution request are rejected.
			}
			);
		}
		
		/// <summary>
		/// Returns true when the message carried one of this stub's IDs and was dispatched,
		/// whatever the handler itself returned; returns false when the ID can't be read or isn't
		/// recognised, with the read offset put back.
		/// </summary>
		public override bool ProcessReceivedMessage( Nettention.Proud.ReceivedMessage pa, object hostTag )
		{
			HostID remote = pa.RemoteHostID;
			// A missing sender ID only triggers a warning; decoding and dispatch still go ahead
			// with that value as remote.
			if( remote == HostID.HostID_None)
			{
				ShowUnknownHostIDWarning( remote ); 
			} 
			
			Message __msg = pa.ReadOnlyMessage;
			// Saved so that an unreadable or unrecognised ID can be rolled back and the message's
			// position left untouched.
			int __readOffset = __msg.ReadOffset;
			RmiID __rmiID = RmiID.RmiID_None;
			// If not even the ID can be read, the offset is restored and the message is reported
			// as not handled.
			if( __msg.Read(out __rmiID) == false )
			{
				__msg.ReadOffset = __readOffset;
				return false;
			}
			switch( __rmiID )
			{
			case RmiId_LoginResult:
				{
					// A fresh context is built for each call, carrying the sender, whether the
					// message came relayed, and the hostTag passed to this method.
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// Reads must stay in wire order: moving or retyping one Read shifts every
					// field that follows it. Here the order is Result, then
					// recommend_channel_index, then message.
					int _Result; Nettention.Proud.Marshaler.Read( __msg, out _Result );
					int _recommend_channel_index; Nettention.Proud.Marshaler.Read( __msg, out _recommend_channel_index );
					string _message; Nettention.Proud.Marshaler.Read( __msg, out _message );
					// Runs only after every argument has been read, so it sees the final read
					// position, and it receives the call name for its report.
					core.PostCheckReadMessage(__msg, RmiName_LoginResult);
					// The notify text is each argument's ToString followed by a comma, trailing
					// comma included; for Result 1, index 3 and message "ok" it is "1,3,ok,".
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						strTemp += _Result.ToString() + ",";
						strTemp += _recommend_channel_index.ToString() + ",";
						strTemp += _message.ToString() + ",";
						NotifyCallFromStub(RmiId_LoginResult, RmiName_LoginResult,strTemp);
					}
					// The before-summary is built only when profiling is on; it records the ID,
					// name, sender and hostTag of the call about to run.
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_LoginResult;
						beforeRmiSummary.rmiName = RmiName_LoginResult;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					// The start tick is taken even when profiling is off. Both ticks are cast to
					// uint and subtracted in uint, so a wrap of the counter still yields the true
					// gap: start 4294967290 and end 5 give an elapsed time of 11.
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// A false result only produces a warning; the case still breaks out and the
					// method returns true.
					bool ret = LoginResult( remote, rmiContext , _Result , _recommend_channel_index , _message );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_LoginResult);
					// Elapsed time covers just the handler call, measured from the tick taken just
					// before it.
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_LoginResult;
						afterRmiSummary.rmiName = RmiName_LoginResult;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				// Each handled case breaks out to the final return true; none of them rewinds the
				// read offset.
				break;
			// Two ints in the order Result, channel_idx; otherwise the same context, check,
			// notify, profile and dispatch steps as LoginResult.
			case RmiId_JoinChannelResult:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// Result is read before channel_idx; swapping them would hand each value to
					// the other parameter.
					int _Result; Nettention.Proud.Marshaler.Read( __msg, out _Result );
					int _channel_idx; Nettention.Proud.Marshaler.Read( __msg, out _channel_idx );
					core.PostCheckReadMessage(__msg, RmiName_JoinChannelResult);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						strTemp += _Result.ToString() + ",";
						strTemp += _channel_idx.ToString() + ",";
						NotifyCallFromStub(RmiId_JoinChannelResult, RmiName_JoinChannelResult,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_JoinChannelResult;
						beforeRmiSummary.rmiName = RmiName_JoinChannelResult;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					bool ret = JoinChannelResult( remote, rmiContext , _Result , _channel_idx );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_JoinChannelResult);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_JoinChannelResult;
						afterRmiSummary.rmiName = RmiName_JoinChannelResult;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// Carries a single string; the notify text is that string followed by a comma.
			case RmiId_Chat:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// The only argument, so the post-read check follows it directly.
					string _chat_msg; Nettention.Proud.Marshaler.Read( __msg, out _chat_msg );
					core.PostCheckReadMessage(__msg, RmiName_Chat);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						strTemp += _chat_msg.ToString() + ",";
						NotifyCallFromStub(RmiId_Chat, RmiName_Chat,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_Chat;
						beforeRmiSummary.rmiName = RmiName_Chat;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					bool ret = Chat( remote, rmiContext , _chat_msg );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_Chat);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_Chat;
						afterRmiSummary.rmiName = RmiName_Chat;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// Reads 21 values whose widths differ: level and enchant are shorts and stratery is a
			// byte, so each Read's out type must match the sender's exactly or every later field
			// is misaligned.
			case RmiId_SearchPVPOpponentResult:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					int _result; Nettention.Proud.Marshaler.Read( __msg, out _result );
					int _usn; Nettention.Proud.Marshaler.Read( __msg, out _usn );
					string _profile_url; Nettention.Proud.Marshaler.Read( __msg, out _profile_url );
					string _nick; Nettention.Proud.Marshaler.Read( __msg, out _nick );
					// The three random seeds come between nick and the first slot's charid.
					int _random_seed1; Nettention.Proud.Marshaler.Read( __msg, out _random_seed1 );
					int _random_seed2; Nettention.Proud.Marshaler.Read( __msg, out _random_seed2 );
					int _random_seed3; Nettention.Proud.Marshaler.Read( __msg, out _random_seed3 );
					// Slots are read whole and in turn: charid, level, enchant, stratery for slot
					// 1, then the same four for slot 2 and slot 3.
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
					// Runs after the last slot-3 byte, the 21st value.
					core.PostCheckReadMessage(__msg, RmiName_SearchPVPOpponentResult);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						// Joins all 21 values in read order, each followed by a comma.
						strTemp += _result.ToString() + ",";
						strTemp += _usn.ToString() + ",";
						strTemp += _profile_url.ToString() + ",";
						strTemp += _nick.ToString() + ",";
						strTemp += _random_seed1.ToString() + ",";
						strTemp += _random_seed2.ToString() + ",";
						strTemp += _random_seed3.ToString() + ",";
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
						NotifyCallFromStub(RmiId_SearchPVPOpponentResult, RmiName_SearchPVPOpponentResult,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_SearchPVPOpponentResult;
						beforeRmiSummary.rmiName = RmiName_SearchPVPOpponentResult;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// Arguments are passed to the handler in the same order they were read.
					bool ret = SearchPVPOpponentResult( remote, rmiContext , _result , _usn , _profile_url , _nick , _random_seed1 , _random_seed2 , _random_seed3 , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_SearchPVPOpponentResult);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_SearchPVPOpponentResult;
						afterRmiSummary.rmiName = RmiName_SearchPVPOpponentResult;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// The first 21 reads are identical to SearchPVPOpponentResult; six item ints follow.
			case RmiId_SearchPVPOpponentResult2:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					int _result; Nettention.Proud.Marshaler.Read( __msg, out _result );
					int _usn; Nettention.Proud.Marshaler.Read( __msg, out _usn );
					string _profile_url; Nettention.Proud.Marshaler.Read( __msg, out _profile_url );
					string _nick; Nettention.Proud.Marshaler.Read( __msg, out _nick );
					int _random_seed1; Nettention.Proud.Marshaler.Read( __msg, out _random_seed1 );
					int _random_seed2; Nettention.Proud.Marshaler.Read( __msg, out _random_seed2 );
					int _random_seed3; Nettention.Proud.Marshaler.Read( __msg, out _random_seed3 );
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
					// The item pairs come only after all three slots' stratery bytes, ordered
					// s1_item1, s1_item2, s2_item1, s2_item2, s3_item1, s3_item2.
					int _s1_item1; Nettention.Proud.Marshaler.Read( __msg, out _s1_item1 );
					int _s1_item2; Nettention.Proud.Marshaler.Read( __msg, out _s1_item2 );
					int _s2_item1; Nettention.Proud.Marshaler.Read( __msg, out _s2_item1 );
					int _s2_item2; Nettention.Proud.Marshaler.Read( __msg, out _s2_item2 );
					int _s3_item1; Nettention.Proud.Marshaler.Read( __msg, out _s3_item1 );
					int _s3_item2; Nettention.Proud.Marshaler.Read( __msg, out _s3_item2 );
					// Checked after the 27th value, s3_item2.
					core.PostCheckReadMessage(__msg, RmiName_SearchPVPOpponentResult2);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						// The notify text lists the 21 shared values first, then the six items,
						// matching the read order.
						strTemp += _result.ToString() + ",";
						strTemp += _usn.ToString() + ",";
						strTemp += _profile_url.ToString() + ",";
						strTemp += _nick.ToString() + ",";
						strTemp += _random_seed1.ToString() + ",";
						strTemp += _random_seed2.ToString() + ",";
						strTemp += _random_seed3.ToString() + ",";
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
						NotifyCallFromStub(RmiId_SearchPVPOpponentResult2, RmiName_SearchPVPOpponentResult2,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_SearchPVPOpponentResult2;
						beforeRmiSummary.rmiName = RmiName_SearchPVPOpponentResult2;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// Passes all 27 values in read order.
					bool ret = SearchPVPOpponentResult2( remote, rmiContext , _result , _usn , _profile_url , _nick , _random_seed1 , _random_seed2 , _random_seed3 , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery , _s1_item1 , _s1_item2 , _s2_item1 , _s2_item2 , _s3_item1 , _s3_item2 );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_SearchPVPOpponentResult2);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_SearchPVPOpponentResult2;
						afterRmiSummary.rmiName = RmiName_SearchPVPOpponentResult2;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// Same 27-value layout and steps as SearchPVPOpponentResult2, under ID 4006 and
			// dispatched to its own handler.
			case RmiId_SearchLowRankPVPOpponentResult:
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					// Reads mirror the SearchPVPOpponentResult2 case line for line; a change to
					// one layout needs the same change here only if both calls change on the wire.
					int _result; Nettention.Proud.Marshaler.Read( __msg, out _result );
					int _usn; Nettention.Proud.Marshaler.Read( __msg, out _usn );
					string _profile_url; Nettention.Proud.Marshaler.Read( __msg, out _profile_url );
					string _nick; Nettention.Proud.Marshaler.Read( __msg, out _nick );
					int _random_seed1; Nettention.Proud.Marshaler.Read( __msg, out _random_seed1 );
					int _random_seed2; Nettention.Proud.Marshaler.Read( __msg, out _random_seed2 );
					int _random_seed3; Nettention.Proud.Marshaler.Read( __msg, out _random_seed3 );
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
					core.PostCheckReadMessage(__msg, RmiName_SearchLowRankPVPOpponentResult);
					if( enableNotifyCallFromStub )
					{
						String strTemp = String.Empty;
						strTemp += _result.ToString() + ",";
						strTemp += _usn.ToString() + ",";
						strTemp += _profile_url.ToString() + ",";
						strTemp += _nick.ToString() + ",";
						strTemp += _random_seed1.ToString() + ",";
						strTemp += _random_seed2.ToString() + ",";
						strTemp += _random_seed3.ToString() + ",";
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
						NotifyCallFromStub(RmiId_SearchLowRankPVPOpponentResult, RmiName_SearchLowRankPVPOpponentResult,strTemp);
					}
					if( enableStubProfiling )
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiId_SearchLowRankPVPOpponentResult;
						beforeRmiSummary.rmiName = RmiName_SearchLowRankPVPOpponentResult;
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					uint stubProfilingStart = (uint)Environment.TickCount;
					
					// A false return here gives the not-implemented warning under this call's own
					// name.
					bool ret = SearchLowRankPVPOpponentResult( remote, rmiContext , _result , _usn , _profile_url , _nick , _random_seed1 , _random_seed2 , _random_seed3 , _s1_charid , _s1_level , _s1_enchant , _s1_stratery , _s2_charid , _s2_level , _s2_enchant , _s2_stratery , _s3_charid , _s3_level , _s3_enchant , _s3_stratery , _s1_item1 , _s1_item2 , _s2_item1 , _s2_item2 , _s3_item1 , _s3_item2 );
					if( ret == false )
						core.ShowNotImplementedRmiWarning(RmiName_SearchLowRankPVPOpponentResult);
					if( enableStubProfiling )
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiId_SearchLowRankPVPOpponentResult;
						afterRmiSummary.rmiName = RmiName_SearchLowRankPVPOpponentResult;
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = (uint)Environment.TickCount - stubProfilingStart;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// An ID not in this stub undoes the ID read by restoring the saved offset, then
			// reports the message as not handled.
			default:
				__msg.ReadOffset = __readOffset;
				return false;
			}
			// Reached only through a case's break, that is, when one of the six IDs was
			// dispatched.
			return true;
		}
		
		/// <summary>
		/// Every instance returns the same list held in Common rather than one built per stub.
		/// </summary>
		public override RmiID[] GetRmiIDList{ get{ return Common.RmiIDList; }}
	}
}
