/// <summary>
/// A Kakao account as the sign-in SDK reports it: the signed-in user's own, a friend's, or an invitable contact's.
/// </summary>
public class KakaoUserData
{
	public string userid;
	public string name;
	public string profile_image_url;
	public string channelkey;
	public bool message_blocked;
	public bool invited;
}
