using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using LitJson;
using StandIn;
using UnityEngine;
using Xunit;

// The settings screen (ConfigUI with its option and info panels, as the prefab map makes it) against the game server
// stand-in: options kept in PlayerPrefs and applied, the privacy flags sent and mirrored on the user, the logout; and
// the sign-in's unregister back to the title.
[Collection("Engine")]
public class SettingsTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly string prefs = Path.GetTempFileName();
	readonly string url;
	string scene;

	public SettingsTests()
	{
		Engine.Reset();
		File.Delete(prefs);
		Engine.PrefsPath = prefs;
		url = "http://127.0.0.1:" + server.Start(0) + "/";
		ServerInfo.url = url;
		Activity.Install();
		Prefabs.Register();
		Engine.SceneLoader = (name, additive) => scene = name;
		UserManager.instance.Clear();
	}

	public void Dispose()
	{
		Engine.Reset();
		server.Stop();
		File.Delete(prefs);
	}

	// The sign-in's local user, then the game server's login reply (as UserTests signs in).
	void SignIn()
	{
		UserManager.instance.Clear();
		UserManager.instance.ParseLocalUser(new JsonReader("{\"userid\":\"1001\",\"name\":\"Hero\",\"profile_image_url\":\"\",\"channelkey\":\"1001\"}"), true);
		string reply = new HttpClient().GetStringAsync(url + "login?userid=1001&img_url=&channelkey=1001&nick=Hero&ver=1.00&platform=Android&isguest=true").Result;
		UserManager.instance.ParseLogin(Uri.UnescapeDataString(reply));
	}

	// The settings button of the pause panel, then its first frames.
	static void OpenSettings()
	{
		GameObject button = new GameObject("settings");
		button.AddComponent<ClickPausePanelButton>().btnIndex = 4;
		Assert.True(UICamera.Click(button));
		Step(2);
	}

	static void Step(int frames)
	{
		for (int i = 0; i < frames; i++)
			Engine.Step(0.05f);
	}

	// Frames (and real time for the replies) until the condition holds.
	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
		{
			Engine.Step(0.05f);
			Thread.Sleep(2);
		}
		Assert.True(done());
	}

	static void Click(string name)
	{
		Assert.True(UICamera.Click(GameObject.Find(name)), name);
		Step(2);
	}

	static bool Checked(string name)
	{
		return GameObject.Find(name).GetComponent<UICheckbox>().isChecked;
	}

	static string Popup()
	{
		return GameObject.Find("msgLabel").GetComponent<UISysFontLabel>().Text;
	}

	[Fact]
	public void AnOptionIsKeptAndAppliedAPrivacyFlagReachesTheServerAndLogoutGoesToTheTitle()
	{
		SignIn();
		OpenSettings();
		Assert.True(Checked("frame1"));

		Click("frame3");
		Assert.Equal((int)FrameRate.Low, PlayerPrefs.GetInt("frame", -1));
		Assert.Equal(40, Application.targetFrameRate);

		Click("picture2");
		Assert.True(UserManager.instance.myUser.block_info);
		Until(() => !ProgressUI.IsVisible());
		SignIn();
		Assert.True(UserManager.instance.myUser.block_info);

		Click("tab3");
		Assert.Null(GameObject.Find("guideButton"));
		Click("logoutButton");
		Assert.Equal(Localization.Localize("CONFIG1"), Popup());
		Click("okButton");
		Assert.Equal(Localization.Localize("CONFIG2"), Popup());
		Click("okButton");
		Assert.Equal("logo", scene);
		Assert.Null(GameObject.Find("ConfigUI(Clone)"));
	}

	[Fact]
	public void StoredOptionsAreReadBackAsTheCheckboxesShowThem()
	{
		PlayerPrefs.SetInt("frame", (int)FrameRate.Middle);
		PlayerPrefs.SetInt("quality", 7);
		PlayerPrefs.SetInt("vibration", (int)OnOff.Off);
		PlayerPrefs.SetInt("autoScreenOff", (int)OnOff.On);
		PlayerPrefs.SetInt("auto", (int)OnOff.On);
		PlayerPrefs.SetInt("bgm", (int)OnOff.On);
		UserManager.instance.myUser.block_info = true;
		UserManager.instance.myUser.message_blocked = true;
		OpenSettings();

		Assert.True(Checked("frame2"));
		Assert.True(Checked("quality3"));
		Assert.True(Checked("vibration1"));
		Assert.True(Checked("autoScreenOff2"));
		Assert.True(Checked("autoCounterAttack2"));
		Assert.True(Checked("picture2"));
		Assert.True(Checked("kakaoMsg2"));
		Assert.False(Checked("kakaoMsg1"));
		Assert.Null(GameObject.Find("bgm1"));
		Click("tab2");
		Assert.True(Checked("bgm2"));
		Assert.True(Checked("sfx1"));
		Assert.Equal(0f, AudioManager.bgmVolume);
		Assert.Equal(1f, AudioManager.sfxVolume);
		Assert.False(ProgressUI.IsVisible());
	}

	[Fact]
	public void MessagesBlockedOnTheAccountCannotBeTurnedOnHere()
	{
		UserManager.instance.myUser.message_blocked = true;
		UserManager.instance.myUser.kakaoUserData.message_blocked = true;
		OpenSettings();

		Click("kakaoMsg1");
		Assert.True(Checked("kakaoMsg2"));
		Assert.False(Checked("kakaoMsg1"));
		Assert.True(UserManager.instance.myUser.message_blocked);
		Assert.Equal(Localization.Localize("ERROR28"), Popup());
	}

	[Fact]
	public void TheInfoPagesAreOfferedWithGiftCashTheGuideInTheWebView()
	{
		UserManager.instance.myUser.enabled_gift_cash = true;
		OpenSettings();
		Click("tab3");

		Assert.Null(GameObject.Find("couponButton"));
		Click("csButton");
		Click("guideButton");
		Click("closeGuideButton");
		Assert.Null(GameObject.Find("guidePanel"));
		Click("policyButton");
	}

	[Fact]
	public void UnregisterGoesBackToTheTitleAfterItsMessageOrAtOnce()
	{
		AndroidManager.instance.KakaoUnregister();
		Step(2);
		Assert.Equal(Localization.Localize("CONFIG6"), Popup());
		Assert.Null(scene);
		Click("okButton");
		Assert.Equal("logo", scene);

		scene = null;
		AndroidManager.instance.KakaoUnregister(false);
		Step(2);
		Assert.Equal("logo", scene);
	}
}
