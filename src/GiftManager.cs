using UnityEngine;

/// <summary>
/// The listener of the Kakao message sent after a cash gift.
/// </summary>
public class GiftManager : MonoBehaviour
{
	private static GiftManager instance_;

	public static GiftManager instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = FindObjectOfType(typeof(GiftManager)) as GiftManager;
				if (instance_ == null)
					instance_ = new GameObject("GiftManager").AddComponent<GiftManager>();
			}
			return instance_;
		}
	}

	private void onSendKakaoMessage(string result)
	{
		Debug.Log("GiftManager.onSendKakaoMessage " + result);
	}
}
