// Stand-in for the Unity engine: Debug (log lines go to EngineRuntime.Log, and to stdout when EngineRuntime.EchoLog).
namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { EngineRuntime.AddLog(Text(message)); }
		public static void LogError(object message) { EngineRuntime.AddLog("ERROR: " + Text(message)); }
	}
}
