using UnityEngine;

/// <summary>
/// The listener of the Kakao message sent after a cash gift.
/// </summary>
public class GiftManager : SingletonMono_DestoryType<GiftManager>
{
	public static GiftManager instance
	{
		get { return Instance; }
	}

	private void onSendKakaoMessage(string result)
	{
		Debug.Log("GiftManager.onSendKakaoMessage " + result);
	}
}
