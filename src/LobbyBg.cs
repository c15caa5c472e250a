/// <summary>
/// The lobby's timed background (UserManager.TimedInfo, "lobby" of the login reply). The number is part of
/// the texture path ui/bg/main&lt;N&gt;_&lt;i&gt;.png; None keeps the usual background.
/// </summary>
public enum LobbyBg
{
	None = 0,
	Halloween = 1,
	Pong = 2,
}
