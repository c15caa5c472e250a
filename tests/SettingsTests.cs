/*
 * Drives the settings screen with simulated clicks and engine frames on a shared lobby fixture. It
 * then checks PlayerPrefs, the engine's frame rate, the audio volumes, the user's flags and which
 * objects the scene holds. Each test opens the screen through the pause panel button and steps two
 * frames after every click, so handlers and popups have run before the assertions read them. The
 * Engine collection keeps these tests from running alongside others that use the same engine.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

// The settings screen (ConfigUI with its option and info panels, as the prefab map makes it) on the lobby's fixture
// (stand-in servers, PlayerPrefs file, scene map): options kept in PlayerPrefs and applied, the privacy flags sent and
// mirrored on the user, the logout; and the sign-in's unregister back to the title.
[Collection("Engine")]
public class SettingsTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new class instance for each fact, so every test gets its own fixture, and
	/// Dispose tears it down.
	/// </summary>
	readonly LobbyTests lobby = new LobbyTests();

	public void Dispose()
	{
		lobby.Dispose();
	}

	// The settings button of the pause panel, then its first frames.
	static void OpenSettings()
	{
		GameObject button = new GameObject("settings");
		// Index 4 is the value that routes this click to the settings screen, and every test
		// depends on that mapping.
		button.AddComponent<ClickPausePanelButton>().btnIndex = 4;
		// A click that finds no handler fails here, so later frames are never stepped on a screen
		// that never opened.
		Assert.True(UICamera.Click(button));
		Step(2);
	}

	/// <summary>
	/// A fixed 0.05-second step keeps frame-driven UI work the same from run to run.
	/// </summary>
	static void Step(int frames)
	{
		for (int i = 0; i < frames; i++)
			Engine.Step(0.05f);
	}

	static void Click(string path)
	{
		GameRun.Click(path);
		Step(2);
	}

	static bool Checked(string name)
	{
		// GameObject.Find returns null when no active object has the name, so a checkbox on a
		// hidden tab makes this throw rather than read false.
		return GameObject.Find(name).GetComponent<UICheckbox>().isChecked;
	}

	static string Popup()
	{
		return GameObject.Find("msgLabel").GetComponent<UISysFontLabel>().Text;
	}

	[Fact]
	public void AnOptionIsKeptAndAppliedAPrivacyFlagReachesTheServerAndLogoutGoesToTheTitle()
	{
		// In the lobby, once its entry requests are done (the friend points are offered).
		lobby.SignInReturning("4001", "Tuner");
		SharedData.isEnteredFromTitle = true;
		LobbyMain main = lobby.EnterLobby();
		lobby.Until(() => main.friendShipRewardPanel.activeSelf && !ProgressUI.IsVisible());
		OpenSettings();
		Assert.True(Checked("frame1"));

		Click("frame3");
		// The default of -1 tells a missing key apart from any stored rate.
		Assert.Equal((int)FrameRate.Low, PlayerPrefs.GetInt("frame", -1));
		Assert.Equal(40, Application.targetFrameRate);

		Click("picture2");
		Assert.True(UserManager.instance.myUser.block_info);
		// The privacy change is sent as a request, so the test waits for it to finish. Parsing a
		// fresh login then shows that the server kept the flag, not only the local user.
		lobby.Until(() => !ProgressUI.IsVisible());
		UserManager.instance.Clear();
		UserManager.instance.ParseLogin(lobby.Ask("login?userid=4001&img_url=&channelkey=4001&ver=1.00&platform=Android&isguest=true"));
		Assert.True(UserManager.instance.myUser.block_info);

		Click("tab3");
		Click("logoutButton");
		// Logout asks twice. CONFIG1 comes first and CONFIG2 follows the first OK. Only the second
		// OK loads the title and removes the config screen.
		Assert.Equal(Localization.Localize("CONFIG1"), Popup());
		Click("okButton");
		Assert.Equal(Localization.Localize("CONFIG2"), Popup());
		Click("okButton");
		Assert.NotNull(GameObject.Find("LogoMain"));
		Assert.Null(GameObject.Find("ConfigUI(Clone)"));
	}

	[Fact]
	public void StoredOptionsAreReadBackAsTheCheckboxesShowThem()
	{
		// The options are stored before opening, so the screen has to read them on open instead of
		// showing defaults.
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
		// The audio checkboxes cannot be found until the second tab is shown.
		Assert.Null(GameObject.Find("bgm1"));
		Click("tab2");
		Assert.True(Checked("bgm2"));
		Assert.True(Checked("sfx1"));
		// Opening applies the stored audio options, so the volumes already match the boxes without
		// any click.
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

		// Messages cannot be turned on while the account-side flag is blocked. The box stays off,
		// the user's flag is unchanged and ERROR28 is shown.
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
		// Closing the guide leaves no active object named guidePanel.
		Assert.Null(GameObject.Find("guidePanel"));
		Click("policyButton");
	}

	[Fact]
	public void UnregisterGoesBackToTheTitleAfterItsMessageOrAtOnce()
	{
		// The default call shows CONFIG6 first and loads the title only after OK. Passing false
		// skips the message and loads the title within two frames.
		AndroidManager.instance.KakaoUnregister();
		Step(2);
		Assert.Equal(Localization.Localize("CONFIG6"), Popup());
		Assert.Null(GameObject.Find("LogoMain"));
		Click("okButton");
		Assert.NotNull(GameObject.Find("LogoMain"));

		// The first title is destroyed so the next Find can only see one loaded by the second
		// call.
		GameObject.Destroy(GameObject.Find("LogoMain"));
		AndroidManager.instance.KakaoUnregister(false);
		Step(2);
		Assert.NotNull(GameObject.Find("LogoMain"));
	}
}
