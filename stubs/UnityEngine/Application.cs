// Stand-in for the Unity engine: Application (level loading through the host's scene builders, data path, URLs, quit).
namespace UnityEngine
{
	public static class Application
	{
		internal static int s_loadedLevel = -1;
		internal static string s_loadedLevelName = "";

		public static int loadedLevel { get { return s_loadedLevel; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static string persistentDataPath { get { return EngineRuntime.DataFolder; } }
		public static string unityVersion { get { return "4.6.9f1"; } }
		public static int targetFrameRate { get; set; } = -1;

		static AsyncOperation Queue(int index, string name, bool additive)
		{
			var op = new AsyncOperation();
			EngineRuntime.s_pendingLoads.Add((index, name, additive, op));
			return op;
		}
		public static void LoadLevel(int index) { Queue(index, null, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Queue(index, null, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Queue(-1, name, false); }
		public static void LoadLevelAdditive(int index) { Queue(index, null, true); }
		public static void LoadLevelAdditive(string name) { Queue(-1, name, true); }

		/// <summary>
		/// The URL is only added to EngineRuntime.OpenedUrls, while Unity hands it to the OS to
		/// open.
		/// </summary>
		public static void OpenURL(string url) { EngineRuntime.OpenedUrls.Add(url); }
		public static void Quit()
		{
			if (EngineRuntime.QuitRequested) return;
			EngineRuntime.QuitRequested = true;
			EngineRuntime.ApplicationQuit();
		}
	}
}
