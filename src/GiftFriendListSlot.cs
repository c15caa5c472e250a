/*
 * Shows one friend's nickname, shortened by CompactNickname, and their cached profile image. On
 * click it sends ClickGift with that friend's UserData to its parent.
 */
using UnityEngine;

public class GiftFriendListSlot : MonoBehaviour
{
	public UISysFontLabel nameLabel;
	public UITexture profileTexture;
	
	UserData userData_;
	
	/// <summary>
	/// SetData must run before UpdateUI or ClickGift, because both read userData_.
	/// </summary>
	void SetData(UserData userData)
	{
		userData_ = userData;
		UpdateUI();
	}
	
	void UpdateUI()
	{
		nameLabel.Text = CommonUtil.CompactNickname(userData_.kakaoUserData.name, 10);
		SingletonMono<ImageCacheLoader>.Instance.LoadImage(
			userData_.kakaoUserData.profile_image_url, 
			profileTexture,
			userData_.kakaoUserData.userid);
	}
	
	void ClickGift()
	{
		transform.parent.SendMessage("ClickGift", userData_);
	}
}
