// Stand-in for the Unity engine: legacy animation. Nothing moves: the component keeps its clip and play state (a clip
// lasts `length` seconds of game time unless it loops).
namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		bool playing;
		float startedAt;

		public bool isPlaying
		{
			get { return playing && clip != null && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || Time.time - startedAt < clip.length); }
		}

		public bool Play()
		{
			if (clip == null) return false;
			playing = true;
			startedAt = Time.time;
			return true;
		}

		public void Stop() { playing = false; }
	}
}
