using UnityEngine;
using System.Text;

/// <summary>
/// The UserManager calls that go to the game server.
/// </summary>
public partial class UserManager
{
	/// <summary>
	/// Asks for the friendlist again (after a game) with the Kakao friends' ids; the reply goes to
	/// target.callback, which hands it to ParseFriendList.
	/// </summary>
	public void RequestGetFriendsList(GameObject target, string callback, bool flag = false)
	{
		StringBuilder url = new StringBuilder(1024);
		url.Append("friendlist?sid=").Append(myUser.sid);
		foreach (UserData friend in friends_)
		{
			if (friend.isKakaoFriend)
				url.Append("&fid=").Append(friend.kakaoUserData.userid);
		}
		WWWUtil.instance.Get(url.ToString(), target, callback, "LoadTitle");
	}

	/// <summary>
	/// Marks the step done and reports it. With a target the step is also finished, and the reply
	/// (its "coin" total) goes to target.callback.
	/// </summary>
	public void SetTutorial(TUTORIAL_STEP s, GameObject target = null, string callback = null)
	{
		if (!tutorialDone_.Contains(s))
			tutorialDone_.Add(s);
		string url = "settutorial?sid=" + myUser.sid + "&step=" + s;
		if (target != null)
		{
			if (!tutorialFinished_.Contains(s))
				tutorialFinished_.Add(s);
			url += "&finish=1";
		}
		WWWUtil.instance.Get(url, target, callback, string.Empty);
	}
}
