// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip, AudioListener. No sound here: playback is state only, and the clips played each frame are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; 0 (unknown) means a non-looping play never ends by itself.
		public float length { get; set; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public static List<string> clipsPlayedLastFrame = new List<string>();
		[field: SerializeField] public AudioClip clip { get; set; }
		[field: SerializeField] public float volume { get; set; } = 1f;
		[field: SerializeField] public float pitch { get; set; } = 1f;
		[field: SerializeField] public bool loop { get; set; }
		[field: SerializeField] public bool playOnAwake { get; set; } = true;
		bool playing, paused;
		float offset, since;

		// Clip seconds played, in unscaled time (audio ignores timeScale).
		float Elapsed => offset + (playing && !paused ? (Time.realtimeSinceStartup - since) * Mathf.Abs(pitch) : 0f);
		public bool isPlaying => playing && !paused && clip != null && (loop || clip.length <= 0f || Elapsed < clip.length);

		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }

		// Play restarts the clip, or resumes it after Pause (Unity 4).
		public void Play()
		{
			if (clip == null)
				return;
			if (!paused)
				offset = 0f;
			paused = false;
			playing = true;
			since = Time.realtimeSinceStartup;
			clipsPlayedLastFrame.Add(clip.name);
		}

		public void Stop() { playing = paused = false; offset = 0f; }
		public void Pause() { if (playing && !paused) { offset = Elapsed; paused = true; } }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { if (clip != null) clipsPlayedLastFrame.Add(clip.name); }
	}
}
