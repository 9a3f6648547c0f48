// Stand-in for the Unity engine: Time (deterministic frame clock: 1/30 s per frame, scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameStep = 1f / 30f;
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = FrameStep;
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void ResetClock()
		{
			deltaTime = 0; time = 0; realtimeSinceStartup = 0; timeScale = 1f; frameCount = 0;
			fixedDeltaTime = FrameStep;
		}
		internal static void BeginFrame()
		{
			frameCount++;
			// Advances a fixed step each frame, not the real time elapsed as in Unity.
			realtimeSinceStartup += FrameStep;
			deltaTime = FrameStep * timeScale;
			time += deltaTime;
		}
	}
}
