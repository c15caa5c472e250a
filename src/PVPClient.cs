/*
 * Keeps a connection to the single PVP server named in ServerInfo, logs in as soon as the
 * connection is made, and offers senders for the player's party info, chat and channel requests.
 * Start wires the Nettention.Proud callbacks, attaches the proxy and stub and connects.
 * OnJoinServer sends the login and ProcessLoginResult moves the state to Login. m_state and
 * m_last_disconnected_time are shared between the callbacks and Update, which retries more than 10
 * seconds after a drop and calls FrameMove every frame.
 */
using System;
using UnityEngine;

public class PVPClient : MonoBehaviour
{
	/// <summary>
	/// Update reconnects only from NotConnected; DontConnect is only the initial value, and
	/// TryDisConnect is set by DisConnect.
	/// </summary>
	public enum State
	{
		NotConnected,
		TryConnect,
		Connected,
		Login,
		TryDisConnect,
		DontConnect
	}

	/// <summary>
	/// Starts as DontConnect so Update does not retry before the first TryConnect from Start has
	/// reported back.
	/// </summary>
	private PVPClient.State m_state = PVPClient.State.DontConnect;

	/// <summary>
	/// When false, Update leaves a NotConnected client alone.
	/// </summary>
	public bool m_retry_connect = true;

	private global::Nettention.Proud.ErrorType m_last_error;

	/// <summary>
	/// Restarted by failures, leaves, warnings and exceptions; Update's 10 second wait counts from
	/// the latest of them.
	/// </summary>
	private DateTime m_last_disconnected_time;

	/// <summary>
	/// Sent as protocolVersion on every Connect; ChatClient uses the same value.
	/// </summary>
	private Guid protocol_version = new Guid("{0x5f090c82,0x22ca,0x4bf0,{0xa2,0x2d,0xb7,0xe1,0xbb,0x8,0xac,0xdb}}");

	private global::Nettention.Proud.NetClient m_client = new global::Nettention.Proud.NetClient();

	public PVPServerC2S.Proxy m_proxy = new PVPServerC2S.Proxy();

	public PVPServerS2C.Stub m_stub = new PVPServerS2C.Stub();

	/// <summary>
	/// LoginResult is assigned, but the three search results are added with +=, so other handlers
	/// can be combined alongside these.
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
		m_stub.SearchPVPOpponentResult += ProcessSearchPVPOpponentResult;
		m_stub.SearchPVPOpponentResult2 += ProcessSearchPVPOpponentResult2;
		m_stub.SearchLowRankPVPOpponentResult += ProcessSearchLowRankPVPOpponentResult;
		m_last_disconnected_time = DateTime.Now;
		TryConnect();
	}

	public void SendLogin(string sid)
	{
		m_proxy.Login(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.SecureReliableSend, sid);
	}

	/// <summary>
	/// Sends profile_url and elo, then the three party slots s1..s3, each as character id, level,
	/// enchant and stratery. Arguments pass straight through in proxy order, so their order must
	/// match SendMyPartyInfo.
	/// </summary>
	public void SendSendMyPartyInfo(string profile_url, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery)
	{
		m_proxy.SendMyPartyInfo(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.SecureReliableSend, profile_url, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery);
	}

	/// <summary>
	/// Same layout plus two item ids per slot, appended after all three slots rather than inside
	/// each.
	/// </summary>
	public void SendSendMyPartyInfo2(string profile_url, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
	{
		m_proxy.SendMyPartyInfo2(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.SecureReliableSend, profile_url, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s2_item1, s2_item2, s3_item1, s3_item2);
	}

	/// <summary>
	/// Adds rating before elo to the SendSendMyPartyInfo2 layout.
	/// </summary>
	public void SendSendMyPartyInfo3(string profile_url, int rating, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
	{
		m_proxy.SendMyPartyInfo3(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.SecureReliableSend, profile_url, rating, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s2_item1, s2_item2, s3_item1, s3_item2);
	}

	/// <summary>
	/// Same arguments as SendSendMyPartyInfo3, but sent as SendMyLowRankPartyInfo.
	/// </summary>
	public void SendSendMyPartyInfoLowRank(string profile_url, int rating, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
	{
		m_proxy.SendMyLowRankPartyInfo(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.SecureReliableSend, profile_url, rating, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s2_item1, s2_item2, s3_item1, s3_item2);
	}

	/// <summary>
	/// Moves to Login whatever result holds.
	/// </summary>
	private bool ProcessLoginResult(global::Nettention.Proud.HostID remote, global::Nettention.Proud.RmiContext context, int result, int channel_index, string message)
	{
		m_state = PVPClient.State.Login;
		return true;
	}

	private bool ProcessSearchPVPOpponentResult(global::Nettention.Proud.HostID remote, global::Nettention.Proud.RmiContext rmiContext, int result, int usn, string profile_url, string nick, int random_seed1, int random_seed2, int random_seed3, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery)
	{
		return true;
	}

	private bool ProcessSearchPVPOpponentResult2(global::Nettention.Proud.HostID remote, global::Nettention.Proud.RmiContext rmiContext, int result, int usn, string profile_url, string nick, int random_seed1, int random_seed2, int random_seed3, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
	{
		return true;
	}

	private bool ProcessSearchLowRankPVPOpponentResult(global::Nettention.Proud.HostID remote, global::Nettention.Proud.RmiContext rmiContext, int result, int usn, string profile_url, string nick, int random_seed1, int random_seed2, int random_seed3, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
	{
		return true;
	}

	/// <summary>
	/// Reconnects once more than 10 seconds have passed since the last recorded drop, but only from
	/// NotConnected and with m_retry_connect set. FrameMove runs every frame regardless, so the
	/// handlers from Start can be invoked.
	/// </summary>
	private void Update()
	{
		if (m_state == PVPClient.State.NotConnected && m_retry_connect && (DateTime.Now - m_last_disconnected_time).TotalSeconds > 10.0)
		{
			TryConnect();
		}
		m_client.FrameMove();
	}

	/// <summary>
	/// On success the login is sent at once with the user's sid using ReliableSend; on failure the
	/// error is kept for GetLastError.
	/// </summary>
	private void OnJoinServer(global::Nettention.Proud.ErrorInfo info, global::Nettention.Proud.ByteArray replyFromServer)
	{
		if (info.errorType == global::Nettention.Proud.ErrorType.ErrorType_Ok)
		{
			m_state = PVPClient.State.Connected;
			m_proxy.Login(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.ReliableSend, UserManager.instance.myUser.sid);
			return;
		}
		if (Debug.isDebugBuild)
		{
			DebugLog.Print("Fail : " + info.errorType);
		}
		// Like the other failure paths, this one refreshes the disconnect time. The retry
		// delay therefore counts from this failure.
		m_state = PVPClient.State.NotConnected;
		m_last_error = info.errorType;
		m_last_disconnected_time = DateTime.Now;
	}

	/// <summary>
	/// Sets NotConnected and restarts the timer, which lets Update reconnect 10 seconds later.
	/// </summary>
	private void OnLeaveServer(global::Nettention.Proud.ErrorInfo info)
	{
		if (Debug.isDebugBuild)
		{
			DebugLog.Print("OnLeaveServer!!");
		}
		m_state = PVPClient.State.NotConnected;
		m_last_disconnected_time = DateTime.Now;
	}

	/// <summary>
	/// Like OnLeaveServer, but also records the error for GetLastError.
	/// </summary>
	private void OnError(global::Nettention.Proud.ErrorInfo info)
	{
		m_state = PVPClient.State.NotConnected;
		m_last_error = info.errorType;
		m_last_disconnected_time = DateTime.Now;
	}

	/// <summary>
	/// Changes no state; restarting the timer only delays a reconnect while the state is
	/// NotConnected.
	/// </summary>
	private void OnWarning(global::Nettention.Proud.ErrorInfo info)
	{
		if (Debug.isDebugBuild)
		{
			DebugLog.Print(info.ToString());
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
	/// Drops a Connected session before connecting again to ServerInfo.pvp_server_ip, with the port
	/// narrowed to ushort. m_last_error is reset to Ok after Connect is issued, so GetLastError
	/// shows a failure only after a callback stores one.
	/// </summary>
	public void TryConnect()
	{
		if (m_state == PVPClient.State.Connected)
		{
			m_client.Disconnect();
		}
		m_state = PVPClient.State.TryConnect;
		global::Nettention.Proud.NetConnectionParam netConnectionParam = new global::Nettention.Proud.NetConnectionParam();
		netConnectionParam.serverIP = ServerInfo.pvp_server_ip;
		netConnectionParam.serverPort = (ushort)ServerInfo.pvp_server_port;
		netConnectionParam.protocolVersion = protocol_version;
		m_client.Connect(netConnectionParam);
		m_last_error = global::Nettention.Proud.ErrorType.ErrorType_Ok;
	}

	public void JoinChannel(int channel_idx)
	{
		m_proxy.JoinChannel(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.ReliableSend, channel_idx);
	}

	/// <summary>
	/// Unlike ChatClient.SendChat, msg is sent without URI escaping.
	/// </summary>
	public void SendChat(string msg_type, string msg)
	{
		m_proxy.SendChat(global::Nettention.Proud.HostID.HostID_Server, global::Nettention.Proud.RmiContext.ReliableSend, msg_type, msg);
	}

	/// <summary>
	/// Sets TryDisConnect rather than NotConnected and leaves the timer alone, so Update does not
	/// reconnect until OnLeaveServer or OnError sets NotConnected.
	/// </summary>
	public void DisConnect()
	{
		if (Debug.isDebugBuild)
		{
			DebugLog.Print("DisConnected!!");
		}
		m_state = PVPClient.State.TryDisConnect;
		m_client.Disconnect();
	}

	public PVPClient.State GetConnectionStatus()
	{
		return m_state;
	}

	private void OnGUI()
	{
	}
}
