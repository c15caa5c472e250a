/*
 * Keeps a TCP connection to a chat server, encodes and decodes its text-framed packets, and passes
 * received messages to the chat UI widgets. Each frame is a 9-character header (body length
 * right-aligned in 5 characters, protocol number in 4) followed by a body of fixed-width numbers
 * and length-prefixed UTF-8 strings. Socket callbacks run off the main thread: ConnectCallback
 * starts a header read, DoReadHeader and DoReadBody fill the shared recvbuff, and ProcessPacket
 * copies each finished frame into the static packetQueue under locker. Update, on the main thread,
 * drains that queue, dispatches by protocol, and drives a state machine of connect timeout,
 * reconnect delay and ping/pong keepalive timers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Net.Sockets;
using System.Threading;
using System.Text;
public class ChatTest : MonoBehaviour
{
	/// <summary>
	/// Host and port are read from settings on every access, so each Connect call uses the current
	/// values.
	/// </summary>
	static string ip { get { return StandIn.Settings.Get("host"); } }
	static int port { get { return StandIn.Settings.GetInt("chat_test_port"); } }
	/// <summary>
	/// Seconds allowed in CONNECTING before Update gives up and calls Disconnect.
	/// </summary>
	const float TIMEOUT_DELAY = 10.0f;
	/// <summary>
	/// Seconds spent in CLOSED before Update moves to READYTTOCONNECT and connects again.
	/// </summary>
	const float RETRY_DELAY = 3.0f;
	/// <summary>
	/// Seconds of silence in READY before a ping is sent, and also the time allowed in READYTOPONG
	/// for the answer.
	/// </summary>
	const float PINGCHECK_DELAY = 5.0f;
    public ChatList chatList;
    public ChatPreview chatPreview;
	public UILabel channelLabel;
	/// <summary>
	/// Null whenever there is no live attempt or connection; SendChat, SendPing, SendJoinRoom and
	/// Update all test it.
	/// </summary>
	public TcpClient client = null;

#region protocol
	/// <summary>
	/// Values written into the 4-character protocol field of the header. Server-to-client numbers
	/// sit below 1000 and client-to-server numbers start at 1000. SIZEOF_PROTOCOL follows C2S_Ping
	/// and so equals 1006; decode_header uses it as the exclusive upper bound.
	/// </summary>
	public enum protocol
	{
		S2C_Start = 1,
		S2C_EncryptBlock = 2,
		S2C_Ping = 3,
		S2C_Chat = 4,
		S2C_JoinRoom = 5,
		S2C_RequestSID = 6,
		S2C_LoginOK = 7,
		S2C_Pong = 8,
		S2C_Announce = 9,
		S2C_AnnounceGachaItem = 10,
		S2C_AnnounceGachaCharacter = 11,
		S2C_AnnounceCompose = 12,
		S2C_ChatServerInfo = 13,
		S2C_AnnounceGet = 14,
		C2S_Start = 1000,
		C2S_Pong = 1001,
		C2S_Chat = 1002,
		C2S_JoinRoom = 1003,
		C2S_SID = 1004,
		C2S_Ping = 1005,
		SIZEOF_PROTOCOL
	}
#endregion
#region packet_body

	/// <summary>
	/// Base frame shared by every message type. Each subclass has two constructors: one builds an
	/// outgoing frame from values and ends with encode_header, the other parses the body of an
	/// already received Packet.
	/// </summary>
	public class Packet
	{
		protected int totallen_;
		protected int bodylen_;
		protected int protocol_;
		/// <summary>
		/// The receive path reads the 9 header bytes into the start of data_ and the body into
		/// body_. encode_header replaces data_ with a new array sized to the encoded frame.
		/// </summary>
		protected byte[] data_ = new byte[4096];
		protected byte[] body_ = new byte[4096];
		public Packet()
		{
		}

		/// <summary>
		/// Gives the queued packet its own arrays, so recvbuff can be reused by the next socket
		/// read while this copy waits for Update. It copies the first GetBodyLength bytes of the
		/// body and the first GetLength bytes of the data.
		/// </summary>
		public void Copy(Packet rhs)
		{
			totallen_ = rhs.GetLength();
			bodylen_ = rhs.GetBodyLength();
			protocol_ = (int)rhs.GetProtocol();

			for(int i=0;i<rhs.GetBodyLength();i++)
				body_[i] = rhs.GetBody()[i];
			for(int i=0;i<rhs.GetLength();i++)
				data_[i] = rhs.GetData()[i];
		}

		public void wrap(string block)
		{
		}

		public void encode_header()
		{
			// header
			string str_header = string.Format("{0,5}{1,4}", bodylen_, protocol_);
			data_ = Encoding.UTF8.GetBytes(str_header + Encoding.UTF8.GetString(body_));
			totallen_ = 9 + bodylen_;
		}

		public bool decode_header()
		{
			// Convert.ToInt32 accepts the leading spaces left by the right-aligned format, so "
			// 8" parses as 8. Non-numeric text throws, and DoReadHeader's catch then closes the
			// connection.
			bodylen_ = Convert.ToInt32(Encoding.UTF8.GetString(data_,0,5));
			protocol_ = Convert.ToInt32(Encoding.UTF8.GetString(data_,5,4));
			// The body must fit the 4096-byte body_ array that DoReadHeader reads into.
			if(bodylen_ < 0 || bodylen_ >= 4096)
				return false;
			if(protocol_ >= (int)protocol.SIZEOF_PROTOCOL)
				return false;
			return true;
		}

		/// <summary>
		/// Clamps a declared string length to the body bytes left after pos. Example: body length
		/// 10, pos 8, declared 50 gives min(50, 2) = 2. A negative length, or pos already past the
		/// end, gives 0.
		/// </summary>
		protected static int FieldLength(Packet packet, int pos, int length)
		{
			int remain = packet.GetBodyLength() - pos;
			if(length < 0 || remain < 0)
				return 0;
			return Math.Min(length, remain);
		}

		public byte[] GetData()
		{
			return data_;
		}

		public byte[] GetBody()
		{
			return body_;
		}

		public int GetLength()
		{
			return totallen_;
		}

		public int GetBodyLength()
		{
			return bodylen_;
		}
		
		public protocol GetProtocol()
		{
			return (protocol)protocol_;
		}
	}

	public class C2SJoinRoom : Packet
	{
		int roomindex_;
		/// <summary>
		/// The body is only the room index, right-aligned in 4 characters. Room 3 gives the body "
		/// 3" and the frame "    41003   3".
		/// </summary>
		public C2SJoinRoom(int roomindex)
		{
			protocol_ = (int)protocol.C2S_JoinRoom;
			bodylen_ = 0;
			string str_body = string.Empty;
			string str_roomindex = string.Format("{0,4}",roomindex);
			bodylen_ += 4;
			str_body += str_roomindex;
			
			body_ = Encoding.UTF8.GetBytes(str_body);

			encode_header();
		}
		/// <summary>
		/// Parsing constructors fill only the decoded fields; this object's own header fields keep
		/// their defaults.
		/// </summary>
		public C2SJoinRoom(Packet packet)
		{
			int pos = 0;

			string str_roomindex = Encoding.UTF8.GetString(packet.GetBody(),pos,4); pos+=4;
			roomindex_ = Convert.ToInt32(str_roomindex);
		}

		int roomindex() { return roomindex_; }
	}


	public class S2CJoinRoom : Packet
	{
		int roomindex_;
		bool result_;
		public S2CJoinRoom(int roomindex, bool result)
		{
			protocol_ = (int)protocol.S2C_JoinRoom;
			bodylen_ = 0;
			string str_body = string.Empty;
			string str_roomindex = string.Format("{0,4}",roomindex);
			bodylen_ += 4;
			str_body += str_roomindex;
			
			string str_result = string.Format("{0,1}",result);
			bodylen_ += 1;
			str_body += str_result;
			
			body_ = Encoding.UTF8.GetBytes(str_body);

			encode_header();
		}
		public S2CJoinRoom(Packet packet)
		{
			int pos = 0;

			string str_roomindex = Encoding.UTF8.GetString(packet.GetBody(),pos,4); pos+=4;
			roomindex_ = Convert.ToInt32(str_roomindex);

			string str_result = Encoding.UTF8.GetString(packet.GetBody(),pos,1); pos+=1;
			// The result counts as true only when the fifth body character is "1".
			result_ = (str_result=="1")?true:false;
		}

		public int roomindex() { return roomindex_; }
		public bool result() { return result_; }
	}


	public class C2SChat : Packet
	{
		string msg_;
		/// <summary>
		/// Drops one character at a time from the end until the UTF-8 byte count is at most 300.
		/// The length prefix then holds that byte count, not the character count.
		/// </summary>
		public C2SChat(string msg)
		{
			protocol_ = (int)protocol.C2S_Chat;
			protocol_ = (int)protocol.C2S_Chat;
			bodylen_ = 0;
			string str_body = string.Empty;
			int msgLength = Encoding.UTF8.GetBytes(msg).Length;
			while(msgLength > 300)
			{
				msg = msg.Substring(0,msg.Length-1);
				msgLength = Encoding.UTF8.GetBytes(msg).Length;
			}
			string str_msglength = string.Format("{0,4}",msgLength);
			bodylen_ += 4;
			str_body += str_msglength;
			
			str_body += msg;
			bodylen_ += msgLength;
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		/// <summary>
		/// The body is a 4-character byte length followed by that many bytes of message, clamped to
		/// the body by FieldLength.
		/// </summary>
		public C2SChat(Packet packet)
		{
			int pos = 0;
			
			int msgLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			msgLength = FieldLength(packet, pos, msgLength);
			msg_ = Encoding.UTF8.GetString(packet.GetBody(),pos,msgLength); pos += msgLength;
		}
		
		public string msg()		{ return msg_; }
	}

	public class S2CChat : Packet
	{
		int usn_;
		string nick_;
		string msg_;
		/// <summary>
		/// Layout: usn in 4 characters, then a 4-character nick length and the nick, then a
		/// 4-character message length and the message. The nick is capped at 30 and the message at
		/// 100 once their byte counts reach those values.
		/// </summary>
		public S2CChat(int usn,string nick,string msg)
		{
			protocol_ = (int)protocol.S2C_Chat;
			protocol_ = (int)protocol.S2C_Chat;
			bodylen_ = 0;
			string str_body = string.Empty;
			string str_usn = string.Format("{0,4}",usn);
			bodylen_ += 4;
			str_body += str_usn;
			
			int nickLength = Encoding.UTF8.GetBytes(nick).Length;
			if(nickLength >= 30)
			{
				nickLength = 30;
				nick = nick.Substring(0,30);
			}
			string str_nicklength = string.Format("{0,4}",nickLength);
			bodylen_ += 4;
			str_body += str_nicklength;
			
			str_body += nick;
			bodylen_ += nickLength;
			
			int msglength = Encoding.UTF8.GetBytes(msg).Length;
			if(msglength >= 100)
			{
				msglength = 100;
				msg = msg.Substring(0,100);
			}
			string str_msglength = string.Format("{0,4}",msglength);
			bodylen_ += 4;
			str_body += str_msglength;
			
			str_body += msg;
			bodylen_ += msglength;
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		/// <summary>
		/// Fields are read in the same order and widths the building constructor writes them,
		/// advancing pos past each one.
		/// </summary>
		public S2CChat(Packet packet)
		{
			int pos = 0;
			
			string str_usn = Encoding.UTF8.GetString(packet.GetBody(),pos,4); pos+=4;
			usn_ = Convert.ToInt32(str_usn);

			int nickLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			nickLength = FieldLength(packet, pos, nickLength);
			nick_ = Encoding.UTF8.GetString(packet.GetBody(),pos,nickLength); pos += nickLength;

			int msgLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			msgLength = FieldLength(packet, pos, msgLength);
			msg_ = Encoding.UTF8.GetString(packet.GetBody(),pos,msgLength); pos += msgLength;
		}

		public int usn()		{ return usn_; }
		public string nick()	{ return nick_; }
		public string msg()		{ return msg_; }
	}

	/// <summary>
	/// A single length-prefixed string. ProcessPacketQueue stores the received value in
	/// encryptblock, and SendData later passes it to wrap.
	/// </summary>
	public class S2CEncryptBlock : Packet
	{
		string block_;
		public S2CEncryptBlock(string block)
		{
			protocol_ = (int)protocol.S2C_EncryptBlock;
			bodylen_ = 0;
			string str_body = string.Empty;
			int blocklength = Encoding.UTF8.GetBytes(block).Length;
			if(blocklength >= 100)
			{
				blocklength = 100;
				block = block.Substring(0,100);
			}
			string str_blocklength = string.Format("{0,4}",blocklength);
			bodylen_ += 4;
			str_body += str_blocklength;
			
			str_body += block;
			bodylen_ += blocklength;
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public S2CEncryptBlock(Packet packet)
		{
			int pos = 0;


			int blockLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			blockLength = FieldLength(packet, pos, blockLength);
			block_ = Encoding.UTF8.GetString(packet.GetBody(),pos,blockLength); pos += blockLength;
		}
		public string block()	{ return block_; }
	}


	/// <summary>
	/// Header-only message: the body is empty, so the frame is "    0" followed by "   6".
	/// </summary>
	public class S2CRequestSID : Packet
	{
		public S2CRequestSID()
		{
			protocol_ = (int)protocol.S2C_RequestSID;
			protocol_ = (int)protocol.S2C_RequestSID;
			bodylen_ = 0;
			string str_body = string.Empty;
			
			
			
			
			
			
			
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public S2CRequestSID(Packet packet)
		{
			int pos = 0;
			
			
			
			
		}
	}


	/// <summary>
	/// The session id is sent as one length-prefixed string, capped at 30.
	/// </summary>
	public class C2SSID : Packet
	{
		string sid_;
		public C2SSID(string sid)
		{
			protocol_ = (int)protocol.C2S_SID;
			protocol_ = (int)protocol.C2S_SID;
			bodylen_ = 0;
			string str_body = string.Empty;
			int sidLength = Encoding.UTF8.GetBytes(sid).Length;
			if(sidLength >= 30)
			{
				sidLength = 30;
				sid = sid.Substring(0,30);
			}
			string str_sidlength = string.Format("{0,4}",sidLength);
			bodylen_ += 4;
			str_body += str_sidlength;
			
			str_body += sid;
			bodylen_ += sidLength;
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public C2SSID(Packet packet)
		{
			int pos = 0;
			
			int sidLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			sidLength = FieldLength(packet, pos, sidLength);
			sid_ = Encoding.UTF8.GetString(packet.GetBody(),pos,sidLength); pos += sidLength;
		}
		public string sid()		{ return sid_; }
	}


	/// <summary>
	/// Header-only message. Its arrival makes ProcessPacketQueue send a join request for
	/// prevChannel.
	/// </summary>
	public class S2CLoginOK : Packet
	{
		public S2CLoginOK()
		{
			protocol_ = (int)protocol.S2C_LoginOK;
			protocol_ = (int)protocol.S2C_LoginOK;
			bodylen_ = 0;
			string str_body = string.Empty;
			
			
			
			
			
			
			
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public S2CLoginOK(Packet packet)
		{
			int pos = 0;
			
			
			
			
		}
	}


	/// <summary>
	/// Header-only keepalive request sent by SendPing; the server is expected to answer with
	/// S2C_Pong.
	/// </summary>
	public class C2SPing : Packet
	{
		public C2SPing()
		{
			protocol_ = (int)protocol.C2S_Ping;
			bodylen_ = 0;
			string str_body = string.Empty;
			
			
			
			
			
			
			
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public C2SPing(Packet packet)
		{
			int pos = 0;
		}
	}



	/// <summary>
	/// Header-only reply to C2SPing. Receiving it returns the state to READY and restarts the ping
	/// timer.
	/// </summary>
	public class S2CPong : Packet
	{
		public S2CPong()
		{
			protocol_ = (int)protocol.S2C_Pong;
			protocol_ = (int)protocol.S2C_Pong;
			bodylen_ = 0;
			string str_body = string.Empty;
			
			
			
			
			
			
			
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public S2CPong(Packet packet)
		{
			int pos = 0;
			
			
			
			
		}
	}


	/// <summary>
	/// Header-only reply sent when the server pings the client.
	/// </summary>
	public class C2SPong : Packet
	{
		public C2SPong()
		{
			protocol_ = (int)protocol.C2S_Pong;
			protocol_ = (int)protocol.C2S_Pong;
			bodylen_ = 0;
			string str_body = string.Empty;
			
			
			
			
			
			
			
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public C2SPong(Packet packet)
		{
			int pos = 0;
			
			
			
			
		}
	}


	/// <summary>
	/// One length-prefixed message, capped at 100.
	/// </summary>
	public class S2CAnnounce : Packet
	{
		string msg_;
		public S2CAnnounce(string msg)
		{
			protocol_ = (int)protocol.S2C_Announce;
			bodylen_ = 0;
			string str_body = string.Empty;
			int msgLength = Encoding.UTF8.GetBytes(msg).Length;
			if(msgLength >= 100)
			{
				msgLength = 100;
				msg = msg.Substring(0,100);
			}
			string str_msglength = string.Format("{0,4}",msgLength);
			bodylen_ += 4;
			str_body += str_msglength;
			
			str_body += msg;
			bodylen_ += msgLength;
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public S2CAnnounce(Packet packet)
		{
			int pos = 0;
			
			int msgLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			msgLength = FieldLength(packet, pos, msgLength);
			msg_ = Encoding.UTF8.GetString(packet.GetBody(),pos,msgLength); pos += msgLength;
		}
		
		public string msg()		{ return msg_; }
	}

	/// <summary>
	/// Layout: usn in 4 characters, a length-prefixed nick capped at 20, then the item id in 4
	/// characters.
	/// </summary>
	public class S2CAnnounceGachaItem : Packet
	{
		int usn_;
		string nick_;
		int item_id_;
		public S2CAnnounceGachaItem(int usn,string nick,int item_id)
		{
			protocol_ = (int)protocol.S2C_AnnounceGachaItem;
			bodylen_ = 0;

			string str_body = string.Empty;
			string str_usn = string.Format("{0,4}",usn);
			bodylen_ += 4;
			str_body += str_usn;

			int nickLength = Encoding.UTF8.GetBytes(nick).Length;
			if(nickLength >= 20)
			{
				nickLength = 20;
				nick = nick.Substring(0,20);
			}
			string str_nicklength = string.Format("{0,4}",nickLength);
			bodylen_ += 4;
			str_body += str_nicklength;
			
			str_body += nick;
			bodylen_ += nickLength;
			
			string str_item_id = string.Format("{0,4}",item_id);
			bodylen_ += 4;
			str_body += str_item_id;
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}

		public S2CAnnounceGachaItem(Packet packet)
		{
			int pos = 0;
			
			string str_usn = Encoding.UTF8.GetString(packet.GetBody(),pos,4); pos+=4;
			usn_ = Convert.ToInt32(str_usn);

			int nickLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			nickLength = FieldLength(packet, pos, nickLength);
			nick_ = Encoding.UTF8.GetString(packet.GetBody(),pos,nickLength); pos += nickLength;

			string str_item_id = Encoding.UTF8.GetString(packet.GetBody(),pos,4); pos+=4;
			item_id_ = Convert.ToInt32(str_item_id);
		}

		public int usn()		{ return usn_; }
		public string nick()	{ return nick_; }
		public int item_id()	{ return item_id_; }
	}

	/// <summary>
	/// Same layout as S2CAnnounceGachaItem, with a character id in the last 4 characters.
	/// </summary>
	public class S2CAnnounceGachaCharacter : Packet
	{
		int usn_;
		string nick_;
		int char_id_;
		public S2CAnnounceGachaCharacter(int usn,string nick,int char_id)
		{
			protocol_ = (int)protocol.S2C_AnnounceGachaCharacter;
			bodylen_ = 0;
			
			string str_body = string.Empty;
			string str_usn = string.Format("{0,4}",usn);
			bodylen_ += 4;
			str_body += str_usn;

			int nickLength = Encoding.UTF8.GetBytes(nick).Length;
			if(nickLength >= 20)
			{
				nickLength = 20;
				nick = nick.Substring(0,20);
			}
			string str_nicklength = string.Format("{0,4}",nickLength);
			bodylen_ += 4;
			str_body += str_nicklength;
			
			str_body += nick;
			bodylen_ += nickLength;
			
			string str_char_id = string.Format("{0,4}",char_id);
			bodylen_ += 4;
			str_body += str_char_id;
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public S2CAnnounceGachaCharacter(Packet packet)
		{
			int pos = 0;
			
			string str_usn = Encoding.UTF8.GetString(packet.GetBody(),pos,4); pos+=4;
			usn_ = Convert.ToInt32(str_usn);
			
			int nickLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			nickLength = FieldLength(packet, pos, nickLength);
			nick_ = Encoding.UTF8.GetString(packet.GetBody(),pos,nickLength); pos += nickLength;
			
			string str_char_id = Encoding.UTF8.GetString(packet.GetBody(),pos,4); pos+=4;
			char_id_ = Convert.ToInt32(str_char_id);
		}
		
		public int usn()		{ return usn_; }
		public string nick()	{ return nick_; }
		public int char_id()		{ return char_id_; }
	}


	/// <summary>
	/// Same layout as S2CAnnounceGachaCharacter.
	/// </summary>
	public class S2CAnnounceCompose : Packet
	{
		int usn_;
		string nick_;
		int char_id_;
		public S2CAnnounceCompose(int usn,string nick,int char_id)
		{
			protocol_ = (int)protocol.S2C_AnnounceCompose;
			bodylen_ = 0;
			
			string str_body = string.Empty;
			string str_usn = string.Format("{0,4}",usn);
			bodylen_ += 4;
			str_body += str_usn;
			
			int nickLength = Encoding.UTF8.GetBytes(nick).Length;
			if(nickLength >= 20)
			{
				nickLength = 20;
				nick = nick.Substring(0,20);
			}
			string str_nicklength = string.Format("{0,4}",nickLength);
			bodylen_ += 4;
			str_body += str_nicklength;
			
			str_body += nick;
			bodylen_ += nickLength;
			
			string str_char_id = string.Format("{0,4}",char_id);
			bodylen_ += 4;
			str_body += str_char_id;
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public S2CAnnounceCompose(Packet packet)
		{
			int pos = 0;
			
			string str_usn = Encoding.UTF8.GetString(packet.GetBody(),pos,4); pos+=4;
			usn_ = Convert.ToInt32(str_usn);
			
			int nickLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			nickLength = FieldLength(packet, pos, nickLength);
			nick_ = Encoding.UTF8.GetString(packet.GetBody(),pos,nickLength); pos += nickLength;
			
			string str_char_id = Encoding.UTF8.GetString(packet.GetBody(),pos,4); pos+=4;
			char_id_ = Convert.ToInt32(str_char_id);
		}
		
		public int usn()		{ return usn_; }
		public string nick()	{ return nick_; }
		public int char_id()	{ return char_id_; }
	}

	/// <summary>
	/// Layout: type in 4 characters, then three length-prefixed strings: usn capped at 9, nick
	/// capped at 20, id capped at 9. The usn travels as text, and ProcessPacketQueue converts it
	/// back with Convert.ToInt32.
	/// </summary>
	public class S2CAnnounceGet : Packet
	{
		int type_;
		string usn_;
		string nick_;
		string id_;
		public S2CAnnounceGet(int type, string usn, string nick, string id)
		{
			protocol_ = (int)protocol.S2C_AnnounceGet;
			protocol_ = (int)protocol.S2C_AnnounceGet;
			bodylen_ = 0;
			string str_body = string.Empty;
			string str_type = string.Format("{0,4}",type);
			bodylen_ += 4;
			str_body += str_type;
			
			int usnLength = Encoding.UTF8.GetBytes(usn).Length;
			if(usnLength >= 9)
			{
				usnLength = 9;
				usn = usn.Substring(0,9);
			}
			string str_usnlength = string.Format("{0,4}",usnLength);
			bodylen_ += 4;
			str_body += str_usnlength;
			
			str_body += usn;
			bodylen_ += usnLength;

			
			int nickLength = Encoding.UTF8.GetBytes(nick).Length;
			if(nickLength >= 20)
			{
				nickLength = 20;
				nick = nick.Substring(0,20);
			}
			string str_nicklength = string.Format("{0,4}",nickLength);
			bodylen_ += 4;
			str_body += str_nicklength;
			
			str_body += nick;
			bodylen_ += nickLength;
			
			
			int idLength = Encoding.UTF8.GetBytes(id).Length;
			if(idLength >= 9)
			{
				idLength = 9;
				id = id.Substring(0,9);
			}
			string str_idlength = string.Format("{0,4}",idLength);
			bodylen_ += 4;
			str_body += str_idlength;
			
			str_body += id;
			bodylen_ += idLength;
			
			
			body_ = Encoding.UTF8.GetBytes(str_body);
			
			encode_header();
		}
		public S2CAnnounceGet(Packet packet)
		{
			int pos = 0;
			
			string str_type = Encoding.UTF8.GetString(packet.GetBody(),pos,4); pos+=4;
			type_ = Convert.ToInt32(str_type);

			int usnLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			usnLength = FieldLength(packet, pos, usnLength);
			usn_ = Encoding.UTF8.GetString(packet.GetBody(),pos,usnLength); pos += usnLength;
			
			int nickLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			nickLength = FieldLength(packet, pos, nickLength);
			nick_ = Encoding.UTF8.GetString(packet.GetBody(),pos,nickLength); pos += nickLength;
			
			int idLength = Convert.ToInt32(Encoding.UTF8.GetString(packet.GetBody(),pos,4) );pos+=4;
			idLength = FieldLength(packet, pos, idLength);
			id_ = Encoding.UTF8.GetString(packet.GetBody(),pos,idLength); pos += idLength;

		}

		public int type() { return type_; }
		public string usn() { return usn_; }
		public string nick() { return nick_; }
		public string id() { return id_; }
	}
#endregion


	/// <summary>
	/// Update acts on CONNECTING, READYTTOCONNECT, CLOSED, READY and READYTOPONG. CONNECTED has no
	/// timer: it lasts until an S2C_JoinRoom reply sets READY.
	/// </summary>
	enum CONNECT_STATE
	{
		READYTTOCONNECT,
		CONNECTED,
		READY,
		CONNECTING,
		CLOSED,
		READYTOPONG,
	}

	/// <summary>
	/// Guards packetQueue and the setters of connectState and remainTime, which are written from
	/// both socket callbacks and Update.
	/// </summary>
	readonly object locker = new object();
	/// <summary>
	/// The single receive buffer. Each read callback starts the next read only after finishing with
	/// it, so only one read uses it at a time.
	/// </summary>
	Packet recvbuff = new Packet();
	/// <summary>
	/// Starts at the first enum member, READYTTOCONNECT, so the first Update calls Connect.
	/// </summary>
	CONNECT_STATE connectState_;

	float remainTime_;

    /// <summary>
    /// Last room the server confirmed, starting at 1. It is rejoined after each S2C_LoginOK, so a
    /// reconnect returns to the same room.
    /// </summary>
    private int prevChannel = 1;
	
	/// <summary>
	/// Set once a connect succeeds. Update in CLOSED shows one disconnect notice and clears it, so
	/// the notice appears once per lost connection.
	/// </summary>
	bool isConnectedBefore = false;

	string encryptblock;

	/// <summary>
	/// Static, so it is shared by every ChatTest instance.
	/// </summary>
	public static Queue packetQueue = new Queue();
	/// <summary>
	/// Returns true once the async connect has started, not once it succeeds; ConnectCallback
	/// decides the outcome. The state and timer are set before BeginConnect, so the timeout already
	/// covers an attempt that completes quickly.
	/// </summary>
	public bool Connect()
	{
		print("[Chat] Connecting...");
		isConnectedBefore = false;
		connectState = CONNECT_STATE.CONNECTING;
        remainTime = TIMEOUT_DELAY;

        try
        {
            client = new TcpClient();
            //wait 10s, timeout
            IAsyncResult connResult = client.BeginConnect(ip,port,new AsyncCallback(ConnectCallback),client);
			return true;
        }
        catch (Exception e)
        {
            // A failure to start is treated like a dropped connection: CLOSED, with a retry after
            // RETRY_DELAY.
            client = null;
            OnClose();
        }
		return false;
	}
	/// <summary>
	/// Clearing client makes any pending ConnectCallback see conn != client and discard its
	/// attempt.
	/// </summary>
	public void Disconnect()
	{
		if(client!=null)
		{
			client.Close();
			client = null;
		}

		connectState = CONNECT_STATE.CLOSED;
		remainTime = RETRY_DELAY;

		if(null!=channelLabel)
		{
			channelLabel.text = string.Empty;
		}
	}

    /// <summary>
    /// Runs on a thread-pool thread when the async connect finishes or fails.
    /// </summary>
    void ConnectCallback(IAsyncResult ar)
    {
        TcpClient conn = (TcpClient)ar.AsyncState;
        try
        {
            // A failed connect throws here. The exception is ignored, and conn.Connected decides
            // between CONNECTED and CLOSED.
            conn.EndConnect(ar);
        }
        catch
        {

        }

		// An attempt that was closed or replaced in the meantime is dropped.
		if (conn != client)
		{
			conn.Close();
			return;
		}

		if (conn.Connected)
		{
			isConnectedBefore = true;

			connectState = CONNECT_STATE.CONNECTED;
			remainTime = PINGCHECK_DELAY;

            try
            {
                // Reads exactly the 9 header bytes into the start of data_. A null state tells
                // DoReadHeader that no header bytes have arrived yet.
                conn.GetStream().BeginRead(recvbuff.GetData(), 0, 9, new AsyncCallback(DoReadHeader), null);
            }
            catch
            {
                OnClose();
                client = null;
            }
		}
		else
		{
			// A failed connect goes straight to CLOSED with the normal retry delay.
			connectState = CONNECT_STATE.CLOSED;
			remainTime = RETRY_DELAY;
		}
    }

	void OnClose()
	{
		print("[Chat] Connection closed");
		connectState = CONNECT_STATE.CLOSED;
		remainTime = RETRY_DELAY;
	}

	void OnDestroy()
	{
		print("[Chat] OnDestroy");
		Disconnect();
	}

	/// <summary>
	/// Every protocol numbered above S2C_EncryptBlock goes through wrap with the stored block
	/// first. The send then writes GetLength bytes of data_.
	/// </summary>
	public void SendData(Packet packet)
	{
		if((int)packet.GetProtocol() > (int)protocol.S2C_EncryptBlock) { packet.wrap(encryptblock); }
		SendData(packet.GetData(),packet.GetLength());
	}

	/// <summary>
	/// A blocking write on the caller's thread. Any failure marks the connection closed and drops
	/// the client.
	/// </summary>
	void SendData(byte[] data,int len)
	{
        try
        {
            client.GetStream().Write(data, 0, len);
        }
        catch
        {
            OnClose();
            client = null;
        }
	}

	/// <summary>
	/// Rebuilds the header across partial reads, carrying the running byte count in AsyncState.
	/// Example: the first read returns 4 bytes, so headerGot is 4, and the next read asks for 5
	/// bytes at offset 4 with state 4.
	/// </summary>
	void DoReadHeader(IAsyncResult ar)
    {
        try
        {
            int bytesRead = client.GetStream().EndRead(ar);
            // A read of 0 bytes means the server closed the stream.
            if (bytesRead < 1)
            {
                //if bytesRead is 0
                OnClose();
                client = null;
                return;
            }

            int headerGot = (ar.AsyncState == null ? 0 : (int)ar.AsyncState) + bytesRead;
            if (headerGot < 9)
            {
                client.GetStream().BeginRead(recvbuff.GetData(), headerGot, 9 - headerGot, new AsyncCallback(DoReadHeader), headerGot);
                return;
            }
            
            // A body length or protocol outside the accepted range ends the connection instead of
            // reading a body.
            if (recvbuff.decode_header() == false)
            {
                OnClose();
                client = null;
                return;
            }

            // The body is read into body_ from offset 0. A header-only frame is queued at once and
            // the next header read begins.
            if (recvbuff.GetBodyLength() > 0)
            {
                client.GetStream().BeginRead(recvbuff.GetBody(), 0, recvbuff.GetBodyLength(), new AsyncCallback(DoReadBody), null);
            }
            else
            {
                ProcessPacket();
                client.GetStream().BeginRead(recvbuff.GetData(), 0, 9, new AsyncCallback(DoReadHeader), null);

            }
        }
        catch (Exception e)
        {
            OnClose();
            client = null;
        }
    }
	
	/// <summary>
	/// Same accumulation as DoReadHeader, but against the body length from the decoded header.
	/// Example: body length 20 and a first read of 12 bytes gives a follow-up read of 8 bytes at
	/// offset 12.
	/// </summary>
	void DoReadBody(IAsyncResult ar)
	{
        try
        {
            int bytesRead = client.GetStream().EndRead(ar);
            if (bytesRead < 1)
            {
                //disconnect
                client = null;
                return;
            }

            int bodyGot = (ar.AsyncState == null ? 0 : (int)ar.AsyncState) + bytesRead;
            if (bodyGot < recvbuff.GetBodyLength())
            {
                client.GetStream().BeginRead(recvbuff.GetBody(), bodyGot, recvbuff.GetBodyLength() - bodyGot, new AsyncCallback(DoReadBody), bodyGot);
                return;
            }

            // The frame must be queued before the next header read, because that read starts
            // overwriting recvbuff.
            ProcessPacket();
            client.GetStream().BeginRead(recvbuff.GetData(), 0, 9, new AsyncCallback(DoReadHeader), null);
        
        }
        catch (Exception e)
        { 
        }
	}

	/// <summary>
	/// Called from Update only while client is non-null. It holds locker for the whole drain, so a
	/// callback trying to enqueue waits until the queue is empty.
	/// </summary>
	void ProcessPacketQueue()
	{
		lock (locker)
		{
			while (packetQueue.Count > 0)
			{
				Packet packet = (Packet)packetQueue.Dequeue();
				switch(packet.GetProtocol())
				{
				case protocol.S2C_EncryptBlock:
				{
					// The stored block is used by every later SendData call for protocols above
					// S2C_EncryptBlock.
					S2CEncryptBlock enblock = new S2CEncryptBlock(packet);
					encryptblock = enblock.block();
				}
					break;
				// The join reply is what moves the connection from CONNECTED to READY, which
				// enables chatting, pinging and room changes.
				case protocol.S2C_JoinRoom:
				{
					S2CJoinRoom joinroom = new S2CJoinRoom(packet);
					prevChannel = joinroom.roomindex();
					
					string str = string.Format(Localization.Localize("CHAT1"),joinroom.roomindex());
					chatList.AppendSystem(0,str);
					channelLabel.text = string.Format(Localization.Localize("CHAT7"),joinroom.roomindex());
					
					connectState = CONNECT_STATE.READY;
				}
					break;
				case protocol.S2C_Chat:
				{
					S2CChat chat = new S2CChat(packet);
					string msg = string.Format("[#id:{0}] {1}",chat.nick(),chat.msg());
					chatList.Append(chat.usn(),msg);
                    chatPreview.SetMessage(chat.usn(), msg);
					// Any chat line shows the link is alive, so the ping countdown starts over.
					remainTime = PINGCHECK_DELAY;
					connectState = CONNECT_STATE.READY;
				}
					break;
				case protocol.S2C_RequestSID: 
				{ 
					print("[Chat] requestsid"); 
					// The server asks for the session id. No reply is sent if the user has none.
					if(UserManager.instance.myUser.sid != null)
					{
						C2SSID sid = new C2SSID(UserManager.instance.myUser.sid);
						SendData(sid);
                    }
				} 
					break;
				case protocol.S2C_LoginOK: 
				{ 
					print("[Chat] login ok");
					// Joins prevChannel, which is the last confirmed room, or 1 on the first
					// login.
					C2SJoinRoom joinroom = new C2SJoinRoom(prevChannel);
					SendData(joinroom);
				} 
					break;
				case protocol.S2C_Pong:
				{
					// A pong ends the READYTOPONG wait; the next ping is due PINGCHECK_DELAY
					// seconds later.
					remainTime = PINGCHECK_DELAY;
					connectState = CONNECT_STATE.READY;
				}
					break;
				case protocol.S2C_Ping:
				{
					// A server ping is answered directly, without touching the state or the timer.
					C2SPong pong = new C2SPong();
					SendData(pong);
				}
					break;
				case protocol.S2C_Announce:
				{
					// Plain announcements are only written to the log.
					S2CAnnounce announce = new S2CAnnounce(packet);
					string msg = string.Format("[#id:system] {0}",announce.msg());
					print(msg);
				}
					break;
				case protocol.S2C_AnnounceGachaItem:
				{
					S2CAnnounceGachaItem gachaItem = new S2CAnnounceGachaItem(packet);
					string msg = string.Format("[%#id:system] {0} {1} {2}",gachaItem.usn(),gachaItem.nick(),gachaItem.item_id());
					print(msg);
				}
					break;
				case protocol.S2C_AnnounceGachaCharacter:
				{
					S2CAnnounceGachaCharacter gachaCharacter = new S2CAnnounceGachaCharacter(packet);
					string msg = string.Format(Localization.Localize("CHAT11"),gachaCharacter.nick(),gachaCharacter.char_id());
					chatList.AppendSystem(gachaCharacter.usn(),msg);
                    chatPreview.SetSystemMessage(gachaCharacter.usn(), msg);
				}
					break;
				case protocol.S2C_AnnounceCompose:
				{
					S2CAnnounceCompose composeCharacter = new S2CAnnounceCompose(packet);
					string msg = string.Format(Localization.Localize("CHAT12"),composeCharacter.nick(),composeCharacter.char_id());
					chatList.AppendSystem(composeCharacter.usn(),msg);
					chatPreview.SetSystemMessage(composeCharacter.usn(), msg);
				}
					break;
				case protocol.S2C_AnnounceGet:
				{
					S2CAnnounceGet announce = new S2CAnnounceGet(packet);
					// Type 1 uses the CHAT11 text and type 3 uses the CHAT12 text; type 2 produces
					// no output.
					if(announce.type()==1)
					{ 
						string msg = string.Format(Localization.Localize("CHAT11"),announce.nick(),announce.id());
						chatList.AppendSystem(Convert.ToInt32(announce.usn()),msg);
						chatPreview.SetSystemMessage(Convert.ToInt32(announce.usn()), msg);
					}
					else if(announce.type()==2)
					{ 
					}
					else if(announce.type()==3)
					{ 
						string msg = string.Format(Localization.Localize("CHAT12"),announce.nick(),announce.id());
						chatList.AppendSystem(Convert.ToInt32(announce.usn()),msg);
						chatPreview.SetSystemMessage(Convert.ToInt32(announce.usn()), msg);
					} 
				}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Runs on a socket callback thread. It copies recvbuff so the next read can reuse it.
	/// </summary>
	void ProcessPacket()
	{
		lock (locker)
		{
			Packet packet = new Packet();
			packet.Copy(recvbuff);
			packetQueue.Enqueue(packet);
		}
	}

	void Start () {
	
	}
	
	/// <summary>
	/// Drives the connection through its timers once per frame. Queued packets are handled before
	/// the timers, so a pong that arrived in time is seen before the pong wait can expire.
	/// </summary>
	void Update () {

		if(null!=client)
		{
			ProcessPacketQueue();
		}

        float delta = Time.deltaTime;
        // If the frame delta is zero or negative, about 1/60 second is used instead, so the timers
        // still run down.
        if (delta <= 0f) delta = 0.01666668f;
		
		if(connectState_==CONNECT_STATE.CONNECTING)
		{
			remainTime -= delta;
            // About 10 seconds without a ConnectCallback result ends the attempt. Disconnect moves
            // to CLOSED, and a new attempt follows 3 seconds later.
            if (remainTime <= 0f)
			{
				print("[Chat] Timeout!");
				Disconnect();
			}
		}
		else if(connectState_==CONNECT_STATE.READYTTOCONNECT)
		{
            // Connect sets CONNECTING immediately, so this branch runs once per attempt.
            bool connSuc = Connect();
		}
		else if(connectState_==CONNECT_STATE.CLOSED)
		{
			if(isConnectedBefore==true)
			{
				if(null!=channelLabel)
				{
					channelLabel.text = string.Empty;
				}
                chatList.AppendSystem(0, Localization.Localize("CHAT3"));
				isConnectedBefore = false;
			}
			remainTime -= delta;
			if(remainTime<=0f)
			{
				connectState = CONNECT_STATE.READYTTOCONNECT;
			}
		}
		else if(connectState_==CONNECT_STATE.READY)
		{
			// After 5 seconds in READY with no chat or pong, a ping is sent, and the pong has 5
			// more seconds to arrive.
			remainTime -= delta;
			if(remainTime<=0f)
			{
				// SendPing runs while the state is still READY, which SendPing requires. Switching
				// to READYTOPONG first would stop the ping from being sent.
				SendPing();
				remainTime = PINGCHECK_DELAY;
				connectState = CONNECT_STATE.READYTOPONG;
			}
		}
		else if(connectState_==CONNECT_STATE.READYTOPONG)
		{
			remainTime -= delta;
			if(remainTime<=0f)
			{
				print("[Chat] Not recieve Pong, Disconnect");
				Disconnect();
			}
		}
	}

    void OnApplicationPause(bool pause)
    {
        // Going to the background drops the connection. On resume, the CLOSED timer runs out and
        // Update reconnects.
        if (pause)
        {
            Disconnect();
        }
    }
	
	void OnApplicationQuit()
	{
		Disconnect();
	}

    /// <summary>
    /// Chat is sent only in READY. Without a client, or in any other state, a local notice is shown
    /// instead.
    /// </summary>
    public void SendChat(string msg)
	{
		if(null!=client)
		{
			if(connectState==CONNECT_STATE.READY)
			{
				C2SChat chat = new C2SChat(msg);
				SendData(chat);
			}
			else
			{
                chatList.AppendSystem(0, Localization.Localize("CHAT2"));
			}
		}
		else
		{
            chatList.AppendSystem(0, Localization.Localize("CHAT2"));
		}
	}

	public void SendPing()
	{
		if(null!=client)
		{
			if(connectState==CONNECT_STATE.READY)
			{
				C2SPing ping = new C2SPing();
				SendData(ping);
			}
		}
	}

	/// <summary>
	/// Needs a client in READY. Asking for the current room does nothing, and prevChannel changes
	/// only when the server's S2C_JoinRoom reply arrives.
	/// </summary>
	public void SendJoinRoom(int ch)
	{
		if(null!=client)
		{
			if(connectState==CONNECT_STATE.READY)
			{
			}
			else
			{
                chatList.AppendSystem(0, Localization.Localize("CHAT5"));
				return;
			}
		}
		else
		{
			chatList.AppendSystem(0, Localization.Localize("CHAT5"));
			return;
		}

        if (ch == prevChannel) return;

        chatList.AppendSystem(0, string.Format(Localization.Localize("CHAT6"),ch));

        C2SJoinRoom joinroom = new C2SJoinRoom(ch);

        SendData(joinroom);
	}


	/// <summary>
	/// Writes take locker, but reads do not.
	/// </summary>
	CONNECT_STATE connectState
	{
		get {
			return connectState_;
		}
		set {
			lock(locker) {
				connectState_ = value;
			}
		}
	}

	/// <summary>
	/// Shared countdown in seconds. Its meaning depends on the state: the connect timeout, the
	/// reconnect delay, the ping interval or the pong wait.
	/// </summary>
	float remainTime
	{
		get {
			return remainTime_;
		}
		set {
			lock(locker) {
				remainTime_ = value;
			}
		}
	}
}
