/*
 * Fills the info tab of the settings screen with the version and user id. Its buttons route to
 * clipboard copy, an in-game web view, external pages, the coupon view and logout. Start hides the
 * guide, support and policy buttons when enabled_gift_cash is false, and always hides the coupon
 * button.
 */
using UnityEngine;

public class GameInfoPanel : MonoBehaviour
{
	////////////////////////////////////////////////////////////////
	// public member variables

	public UILabel versionLabel;
	public UILabel useridLabel;
	
	public UIButton guideButton;
	public UIButton csButton;
	public UIButton policyButton;
	public UIButton couponButton;
	
	public UICamera guidePanel;
	public SampleWebView webView;
	
	public GameObject accountInfo;


	////////////////////////////////////////////////////////////////
	// private member functions

	void Start ()
	{
		versionLabel.text = AndroidManager.instance.GetBundleVersion(true);
		useridLabel.text = UserManager.instance.myUser.kakaoUserData.channelkey;

		accountInfo.SetActive(!UserManager.instance.myUser.isGuest);

		if (false == UserManager.instance.myUser.enabled_gift_cash)
		{
			guideButton.gameObject.SetActive(false);
			csButton.gameObject.SetActive(false);
			policyButton.gameObject.SetActive(false);
		}

		couponButton.gameObject.SetActive(false);

		// The guide and support buttons are moved to x -70 and 70 whether or not they are shown.
		CommonUtil.SetLocalPositionX(guideButton.gameObject, -70.0f);
		CommonUtil.SetLocalPositionX(csButton.gameObject, 70.0f);
	}

	void ClickCopy()
	{
		AndroidManager.instance.CopyToClipboard(UserManager.instance.myUser.kakaoUserData.channelkey);
		PopupUI.instance.ShowOk(Localization.Localize("CONFIG9"));
	}
	
	void ClickGuide()
	{
		webView.LoadUrl("http://news.example/notice/noticecontent?N=3&K=2666");
		
		// The page is loaded before the guide panel is shown; CloseGuide hides both the web view
		// and the panel.
		guidePanel.gameObject.SetActive(true);
	}
	
	void CloseGuide()
	{
		webView.Hide();
		guidePanel.gameObject.SetActive(false);
	}
	
	void ClickCS()
	{
		AndroidManager.instance.OpenWeb("https://support.example/Service/List");
	}
	
	void ClickPolicy()
	{
		AndroidManager.instance.OpenWeb("https://support.example/others/ms_contract.html");
	}

	void ClickCoupon()
	{
		AndroidManager.instance.OpenCouponView();
	}
	
	void ClickLogout()
	{
		// Logout is deferred: the confirmation popup gets this object and the method name
		// SendLogout.
		PopupUI.instance.ShowOkCancel(Localization.Localize("CONFIG1"), gameObject, "SendLogout");
	}
	
	private void SendLogout()
	{
		AndroidManager.instance.KakaoLogout();
	}
	
	void GotoTitleScene()
	{
		LevelLoaderUtil.LoadTitleLevel();
	}
}
