// Stand-in for the Unity engine: audio sources and clips. Nothing is heard: a source keeps its settings and play state
// (a clip lasts `length` seconds of real time, pitch-scaled), and each Play is noted in FrameRecorder.Sounds as "clip@volume".
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, dopplerLevel = 1;
		public bool loop, playOnAwake = true, bypassEffects, ignoreListenerVolume;
		bool playing;
		float startedAt, position;

		static float Now { get { return Time.realtimeSinceStartup; } }
		float Rate { get { return Math.Max(Math.Abs(pitch), 0.0001f); } }
		float Elapsed { get { return (Now - startedAt) * Rate; } }

		public bool isPlaying { get { return playing && clip != null && (loop || Elapsed < clip.length); } }

		public float time
		{
			get
			{
				if (!playing) return position;
				if (!isPlaying) return 0;
				return loop && clip.length > 0 ? Elapsed % clip.length : Elapsed;
			}
			set { position = value; startedAt = Now - value / Rate; }
		}

		// Resumes after Pause (or from a time set while stopped); restarts a source already playing.
		public void Play()
		{
			if (clip == null) return;
			if (playing) position = 0;
			startedAt = Now - position / Rate;
			playing = true;
			FrameRecorder.Sounds.Add(clip.name + "@" + volume.ToString("0.##", CultureInfo.InvariantCulture));
		}

		public void Pause()
		{
			if (!isPlaying) return;
			position = time; playing = false;
		}

		public void Stop() { playing = false; position = 0; }
	}
}
