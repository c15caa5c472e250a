/*
 * ScenesTestPatchListener receives PatchSystem's messages by method name and logs them in order;
 * the three terminal messages set done, which ends the Patch loop. ScenesTests borrows LobbyTests
 * as its fixture: its constructor does the setup, its server is the patch and game host, and its
 * Ask sends a request. The tests check that a patch fetches what is missing and leaves nothing for
 * a second run, that it fails with the host down, and that the lobby's screen map switches screens
 * and steps back through its history.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

// The title's side of the patch: what PatchSystem reports, in order.
public class ScenesTestPatchListener : MonoBehaviour
{
	public List<string> calls = new List<string>();
	public bool done;

	private void OnPatchStarted(int total) { calls.Add("started " + total); }
	private void OnPatchDownloadStarted(int n) { calls.Add("download " + n); }
	private void OnPatchDownloadProgress(float f) { calls.Add("progress " + f); }
	private void OnPatchDownloadEnded(int n) { calls.Add("downloaded " + n); }
	private void OnPatchDownloadFailed() { calls.Add("download failed"); done = true; }
	private void OnPatchEnded() { calls.Add("ended"); done = true; }
	private void OnPatchFailed() { calls.Add("failed"); done = true; }
}

// A screen's own OnBack receiver (FriendMain, ReadyMain, GamesMain ... have one).
public class ScenesTestBack : MonoBehaviour
{
	public int backs;

	private void OnBack()
	{
		backs++;
	}
}

// Patching and asset loading, and the lobby's screens through the host's scene map (on the lobby's fixture).
[Collection("Engine")]
public class ScenesTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance of this class for each test, so every test gets a fresh
	/// LobbyTests setup, released by Dispose.
	/// </summary>
	readonly LobbyTests fixture = new LobbyTests();

	public void Dispose()
	{
		fixture.Dispose();
	}

	List<string> Patch()
	{
		ScenesTestPatchListener listener = new GameObject("TitleMain").AddComponent<ScenesTestPatchListener>();
		SingletonMono_DestoryType<PatchSystem>.Instance.StartPatch(listener.gameObject);
		// Up to 500 rounds of a 0.02 s frame and a 10 ms sleep; unlike StepUntil there is no
		// assertion, so a patch that never ends returns a partial log that the caller's equality
		// check rejects.
		for (int i = 0; i < 500 && !listener.done; i++)
		{
			Engine.Step(0.02f);
			Thread.Sleep(10);
		}
		return listener.calls;
	}

	[Fact]
	public void PatchDownloadsTheListedFilesItDoesNotHoldAndTheLoaderReadsThem()
	{
		// The current version lists text/data/tutorial.txt (src/Resources/AssetBundleVersion.xml).
		if (!AssetBundleLoader.HasBundle("text/data/tutorial.txt", 2))
			Assert.Equal("started 1, download 1, progress 1, downloaded 1, ended", string.Join(", ", Patch()));
		Assert.True(AssetBundleLoader.HasBundle("text/data/tutorial.txt", 2));
		TextAsset tutorial = AssetBundleLoader.Load("text/data/tutorial.txt", typeof(TextAsset)) as TextAsset;
		Assert.StartsWith("[", tutorial.text.Trim());

		// Once the file is held, a second patch has nothing to fetch: it starts with 0 and ends.
		Assert.Equal("started 0, ended", string.Join(", ", Patch()));
	}

	[Fact]
	public void PatchFailsWithoutThePatchHost()
	{
		// With the fixture's server stopped, the patch host cannot be reached, and only "failed"
		// is reported, with no "started" before it.
		fixture.server.Stop();
		Assert.Equal("failed", string.Join(", ", Patch()));
	}

	[Fact]
	public void LobbySwitchesScreensAndGoesBack()
	{
		UserManager.instance.ParseLogin(fixture.Ask("login?userid=3001&img_url=&channelkey=3001&nick=Switcher&ver=1.00&platform=Android&isguest=true"));
		Application.LoadLevel("lobby_main");
		// Two frames give the level load and the new screens' start-up time to run before the
		// lobby is read.
		Engine.Step(0.05f);
		Engine.Step(0.05f);

		LobbySceneBase lobby = LobbySceneBase.instance;
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Main));
		Assert.True(lobby.lobbyMain.activeSelf);
		Assert.False(lobby.shopMain.activeSelf);
		Assert.False(lobby.friendMain.activeSelf);
		// These count the OnBack each screen receives when the back step leaves it.
		ScenesTestBack shopBack = lobby.shopMain.AddComponent<ScenesTestBack>();
		ScenesTestBack friendBack = lobby.friendMain.AddComponent<ScenesTestBack>();

		lobby.SwitchScene(LobbyScene.Shop);
		// Shop then Friend leaves a history of Main, Shop, Friend, with only Friend active.
		lobby.SwitchScene(LobbyScene.Friend);
		Assert.True(lobby.friendMain.activeSelf);
		Assert.False(lobby.shopMain.activeSelf);
		Assert.False(lobby.lobbyMain.activeSelf);

		// Back presses closer than 0.3 s apart are ignored.
		Thread.Sleep(350);
		// Going back from Friend sends Friend one OnBack and makes Shop current and active again.
		lobby.SwitchToPrevScene();
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Shop));
		Assert.Equal(1, friendBack.backs);
		Assert.True(lobby.shopMain.activeSelf);
		Assert.False(lobby.friendMain.activeSelf);

		Thread.Sleep(350);
		lobby.SwitchToPrevScene();
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Main));
		Assert.Equal(1, shopBack.backs);
		Assert.True(lobby.lobbyMain.activeSelf);
		Assert.False(lobby.shopMain.activeSelf);

		// Nothing is left to go back to.
		Thread.Sleep(350);
		lobby.SwitchToPrevScene();
		Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Main));
	}
}
