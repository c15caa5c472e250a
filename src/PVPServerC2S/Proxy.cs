/*
 * Builds PVPServerC2S messages and hands them to the RMI base class. Every call creates a new
 * Message, writes the method's RmiID from Common first, marshals each argument in parameter order,
 * and passes the message with its name and id to RmiSend. The proxy keeps no state of its own, so
 * calls are independent. A single-host overload only wraps its host in a one-element array, so
 * both forms build the same bytes. Changing any parameter's order or type changes that layout for
 * every receiver.
 */
#pragma warning disable 1591

namespace PVPServerC2S {
	/// <summary>
	/// Client-to-server sending proxy for PVPServerC2S, the half that ChatClient and PVPClient
	/// use. Each call writes its id and then its fields in the order PVPServerC2S.Stub reads them;
	/// each comes as a single-host and an array-of-hosts form.
	/// </summary>
	public class Proxy : Nettention.Proud.RmiProxy {

		/// <summary>
		/// Names handed to RmiSend next to the matching Common id; this code writes only the id
		/// into the message, never the name.
		/// </summary>
		const string RmiName_Login = "Login";
		const string RmiName_First = "Login";
		const string RmiName_SendChat = "SendChat";
		const string RmiName_JoinChannel = "JoinChannel";
		const string RmiName_CloseMe = "CloseMe";
		const string RmiName_SendMyPartyInfo = "SendMyPartyInfo";
		const string RmiName_SendMyPartyInfo2 = "SendMyPartyInfo2";
		const string RmiName_SendMyPartyInfo3 = "SendMyPartyInfo3";
		const string RmiName_SendMyLowRankPartyInfo = "SendMyLowRankPartyInfo";

		/// <summary>
		/// Message body: the Login id, then sid as one marshaled string.
		/// </summary>
		public bool Login(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string sid)
		{
			// A fresh Message per call, so nothing from an earlier send is carried into this one.
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.Login;
			// The id goes in before any argument; every method here keeps that order.
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,sid);

			// The host is wrapped in a one-element array so the single-host form goes through the
			// same RmiSend call as the array form.
			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			// Passes RmiSend's bool back unchanged; nothing here retries when it is false.
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_Login, Common.Login); 
		}
		/// <summary>
		/// The message is built once, and the caller's array is handed to RmiSend as given, with no
		/// copy or check of its entries.
		/// </summary>
		public bool Login(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,string sid)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.Login;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,sid);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_Login, Common.Login); 
		}
		/// <summary>
		/// msg_type is written before chat_msg; both are strings, so swapping them at a call site
		/// still compiles and sends the text in the type field.
		/// </summary>
		public bool SendChat(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string msg_type,string chat_msg)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SendChat;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,msg_type);
			Nettention.Proud.Marshaler.Write(msg__,chat_msg);

			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SendChat, Common.SendChat); 
		}
		/// <summary>
		/// Array form of SendChat, with the same two-string body.
		/// </summary>
		public bool SendChat(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,string msg_type,string chat_msg)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SendChat;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,msg_type);
			Nettention.Proud.Marshaler.Write(msg__,chat_msg);

			// One bool comes back for the whole send, however many hosts the array lists.
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SendChat, Common.SendChat); 
		}
		/// <summary>
		/// channel_idx goes out through the int overload of Marshaler.Write; giving the parameter
		/// another type would pick another overload and change the bytes sent.
		/// </summary>
		public bool JoinChannel(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,int channel_idx)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.JoinChannel;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,channel_idx);

			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_JoinChannel, Common.JoinChannel); 
		}
		/// <summary>
		/// Array form of JoinChannel: same id and channel_idx body, with the caller's host array
		/// passed straight to RmiSend.
		/// </summary>
		public bool JoinChannel(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,int channel_idx)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.JoinChannel;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,channel_idx);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_JoinChannel, Common.JoinChannel); 
		}
		/// <summary>
		/// CloseMe carries no arguments, so the message is the id alone.
		/// </summary>
		public bool CloseMe(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.CloseMe;
			msg__.Write(rmiID__);

			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_CloseMe, Common.CloseMe); 
		}
		/// <summary>
		/// Array form of CloseMe: an id-only message passed with the caller's array.
		/// </summary>
		public bool CloseMe(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.CloseMe;
			msg__.Write(rmiID__);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_CloseMe, Common.CloseMe); 
		}
		/// <summary>
		/// Body: profile_url, elo, then slots 1, 2 and 3, each as charid (int), level (short),
		/// enchant (short), stratery (byte). The Marshaler.Write overload is chosen by each
		/// parameter's static type, so these widths are part of the layout.
		/// </summary>
		public bool SendMyPartyInfo(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SendMyPartyInfo;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,profile_url);
			Nettention.Proud.Marshaler.Write(msg__,elo);
			// Slot 1 starts here; slots 2 and 3 repeat the same four writes in the same order.
			Nettention.Proud.Marshaler.Write(msg__,s1_charid);
			Nettention.Proud.Marshaler.Write(msg__,s1_level);
			Nettention.Proud.Marshaler.Write(msg__,s1_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s1_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s2_charid);
			Nettention.Proud.Marshaler.Write(msg__,s2_level);
			Nettention.Proud.Marshaler.Write(msg__,s2_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s2_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s3_charid);
			Nettention.Proud.Marshaler.Write(msg__,s3_level);
			Nettention.Proud.Marshaler.Write(msg__,s3_enchant);
			// Last field of the body; nothing follows slot 3's stratery in this message.
			Nettention.Proud.Marshaler.Write(msg__,s3_stratery);

			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SendMyPartyInfo, Common.SendMyPartyInfo); 
		}
		/// <summary>
		/// Writes the same fields in the same order as the single-host SendMyPartyInfo; only the
		/// target list differs.
		/// </summary>
		public bool SendMyPartyInfo(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,string profile_url,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SendMyPartyInfo;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,profile_url);
			Nettention.Proud.Marshaler.Write(msg__,elo);
			Nettention.Proud.Marshaler.Write(msg__,s1_charid);
			Nettention.Proud.Marshaler.Write(msg__,s1_level);
			Nettention.Proud.Marshaler.Write(msg__,s1_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s1_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s2_charid);
			Nettention.Proud.Marshaler.Write(msg__,s2_level);
			Nettention.Proud.Marshaler.Write(msg__,s2_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s2_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s3_charid);
			Nettention.Proud.Marshaler.Write(msg__,s3_level);
			Nettention.Proud.Marshaler.Write(msg__,s3_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s3_stratery);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SendMyPartyInfo, Common.SendMyPartyInfo); 
		}
		/// <summary>
		/// Same leading fields as SendMyPartyInfo, then six item ids after all three slots rather
		/// than inside each slot. It is sent under its own RmiID, SendMyPartyInfo2.
		/// </summary>
		public bool SendMyPartyInfo2(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s2_item1,int s2_item2,int s3_item1,int s3_item2)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SendMyPartyInfo2;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,profile_url);
			Nettention.Proud.Marshaler.Write(msg__,elo);
			Nettention.Proud.Marshaler.Write(msg__,s1_charid);
			Nettention.Proud.Marshaler.Write(msg__,s1_level);
			Nettention.Proud.Marshaler.Write(msg__,s1_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s1_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s2_charid);
			Nettention.Proud.Marshaler.Write(msg__,s2_level);
			Nettention.Proud.Marshaler.Write(msg__,s2_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s2_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s3_charid);
			Nettention.Proud.Marshaler.Write(msg__,s3_level);
			Nettention.Proud.Marshaler.Write(msg__,s3_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s3_stratery);
			// Item ids start only after slot 3's stratery, in the order s1_item1, s1_item2,
			// s2_item1, s2_item2, s3_item1, s3_item2.
			Nettention.Proud.Marshaler.Write(msg__,s1_item1);
			Nettention.Proud.Marshaler.Write(msg__,s1_item2);
			Nettention.Proud.Marshaler.Write(msg__,s2_item1);
			Nettention.Proud.Marshaler.Write(msg__,s2_item2);
			Nettention.Proud.Marshaler.Write(msg__,s3_item1);
			// Last field; the body ends with slot 3's second item id.
			Nettention.Proud.Marshaler.Write(msg__,s3_item2);

			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SendMyPartyInfo2, Common.SendMyPartyInfo2); 
		}
		/// <summary>
		/// Array form of SendMyPartyInfo2; its writes match the single-host form one for one.
		/// </summary>
		public bool SendMyPartyInfo2(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,string profile_url,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s2_item1,int s2_item2,int s3_item1,int s3_item2)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SendMyPartyInfo2;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,profile_url);
			Nettention.Proud.Marshaler.Write(msg__,elo);
			Nettention.Proud.Marshaler.Write(msg__,s1_charid);
			Nettention.Proud.Marshaler.Write(msg__,s1_level);
			Nettention.Proud.Marshaler.Write(msg__,s1_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s1_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s2_charid);
			Nettention.Proud.Marshaler.Write(msg__,s2_level);
			Nettention.Proud.Marshaler.Write(msg__,s2_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s2_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s3_charid);
			Nettention.Proud.Marshaler.Write(msg__,s3_level);
			Nettention.Proud.Marshaler.Write(msg__,s3_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s3_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s1_item1);
			Nettention.Proud.Marshaler.Write(msg__,s1_item2);
			Nettention.Proud.Marshaler.Write(msg__,s2_item1);
			Nettention.Proud.Marshaler.Write(msg__,s2_item2);
			Nettention.Proud.Marshaler.Write(msg__,s3_item1);
			Nettention.Proud.Marshaler.Write(msg__,s3_item2);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SendMyPartyInfo2, Common.SendMyPartyInfo2); 
		}
		/// <summary>
		/// Like SendMyPartyInfo2, but with pscore (int) written between profile_url and elo, so elo
		/// and every slot field come one int later than in SendMyPartyInfo2.
		/// </summary>
		public bool SendMyPartyInfo3(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s2_item1,int s2_item2,int s3_item1,int s3_item2)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SendMyPartyInfo3;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,profile_url);
			// pscore comes before elo; both are ints, so passing them swapped still compiles and
			// sends them swapped.
			Nettention.Proud.Marshaler.Write(msg__,pscore);
			Nettention.Proud.Marshaler.Write(msg__,elo);
			Nettention.Proud.Marshaler.Write(msg__,s1_charid);
			Nettention.Proud.Marshaler.Write(msg__,s1_level);
			Nettention.Proud.Marshaler.Write(msg__,s1_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s1_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s2_charid);
			Nettention.Proud.Marshaler.Write(msg__,s2_level);
			Nettention.Proud.Marshaler.Write(msg__,s2_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s2_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s3_charid);
			Nettention.Proud.Marshaler.Write(msg__,s3_level);
			Nettention.Proud.Marshaler.Write(msg__,s3_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s3_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s1_item1);
			Nettention.Proud.Marshaler.Write(msg__,s1_item2);
			Nettention.Proud.Marshaler.Write(msg__,s2_item1);
			Nettention.Proud.Marshaler.Write(msg__,s2_item2);
			Nettention.Proud.Marshaler.Write(msg__,s3_item1);
			Nettention.Proud.Marshaler.Write(msg__,s3_item2);

			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SendMyPartyInfo3, Common.SendMyPartyInfo3); 
		}
		/// <summary>
		/// Array form of SendMyPartyInfo3 with the same body.
		/// </summary>
		public bool SendMyPartyInfo3(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s2_item1,int s2_item2,int s3_item1,int s3_item2)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SendMyPartyInfo3;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,profile_url);
			// pscore again precedes elo here, as in the single-host form.
			Nettention.Proud.Marshaler.Write(msg__,pscore);
			Nettention.Proud.Marshaler.Write(msg__,elo);
			Nettention.Proud.Marshaler.Write(msg__,s1_charid);
			Nettention.Proud.Marshaler.Write(msg__,s1_level);
			Nettention.Proud.Marshaler.Write(msg__,s1_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s1_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s2_charid);
			Nettention.Proud.Marshaler.Write(msg__,s2_level);
			Nettention.Proud.Marshaler.Write(msg__,s2_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s2_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s3_charid);
			Nettention.Proud.Marshaler.Write(msg__,s3_level);
			Nettention.Proud.Marshaler.Write(msg__,s3_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s3_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s1_item1);
			Nettention.Proud.Marshaler.Write(msg__,s1_item2);
			Nettention.Proud.Marshaler.Write(msg__,s2_item1);
			Nettention.Proud.Marshaler.Write(msg__,s2_item2);
			Nettention.Proud.Marshaler.Write(msg__,s3_item1);
			Nettention.Proud.Marshaler.Write(msg__,s3_item2);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SendMyPartyInfo3, Common.SendMyPartyInfo3); 
		}
		/// <summary>
		/// Body identical field for field to SendMyPartyInfo3; only the RmiID and the name differ,
		/// so the id alone marks which of the two was sent.
		/// </summary>
		public bool SendMyLowRankPartyInfo(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s2_item1,int s2_item2,int s3_item1,int s3_item2)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			// This id, with the name given to RmiSend, is the only thing that separates this
			// message from SendMyPartyInfo3.
			Nettention.Proud.RmiID rmiID__ = Common.SendMyLowRankPartyInfo;
			msg__.Write(rmiID__);
			// profile_url, pscore and elo lead the body in that order, as in SendMyPartyInfo3.
			Nettention.Proud.Marshaler.Write(msg__,profile_url);
			Nettention.Proud.Marshaler.Write(msg__,pscore);
			Nettention.Proud.Marshaler.Write(msg__,elo);
			Nettention.Proud.Marshaler.Write(msg__,s1_charid);
			Nettention.Proud.Marshaler.Write(msg__,s1_level);
			Nettention.Proud.Marshaler.Write(msg__,s1_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s1_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s2_charid);
			Nettention.Proud.Marshaler.Write(msg__,s2_level);
			Nettention.Proud.Marshaler.Write(msg__,s2_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s2_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s3_charid);
			Nettention.Proud.Marshaler.Write(msg__,s3_level);
			Nettention.Proud.Marshaler.Write(msg__,s3_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s3_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s1_item1);
			Nettention.Proud.Marshaler.Write(msg__,s1_item2);
			Nettention.Proud.Marshaler.Write(msg__,s2_item1);
			Nettention.Proud.Marshaler.Write(msg__,s2_item2);
			Nettention.Proud.Marshaler.Write(msg__,s3_item1);
			Nettention.Proud.Marshaler.Write(msg__,s3_item2);

			Nettention.Proud.HostID[] remotes = HostIdArrays.Create(1);
			remotes [0] = remote;
			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SendMyLowRankPartyInfo, Common.SendMyLowRankPartyInfo); 
		}
		/// <summary>
		/// Array form of SendMyLowRankPartyInfo, with the same body.
		/// </summary>
		public bool SendMyLowRankPartyInfo(Nettention.Proud.HostID[] remotes,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s2_item1,int s2_item2,int s3_item1,int s3_item2)
		{
			Nettention.Proud.Message msg__ = new Nettention.Proud.Message();
			Nettention.Proud.RmiID rmiID__ = Common.SendMyLowRankPartyInfo;
			msg__.Write(rmiID__);
			Nettention.Proud.Marshaler.Write(msg__,profile_url);
			Nettention.Proud.Marshaler.Write(msg__,pscore);
			Nettention.Proud.Marshaler.Write(msg__,elo);
			Nettention.Proud.Marshaler.Write(msg__,s1_charid);
			Nettention.Proud.Marshaler.Write(msg__,s1_level);
			Nettention.Proud.Marshaler.Write(msg__,s1_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s1_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s2_charid);
			Nettention.Proud.Marshaler.Write(msg__,s2_level);
			Nettention.Proud.Marshaler.Write(msg__,s2_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s2_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s3_charid);
			Nettention.Proud.Marshaler.Write(msg__,s3_level);
			Nettention.Proud.Marshaler.Write(msg__,s3_enchant);
			Nettention.Proud.Marshaler.Write(msg__,s3_stratery);
			Nettention.Proud.Marshaler.Write(msg__,s1_item1);
			Nettention.Proud.Marshaler.Write(msg__,s1_item2);
			Nettention.Proud.Marshaler.Write(msg__,s2_item1);
			Nettention.Proud.Marshaler.Write(msg__,s2_item2);
			Nettention.Proud.Marshaler.Write(msg__,s3_item1);
			Nettention.Proud.Marshaler.Write(msg__,s3_item2);

			return base.RmiSend ( remotes , rmiContext, msg__, RmiName_SendMyLowRankPartyInfo, Common.SendMyLowRankPartyInfo); 
		}
		/// <summary>
		/// Reports Common.RmiIDList to the base class; the ids written by the methods above also
		/// come from Common.
		/// </summary>
		public override Nettention.Proud.RmiID[] GetRmiIDList() { return Common.RmiIDList; }
	}
}
