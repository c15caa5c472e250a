/*
 * Keeps the player's chat connection: it connects to a chat server, logs in with the user's
 * session id, joins a channel and turns incoming chat messages into lines in chatList and
 * chatPreview. Start wires the Nettention.Proud client callbacks and connects. OnJoinServer then
 * sends the login, ProcessLoginResult picks a channel and ProcessJoinChannel reports the outcome
 * in the chat UI. These handlers share m_state, try_channel_, the current server's min_ch/max_ch
 * range and m_last_disconnected_time with Update. Update reconnects after a drop and calls
 * m_client.FrameMove every frame so the client can deliver these callbacks.
 */
using System;
using LitJson;
using UnityEngine;

public class ChatClient : MonoBehaviour
{
	public enum State
	{
		NotConnected,
		TryConnect,
		Connected,
		TryJoinChannel,
		JoinChannel,
		TryDisConnect,
		DontConnect
	}

	/// <summary>
	/// Starts as DontConnect, a value never set again here, so Update does not retry until a
	/// failure, a leave or DisConnect has moved the state to NotConnected.
	/// </summary>
	private ChatClient.State m_state = ChatClient.State.DontConnect;

	/// <summary>
	/// When false, Update never reconnects on its own after the state reaches NotConnected.
	/// </summary>
	public bool m_retry_connect = true;

	private global::Nettention.Proud.ErrorType m_last_error;

	public ChatList chatList;

	public ChatPreview chatPreview;

	public UILabel channelLabel;

	/// <summary>
	/// Set on every disconnect, failure, warning or exception; Update measures its retry delay from
	/// here, so each of these events restarts the wait.
	/// </summary>
	private DateTime m_last_disconnected_time;

	/// <summary>
	/// Passed as protocolVersion on every Connect; PVPClient uses the same value.
	/// </summary>
	private Guid protocol_version = new Guid("{0x5f090c82,0x22ca,0x4bf0,{0xa2,0x2d,0xb7,0xe1,0xbb,0x8,0xac,0xdb}}");

	private global::Nettention.Proud.NetClient m_client = new global::Nettention.Proud.NetClient();

	private PVPServerC2S.Proxy m_proxy = new PVPServerC2S.Proxy();

	private PVPServerS2C.Stub m_stub = new PVPServerS2C.Stub();

	/// <summary>
	/// Channel the user last asked for explicitly, 0 until then; ProcessJoinChannel compares it
	/// with the channel the server actually joined.
	/// </summary>
	private int channel_idx_;

	private string server_ip_;

	private int server_port_;

	/// <summary>
	/// Channel range served by the server chosen in the last TryConnect; both stay -1 until the
	/// first TryConnect fills them.
	/// </summary>
	private int min_ch = -1;

	private int max_ch = -1;

	/// <summary>
	/// Index into the chat server list used when no channel is requested; -1 until the first
	/// TryConnect seeds it.
	/// </summary>
	private int server_idx_ = -1;

	/// <summary>
	/// Channel to join after reconnecting to the server that covers it; -1 means none is pending.
	/// </summary>
	private int try_channel_ = -1;

	/// <summary>
	/// Registers the client callbacks and the three server-to-client stub handlers, attaches proxy
	/// and stub, then connects at once rather than waiting for Update's retry timer.
	/// </summary>
	private void Start()
	{
		m_client.JoinServerCompleteHandler = new global::Nettention.Proud.NetClient.JoinServerCompleteDelegate(OnJoinServer);
		m_client.LeaveServerHandler = new global::Nettention.Proud.NetClient.LeaveServerDelegate(OnLeaveServer);
		m_client.ErrorHandler = new global::Nettention.Proud.NetCore.ErrorInfoDelegate(OnError);
		m_client.ExceptionHandler = new global::Nettention.Proud.NetCore.ExceptionDelegate(OnException);
		m_client.NoRmiProcessedHandler = new global::Nettention.Proud.NetCore.NoRmiProcessedDelegate(OnNoRMI);
		m_client.P2PMemberJoinHandler = new global::Nettention.Proud.NetClient.P2PMemberJoinDelegate(OnP2PMemberJoin);
		m_client.P2PMemberLeaveHandler = new global::Nettention.Proud.NetClient.P2PMemberLeaveDelegate(OnP2PMemberLeave);
		m_client.WarningHandler = new global::Nettention.Proud.NetCore.ErrorInfoDelegate(OnWarning);
		m_client.AttachProxy(m_proxy);
		m_client.AttachStub(m_stub);
		m_stub.LoginResult = new PVPServerS2C.Stub.LoginResultDelegate(ProcessLoginResult);
		m_stub.JoinChannelResult = new PVPServerS2C.Stub.JoinChannelResultDelegate(ProcessJoinChannel);
		m_stub.Chat = new PVPServerS2C.Stub.ChatDelegate(ProcessChatMessage);
		m_last_disconnected_time = DateTime.Now;
		TryConnect();
	}

	public void SendLogin(string sid)
	{
		m_proxy.Login(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.SecureReliableSend, sid);
	}

	/// <summary>
	/// Joins channel_idx on the current server when it lies within min_ch..max_ch. Otherwise it
	/// stores the index in try_channel_ and disconnects, so Update reconnects after 2 seconds to
	/// that channel's server and ProcessLoginResult joins it there. Example: on a server covering
	/// 1..10, a request for 15 leads to DisConnect, then TryConnect(15). A recommended channel
	/// leaves channel_idx_ unchanged.
	/// </summary>
	public void SendJoinChannel(int channel_idx, bool recommanded)
	{
		if (!recommanded)
		{
			channel_idx_ = channel_idx;
		}
		if (channel_idx < min_ch || channel_idx > max_ch)
		{
			try_channel_ = channel_idx;
			DisConnect();
		}
		else
		{
			m_proxy.JoinChannel(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.ReliableSend, channel_idx);
		}
	}

	public void SendChat(string msg)
	{
		SendChat("CO", msg);
	}

	/// <summary>
	/// The text is URI-escaped before sending; ProcessChatMessage unescapes nick and msg on the way
	/// back.
	/// </summary>
	public void SendChat(string msg_type, string msg)
	{
		m_proxy.SendChat(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.ReliableSend, msg_type, CommonUtil.EscapeUriString(msg));
	}

	public void SendCloseMe()
	{
		m_proxy.CloseMe(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.ReliableSend);
	}

	/// <summary>
	/// Joining goes ahead whatever result holds; result and message are only logged. A pending
	/// try_channel_ is used only if it falls within the new server's range, otherwise the
	/// recommended channel is joined. try_channel_ is cleared either way.
	/// </summary>
	private bool ProcessLoginResult(global::Nettention.Proud.HostID remote, global::Nettention.Proud.RmiContext context, int result, int recommand_channel_idx, string message)
	{
		if (Debug.isDebugBuild)
		{
			DebugLog.Print("ProcessLoginResult result " + result + " , message" + message);
		}
		if (try_channel_ != -1 && try_channel_ >= min_ch && try_channel_ <= max_ch)
		{
			SendJoinChannel(try_channel_, false);
		}
		else
		{
			SendJoinChannel(recommand_channel_idx, true);
		}
		try_channel_ = -1;
		m_state = ChatClient.State.TryJoinChannel;
		return true;
	}

	/// <summary>
	/// A result of 1 means success. If the user had picked a nonzero channel and the server joined
	/// a different one, a CHAT18 line carrying the requested channel is added before channel_idx_
	/// is updated. Any other result disconnects; since try_channel_ is already -1, Update waits 10
	/// seconds and TryConnect moves to the next server index.
	/// </summary>
	private bool ProcessJoinChannel(global::Nettention.Proud.HostID remote, global::Nettention.Proud.RmiContext context, int result, int channel_idx)
	{
		if (result == 1)
		{
			if (channel_idx_ != 0 && channel_idx_ != channel_idx)
			{
				string msg = string.Format(Localization.Localize("CHAT18"), channel_idx_);
				chatList.AppendSystem(0, msg);
				channel_idx_ = channel_idx;
			}
			m_state = ChatClient.State.JoinChannel;
			string msg2 = string.Format(Localization.Localize("CHAT1"), channel_idx);
			chatList.AppendSystem(0, msg2);
			channelLabel.text = string.Format(Localization.Localize("CHAT7"), channel_idx);
		}
		else
		{
			DisConnect();
		}
		return true;
	}

	/// <summary>
	/// Walks the JSON token by token, taking the nick, msg, msg_type and usn properties wherever
	/// they appear; missing ones keep their empty string or 0. nick and msg are URI-unescaped,
	/// msg_type is compared raw.
	/// </summary>
	private bool ProcessChatMessage(global::Nettention.Proud.HostID remote, global::Nettention.Proud.RmiContext context, string message)
	{
		JsonReader reader = new JsonReader(message);
		string nick = string.Empty;
		string body = string.Empty;
		string msgType = string.Empty;
		int usn = 0;
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "nick"))
			{
				nick = CommonUtil.UnEscapeUriString(JsonUtil.GetValue(reader));
			}
			else if (JsonUtil.IsPropertyName(reader, "msg"))
			{
				body = CommonUtil.UnEscapeUriString(JsonUtil.GetValue(reader));
			}
			else if (JsonUtil.IsPropertyName(reader, "msg_type"))
			{
				msgType = JsonUtil.GetValue(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "usn"))
			{
				usn = JsonUtil.GetValueInt(reader);
			}
		}
		string msg;
		// CO is an ordinary user line; the other listed types become system lines built from a
		// localized template. A msg_type not listed here produces no output.
		switch (msgType)
		{
		case "CO":
			msg = string.Format("[#id:{0}] {1}", nick, body);
			chatList.Append(usn, msg);
			chatPreview.SetMessage(usn, msg);
			break;
		case "GACHA":
		case "GACHATKT":
		case "COM":
		{
			msg = string.Format(GetChatString(msgType), nick, body);
			chatList.AppendSystem(usn, msg);
			chatPreview.SetSystemMessage(usn, msg);
			break;
		}
		case "EQU":
		case "EQUTKT":
		case "EQURWD":
		{
			// For equipment messages msg must hold the equipment id as a decimal integer for
			// int.Parse; if no EquipData has that id, nothing is shown.
			EquipData equipData = EquipDataManager.GetEquipData(int.Parse(body));
			if (equipData != null)
			{
				msg = string.Format(GetChatString(msgType), nick, equipData.grade, equipData.name);
				chatList.AppendSystem(usn, msg);
				chatPreview.SetSystemMessage(usn, msg);
			}
			break;
		}
		case "LEVELUP":
		{
			msg = string.Format(GetChatString(msgType), nick, body);
			chatList.AppendSystem(usn, msg);
			chatPreview.SetSystemMessage(usn, msg);
			break;
		}
		}
		return true;
	}

	/// <summary>
	/// Maps a system msg_type to its localization key; any other type yields string.Empty.
	/// </summary>
	private string GetChatString(string msg_type)
	{
		switch (msg_type)
		{
		case "GACHA":
			return Localization.Localize("CHAT11");
		case "GACHATKT":
			return Localization.Localize("CHAT15");
		case "COM":
			return Localization.Localize("CHAT12");
		case "LEVELUP":
			return Localization.Localize("CHAT13");
		case "EQU":
			return Localization.Localize("CHAT14");
		case "EQUTKT":
			return Localization.Localize("CHAT16");
		case "EQURWD":
			return Localization.Localize("CHAT17");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Reconnects only from NotConnected with m_retry_connect set, and never while
	/// CommonUtil.IsInGame() is true. A pending try_channel_ shortens the wait to over 2 seconds
	/// and targets that channel's server; otherwise the wait is over 10 seconds and the next server
	/// index is tried.
	/// </summary>
	private void Update()
	{
		if (m_state == ChatClient.State.NotConnected && m_retry_connect)
		{
			if (CommonUtil.IsInGame())
			{
				return;
			}
			TimeSpan timeSpan = DateTime.Now - m_last_disconnected_time;
			if (try_channel_ != -1)
			{
				if (timeSpan.TotalSeconds > 2.0)
				{
					TryConnect(try_channel_);
				}
			}
			else if (timeSpan.TotalSeconds > 10.0)
			{
				TryConnect();
			}
		}
		// Runs every frame, whatever the state, so the client can process network events and
		// invoke the handlers registered in Start.
		m_client.FrameMove();
	}

	/// <summary>
	/// On success the login is sent only when the user already has a sid; otherwise the state stays
	/// Connected without a login. On failure the error is kept for GetLastError and the retry timer
	/// restarts.
	/// </summary>
	private void OnJoinServer(global::Nettention.Proud.ErrorInfo info, global::Nettention.Proud.ByteArray replyFromServer)
	{
		if (info.errorType == global::Nettention.Proud.ErrorType.ErrorType_Ok)
		{
			m_state = ChatClient.State.Connected;
			if (UserManager.instance.myUser.sid != null)
			{
				SendLogin(UserManager.instance.myUser.sid);
			}
			return;
		}
		if (Debug.isDebugBuild)
		{
			DebugLog.Print("Fail : " + info.errorType);
		}
		m_state = ChatClient.State.NotConnected;
		m_last_error = info.errorType;
		m_last_disconnected_time = DateTime.Now;
	}

	/// <summary>
	/// Sets NotConnected so Update will reconnect, and tells the user through a CHAT3 system line.
	/// </summary>
	private void OnLeaveServer(global::Nettention.Proud.ErrorInfo info)
	{
		if (Debug.isDebugBuild)
		{
			DebugLog.Print("OnLeaveServer!!");
		}
		m_state = ChatClient.State.NotConnected;
		m_last_disconnected_time = DateTime.Now;
		chatList.AppendSystem(0, Localization.Localize("CHAT3"));
	}

	private void OnError(global::Nettention.Proud.ErrorInfo info)
	{
		m_state = ChatClient.State.NotConnected;
		m_last_error = info.errorType;
		m_last_disconnected_time = DateTime.Now;
	}

	/// <summary>
	/// Warnings and exceptions leave m_state alone but restart the retry timer, so while
	/// NotConnected they postpone the next reconnect.
	/// </summary>
	private void OnWarning(global::Nettention.Proud.ErrorInfo info)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log(info.ToString());
		}
		m_last_disconnected_time = DateTime.Now;
	}

	private void OnNoRMI(global::Nettention.Proud.RmiID rmiid)
	{
		if (Debug.isDebugBuild)
		{
			DebugLog.Print("[E] No RMI" + rmiid);
		}
	}

	private void OnException(global::Nettention.Proud.HostID host_id, Exception e)
	{
		if (Debug.isDebugBuild)
		{
			DebugLog.Print("[E] Exception hostid " + host_id + " exception " + e);
		}
		m_last_disconnected_time = DateTime.Now;
	}

	private void OnP2PMemberJoin(global::Nettention.Proud.HostID memberHostID, global::Nettention.Proud.HostID groupHostID, int memberCount, global::Nettention.Proud.ByteArray customField)
	{
	}

	private void OnP2PMemberLeave(global::Nettention.Proud.HostID memberHostID, global::Nettention.Proud.HostID groupHostID, int memberCount)
	{
	}

	public global::Nettention.Proud.ErrorType GetLastError()
	{
		return m_last_error;
	}

	/// <summary>
	/// Drops a Connected session first. With channel -1 the server index rotates: the first call
	/// starts at the user's usn cast to int, and each later call adds one, e.g. 500 then 501. With
	/// a channel, the server covering it is used. min_ch and max_ch take the new server's range
	/// before Connect, and m_last_error is reset to Ok.
	/// </summary>
	public void TryConnect(int channel = -1)
	{
		if (m_state == ChatClient.State.Connected)
		{
			m_client.Disconnect();
		}
		m_state = ChatClient.State.TryConnect;
		global::Nettention.Proud.NetConnectionParam netConnectionParam = new global::Nettention.Proud.NetConnectionParam();
		sChatServerInfo sChatServerInfo;
		if (channel == -1)
		{
			if (server_idx_ == -1)
			{
				server_idx_ = (int)UserManager.instance.myUser.usn;
			}
			else
			{
				server_idx_++;
			}
			sChatServerInfo = ServerInfo.GetChatServerByIndex(server_idx_);
		}
		else
		{
			sChatServerInfo = ServerInfo.GetChatServerByChannel(channel);
		}
		netConnectionParam.serverIP = sChatServerInfo.server_ip;
		netConnectionParam.serverPort = (ushort)sChatServerInfo.server_port;
		min_ch = sChatServerInfo.min_channel;
		max_ch = sChatServerInfo.max_channel;
		netConnectionParam.protocolVersion = protocol_version;
		m_client.Connect(netConnectionParam);
		m_last_error = global::Nettention.Proud.ErrorType.ErrorType_Ok;
	}

	/// <summary>
	/// Sets NotConnected and the timestamp before disconnecting, so with m_retry_connect set Update
	/// reconnects once the delay has passed.
	/// </summary>
	public void DisConnect()
	{
		if (Debug.isDebugBuild)
		{
			DebugLog.Print("DisConnected!!");
		}
		m_state = ChatClient.State.NotConnected;
		m_last_disconnected_time = DateTime.Now;
		m_client.Disconnect();
	}

	public ChatClient.State GetConnectionStatus()
	{
		return m_state;
	}

	/// <summary>
	/// Pausing drops the connection; after resume, Update reconnects through the usual delay.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			DisConnect();
		}
	}

	private void OnApplicationQuit()
	{
		DisConnect();
	}

	private void OnGUI()
	{
	}
}
