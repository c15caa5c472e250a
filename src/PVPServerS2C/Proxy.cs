#pragma warning disable 1591

namespace PVPServerS2C {
	/// <summary>
	/// The sending half of an RMI pair built on Nettention.Proud.RmiProxy. Each public method
	/// returns the bool that RmiSend gives back, so callers learn whether the send went through
	/// from that value alone.
	/// </summary>
	public class Proxy : Nettention.Proud.RmiProxy {

		/// <summary>
		/// These names are passed to RmiSend next to the numeric RmiID. They are only labels, and
		/// the numeric RmiID written into the message is what identifies the call.
		/// </summary>
		const string RmiName_LoginResult = "LoginResult";
		const string RmiName_First = "LoginResult";
		const string RmiName_JoinChannelResult = "JoinChannelResult";
		const string RmiName_Chat = "Chat";
		const string RmiName_SearchPVPOpponentResult = "SearchPVPOpponentResult";
		const string RmiName_SearchPVPOpponentResult2 = "SearchPVPOpponentResult2";
		const string RmiName_SearchLowRankPVPOpponentResult = "SearchLowRankPVPOpponentResult";

		/// <summary>
		/// Sends the outcome of a login to one host as three fields: Result,
		/// recommend_channel_index and message, in that order.
		/// </summary>
		public bool LoginResult(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,int Result,int recommend_channel_index,string message)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.LoginResult;
			// The RmiID must come before any argument. It is read from the same Common field that
			// is later passed to RmiSend, so if either place changes, both must change together.
			msg__.Write(rmiID__);
			// The order of the Write calls is the wire layout. A receiver reading fields one after
			// another must read Result, then recommend_channel_index, then message; swapping two
			// writes of the same type would shift values without any type error.
			Nettention.Proud.Marshaler.Write(msg__,Result);
			Nettention.Proud.Marshaler.Write(msg__,recommend_channel_index);
			Nettention.Proud.Marshaler.Write(msg__,message);

			// The single-host overloads turn one HostID into a one-slot array, so the body matches
			// the array overload and the send goes through a single RmiSend call.
			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_LoginResult, Common.LoginResult); 
		}
		/// <summary>
		/// The same message body as the single-host overload, sent to every HostID in remotes in
		/// one RmiSend call instead of one call per host.
		/// </summary>
		public bool LoginResult(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,int Result,int recommend_channel_index,string message)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.LoginResult;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,Result);
			Nettention.Proud.Marshaler.Write(msg__,recommend_channel_index);
			Nettention.Proud.Marshaler.Write(msg__,message);

			// No wrapping step is needed here: the caller's array goes straight to RmiSend, so its
			// length and contents decide which hosts are addressed.
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_LoginResult, Common.LoginResult); 
		}
		/// <summary>
		/// Reports the result of a channel join as two ints, Result followed by channel_idx,
		/// addressed to one host.
		/// </summary>
		public bool JoinChannelResult(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,int Result,int channel_idx)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.JoinChannelResult;
			msg__.Write(rmiID__);
			// Both fields are int, so only their order tells them apart on the receiving side.
			Nettention.Proud.Marshaler.Write(msg__,Result);
			Nettention.Proud.Marshaler.Write(msg__,channel_idx);

			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_JoinChannelResult, Common.JoinChannelResult); 
		}
		/// <summary>
		/// Array overload of the channel-join result. Its payload is identical to the single-host
		/// form, so either form can be used for the same receiver.
		/// </summary>
		public bool JoinChannelResult(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,int Result,int channel_idx)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.JoinChannelResult;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,Result);
			Nettention.Proud.Marshaler.Write(msg__,channel_idx);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_JoinChannelResult, Common.JoinChannelResult); 
		}
		/// <summary>
		/// Delivers one chat string to a single host. The payload is just the RmiID followed by
		/// chat_msg.
		/// </summary>
		public bool Chat(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string chat_msg)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.Chat;
			msg__.Write(rmiID__);
			// The only argument is chat_msg, so the text is the whole body after the ID.
			Nettention.Proud.Marshaler.Write(msg__,chat_msg);

			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_Chat, Common.Chat); 
		}
		/// <summary>
		/// Broadcast form of Chat: one message is built once and handed to RmiSend with every
		/// target in remotes.
		/// </summary>
		public bool Chat(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,string chat_msg)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.Chat;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,chat_msg);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_Chat, Common.Chat); 
		}
		/// <summary>
		/// Sends one opponent found by a search: 19 fields after the ID. These are result, usn,
		/// profile_url and nick (4), three random seeds (7), then four fields for each of three
		/// slots (19).
		/// </summary>
		public bool SearchPVPOpponentResult(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,
                int result, int usn, string profile_url, string nick,    
                int random_seed1, int random_seed2, int random_seed3, 
                int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, 
                int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, 
                int s3_charid, short s3_level, short s3_enchant, byte s3_stratery)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			// This call has its own RmiID separate from the two other search results, even though
			// their leading 19 fields share one layout.
			Nettention.Proud.RmiID rmiID__ = Common.SearchPVPOpponentResult;
			msg__.Write(rmiID__);
			// usn is written second, before the two strings. A reader must consume it in that
			// place or every later field is misaligned.
			Nettention.Proud.Marshaler.Write(msg__, result);
            Nettention.Proud.Marshaler.Write(msg__, usn);
			Nettention.Proud.Marshaler.Write(msg__, profile_url);
			Nettention.Proud.Marshaler.Write(msg__, nick);
			// The three seeds go out as separate ints in the order seed1, seed2, seed3, which is
			// the order the receiving code sees them in.
			Nettention.Proud.Marshaler.Write(msg__, random_seed1);
			Nettention.Proud.Marshaler.Write(msg__, random_seed2);
			Nettention.Proud.Marshaler.Write(msg__, random_seed3);
            // Each slot is written as a block of charid (int), level (short), enchant (short) and
            // stratery (byte), slot 1 then 2 then 3. Marshaler.Write overloads are chosen by the
            // argument's static type, so changing level from short to int changes how many bytes
            // are written.
            Nettention.Proud.Marshaler.Write(msg__, s1_charid);
            Nettention.Proud.Marshaler.Write(msg__, s1_level);
            Nettention.Proud.Marshaler.Write(msg__, s1_enchant);
            // The byte-typed stratery ends each slot block. Passing a wider value here needs the
            // parameter type changed on both the sender and the reader.
            Nettention.Proud.Marshaler.Write(msg__, s1_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s2_charid);
            Nettention.Proud.Marshaler.Write(msg__, s2_level);
            Nettention.Proud.Marshaler.Write(msg__, s2_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s2_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s3_charid);
            Nettention.Proud.Marshaler.Write(msg__, s3_level);
            Nettention.Proud.Marshaler.Write(msg__, s3_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s3_stratery);

			// Same one-host wrapping as in the other single-recipient overloads, done after the
			// body is fully written.
			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SearchPVPOpponentResult, Common.SearchPVPOpponentResult); 
		}
		/// <summary>
		/// Multi-host overload of the search result. The field list and order match the single-host
		/// form exactly, so a change to one must be copied to the other.
		/// </summary>
		public bool SearchPVPOpponentResult(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,
                int result, int usn, string profile_url, string nick,    
                int random_seed1, int random_seed2, int random_seed3, 
                int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, 
                int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, 
                int s3_charid, short s3_level, short s3_enchant, byte s3_stratery)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SearchPVPOpponentResult;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__, result);
            Nettention.Proud.Marshaler.Write(msg__, usn);
			Nettention.Proud.Marshaler.Write(msg__, profile_url);
			Nettention.Proud.Marshaler.Write(msg__, nick);
			Nettention.Proud.Marshaler.Write(msg__, random_seed1);
			Nettention.Proud.Marshaler.Write(msg__, random_seed2);
			Nettention.Proud.Marshaler.Write(msg__, random_seed3);
            Nettention.Proud.Marshaler.Write(msg__, s1_charid);
            Nettention.Proud.Marshaler.Write(msg__, s1_level);
            Nettention.Proud.Marshaler.Write(msg__, s1_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s1_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s2_charid);
            Nettention.Proud.Marshaler.Write(msg__, s2_level);
            Nettention.Proud.Marshaler.Write(msg__, s2_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s2_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s3_charid);
            Nettention.Proud.Marshaler.Write(msg__, s3_level);
            Nettention.Proud.Marshaler.Write(msg__, s3_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s3_stratery);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SearchPVPOpponentResult, Common.SearchPVPOpponentResult); 
		}
		/// <summary>
		/// Extends the search result with six item ints, 25 fields after the ID. The first 19 keep
		/// the layout of SearchPVPOpponentResult, and the items follow at the end.
		/// </summary>
		public bool SearchPVPOpponentResult2(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,
                int result, int usn, string profile_url, string nick,    
                int random_seed1, int random_seed2, int random_seed3, 
                int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, 
                int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, 
                int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, 
                int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			// A separate RmiID lets receivers tell the 25-field form from the 19-field one before
			// reading any field.
			Nettention.Proud.RmiID rmiID__ = Common.SearchPVPOpponentResult2;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,result);
            Nettention.Proud.Marshaler.Write(msg__, usn);
			Nettention.Proud.Marshaler.Write(msg__,profile_url);
			Nettention.Proud.Marshaler.Write(msg__,nick);
			Nettention.Proud.Marshaler.Write(msg__,random_seed1);
			Nettention.Proud.Marshaler.Write(msg__,random_seed2);
			Nettention.Proud.Marshaler.Write(msg__,random_seed3);
            Nettention.Proud.Marshaler.Write(msg__, s1_charid );
            Nettention.Proud.Marshaler.Write(msg__, s1_level   );
            Nettention.Proud.Marshaler.Write(msg__, s1_enchant );
            Nettention.Proud.Marshaler.Write(msg__, s1_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s2_charid);
            Nettention.Proud.Marshaler.Write(msg__, s2_level);
            Nettention.Proud.Marshaler.Write(msg__, s2_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s2_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s3_charid);
            Nettention.Proud.Marshaler.Write(msg__, s3_level);
            Nettention.Proud.Marshaler.Write(msg__, s3_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s3_stratery);
			// Items are grouped per slot, two each, item1 then item2, for slots 1, 2 and 3 in
			// turn. They come after all three slot blocks, not inside them.
			Nettention.Proud.Marshaler.Write(msg__,s1_item1);
			Nettention.Proud.Marshaler.Write(msg__,s1_item2);
			Nettention.Proud.Marshaler.Write(msg__,s2_item1);
			Nettention.Proud.Marshaler.Write(msg__,s2_item2);
			Nettention.Proud.Marshaler.Write(msg__,s3_item1);
			Nettention.Proud.Marshaler.Write(msg__,s3_item2);

			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SearchPVPOpponentResult2, Common.SearchPVPOpponentResult2); 
		}
		/// <summary>
		/// Array overload of the 25-field result. It must keep the same 25 writes in the same order
		/// as its single-host overload.
		/// </summary>
		public bool SearchPVPOpponentResult2(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,
                int result, int usn, string profile_url, string nick,    
                int random_seed1, int random_seed2, int random_seed3, 
                int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, 
                int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, 
                int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, 
                int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SearchPVPOpponentResult2;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,result);
            Nettention.Proud.Marshaler.Write(msg__, usn);
			Nettention.Proud.Marshaler.Write(msg__,profile_url);
			Nettention.Proud.Marshaler.Write(msg__,nick);
			Nettention.Proud.Marshaler.Write(msg__,random_seed1);
			Nettention.Proud.Marshaler.Write(msg__,random_seed2);
			Nettention.Proud.Marshaler.Write(msg__,random_seed3);
            Nettention.Proud.Marshaler.Write(msg__, s1_charid );
            Nettention.Proud.Marshaler.Write(msg__, s1_level   );
            Nettention.Proud.Marshaler.Write(msg__, s1_enchant );
            Nettention.Proud.Marshaler.Write(msg__, s1_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s2_charid);
            Nettention.Proud.Marshaler.Write(msg__, s2_level);
            Nettention.Proud.Marshaler.Write(msg__, s2_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s2_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s3_charid);
            Nettention.Proud.Marshaler.Write(msg__, s3_level);
            Nettention.Proud.Marshaler.Write(msg__, s3_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s3_stratery);
			// The six item writes close the message here as well. Adding a field after them needs
			// the same change in every overload of this call.
			Nettention.Proud.Marshaler.Write(msg__,s1_item1);
			Nettention.Proud.Marshaler.Write(msg__,s1_item2);
			Nettention.Proud.Marshaler.Write(msg__,s2_item1);
			Nettention.Proud.Marshaler.Write(msg__,s2_item2);
			Nettention.Proud.Marshaler.Write(msg__,s3_item1);
			Nettention.Proud.Marshaler.Write(msg__,s3_item2);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SearchPVPOpponentResult2, Common.SearchPVPOpponentResult2); 
		}
        /// <summary>
        /// Has the same 25-field layout as SearchPVPOpponentResult2 but is sent under its own
        /// RmiID, so only the ID tells the two apart on the wire.
        /// </summary>
        public bool SearchLowRankPVPOpponentResult(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext,
                int result, int usn, string profile_url, string nick,
                int random_seed1, int random_seed2, int random_seed3,
                int s1_charid, short s1_level, short s1_enchant, byte s1_stratery,
                int s2_charid, short s2_level, short s2_enchant, byte s2_stratery,
                int s3_charid, short s3_level, short s3_enchant, byte s3_stratery,
                int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
        {
            Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
            // Because the body matches SearchPVPOpponentResult2 field for field, using the wrong
            // Common ID here would send the message to the other call's handler without any decode
            // error.
            Nettention.Proud.RmiID rmiID__ = Common.SearchLowRankPVPOpponentResult;
            msg__.Write(rmiID__);
            Nettention.Proud.Marshaler.Write(msg__, result);
            Nettention.Proud.Marshaler.Write(msg__, usn);
            Nettention.Proud.Marshaler.Write(msg__, profile_url);
            Nettention.Proud.Marshaler.Write(msg__, nick);
            Nettention.Proud.Marshaler.Write(msg__, random_seed1);
            Nettention.Proud.Marshaler.Write(msg__, random_seed2);
            Nettention.Proud.Marshaler.Write(msg__, random_seed3);
            Nettention.Proud.Marshaler.Write(msg__, s1_charid);
            Nettention.Proud.Marshaler.Write(msg__, s1_level);
            Nettention.Proud.Marshaler.Write(msg__, s1_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s1_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s2_charid);
            Nettention.Proud.Marshaler.Write(msg__, s2_level);
            Nettention.Proud.Marshaler.Write(msg__, s2_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s2_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s3_charid);
            Nettention.Proud.Marshaler.Write(msg__, s3_level);
            Nettention.Proud.Marshaler.Write(msg__, s3_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s3_stratery);
            // Items come last in the same per-slot order, two per slot, giving 25 argument writes
            // in all.
            Nettention.Proud.Marshaler.Write(msg__, s1_item1);
            Nettention.Proud.Marshaler.Write(msg__, s1_item2);
            Nettention.Proud.Marshaler.Write(msg__, s2_item1);
            Nettention.Proud.Marshaler.Write(msg__, s2_item2);
            Nettention.Proud.Marshaler.Write(msg__, s3_item1);
            Nettention.Proud.Marshaler.Write(msg__, s3_item2);

            Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
            remotes[0] = remote;
            return base.RmiSend(remotes, rmiContext, msg__, RmiName_SearchLowRankPVPOpponentResult, Common.SearchLowRankPVPOpponentResult);
        }
        /// <summary>
        /// Array overload of the low-rank search result. Its 25 writes mirror the single-host
        /// version one for one.
        /// </summary>
        public bool SearchLowRankPVPOpponentResult(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext,
                int result, int usn, string profile_url, string nick,
                int random_seed1, int random_seed2, int random_seed3,
                int s1_charid, short s1_level, short s1_enchant, byte s1_stratery,
                int s2_charid, short s2_level, short s2_enchant, byte s2_stratery,
                int s3_charid, short s3_level, short s3_enchant, byte s3_stratery,
                int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
        {
            Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
            Nettention.Proud.RmiID rmiID__ = Common.SearchLowRankPVPOpponentResult;
            msg__.Write(rmiID__);
            Nettention.Proud.Marshaler.Write(msg__, result);
            Nettention.Proud.Marshaler.Write(msg__, usn);
            Nettention.Proud.Marshaler.Write(msg__, profile_url);
            Nettention.Proud.Marshaler.Write(msg__, nick);
            Nettention.Proud.Marshaler.Write(msg__, random_seed1);
            Nettention.Proud.Marshaler.Write(msg__, random_seed2);
            Nettention.Proud.Marshaler.Write(msg__, random_seed3);
            Nettention.Proud.Marshaler.Write(msg__, s1_charid);
            Nettention.Proud.Marshaler.Write(msg__, s1_level);
            Nettention.Proud.Marshaler.Write(msg__, s1_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s1_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s2_charid);
            Nettention.Proud.Marshaler.Write(msg__, s2_level);
            Nettention.Proud.Marshaler.Write(msg__, s2_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s2_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s3_charid);
            Nettention.Proud.Marshaler.Write(msg__, s3_level);
            Nettention.Proud.Marshaler.Write(msg__, s3_enchant);
            Nettention.Proud.Marshaler.Write(msg__, s3_stratery);
            Nettention.Proud.Marshaler.Write(msg__, s1_item1);
            Nettention.Proud.Marshaler.Write(msg__, s1_item2);
            Nettention.Proud.Marshaler.Write(msg__, s2_item1);
            Nettention.Proud.Marshaler.Write(msg__, s2_item2);
            Nettention.Proud.Marshaler.Write(msg__, s3_item1);
            Nettention.Proud.Marshaler.Write(msg__, s3_item2);

            // This call passes the low-rank name constant and RmiID, which must stay the ones
            // written at the head of the message above.
            return base.RmiSend(remotes, rmiContext, msg__, RmiName_SearchLowRankPVPOpponentResult, Common.SearchLowRankPVPOpponentResult);
        }
        /// <summary>
        /// Gives the base class the shared Common.RmiIDList rather than a list built here, so
        /// adding a call requires its ID to appear in that shared list.
        /// </summary>
        public override Nettention.Proud.RmiID[] GetRmiIDList() { return Common.RmiIDList; }
	}
}
