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

// Patching and asset loading, and the lobby's screens through the host's scene map.
[Collection("Engine")]
public class ScenesTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly int port;

	public ScenesTests()
	{
		Engine.Reset();
		port = server.Start(0);
		PatchSystem.url = "http://127.0.0.1:" + port + "/patch/";
	}

	public void Dispose()
	{
		server.Stop();
		Engine.Reset();
	}

	List<string> Patch()
	{
		ScenesTestPatchListener listener = new GameObject("TitleMain").AddComponent<ScenesTestPatchListener>();
		SingletonMono_DestoryType<PatchSystem>.Instance.StartPatch(listener.gameObject);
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
		if (!AssetBundleLoader.HasBundle("text/data/tutorial.txt", 1))
			Assert.Equal("started 1, download 1, progress 1, downloaded 1, ended", string.Join(", ", Patch()));
		Assert.True(AssetBundleLoader.HasBundle("text/data/tutorial.txt", 1));
		TextAsset tutorial = AssetBundleLoader.Load("text/data/tutorial.txt", typeof(TextAsset)) as TextAsset;
		Assert.StartsWith("[", tutorial.text.Trim());

		Assert.Equal("started 0, ended", string.Join(", ", Patch()));
	}

	[Fact]
	public void PatchFailsWithoutThePatchHost()
	{
		server.Stop();
		Assert.Equal("failed", string.Join(", ", Patch()));
	}
}
