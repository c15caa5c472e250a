// Stands in for UnityEngine.Application: scene loads go to the host's scene loader (StandIn.Engine.SceneLoader) at the
// end of the frame; a non-additive load first destroys every object not kept by DontDestroyOnLoad.
namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate { get; set; }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static void LoadLevel(string name) { Runtime.QueueLoad(name, false, null); }
		public static void LoadLevelAdditive(string name) { Runtime.QueueLoad(name, true, null); }

		// Done once the load ran; a coroutine yielding it goes on in the next frame.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Runtime.QueueLoad(name, false, op);
			return op;
		}
	}
}
