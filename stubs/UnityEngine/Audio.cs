// Stand-in for Unity 4's audio (UnityEngine: AudioSource, AudioClip, AudioListener): written for
// this project so the game's scripts build and run without Unity. No sound is made; what plays,
// and for how long, is kept.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A sound. Made by the host with <see cref="Create"/>; only its length is known.</summary>
	public class AudioClip : Object
	{
		AudioClip() { }

		/// <summary>Seconds the clip lasts.</summary>
		public float length { get; private set; }

		/// <summary>The host's way to make a clip (Unity's own Create takes samples instead): a name and a length in seconds.</summary>
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
	}

	/// <summary>
	/// The ear of the scene: <c>pause</c> pauses every source (their clips stop advancing),
	/// <c>volume</c> is the master volume. Sources run on the clock kept here: unscaled time
	/// without the paused stretches.
	/// </summary>
	public static class AudioListener
	{
		static bool paused;
		static float pauseStart, pausedTotal;

		static AudioListener()
		{
			Engine.onReset.Add(() =>
			{
				paused = false;
				pauseStart = pausedTotal = 0f;
				volume = 1f;
			});
		}

		public static bool pause
		{
			get { return paused; }
			set
			{
				if (value == paused) return;
				if (value) pauseStart = Time.realtimeSinceStartup;
				else pausedTotal += Time.realtimeSinceStartup - pauseStart;
				paused = value;
			}
		}

		public static float volume { get; set; } = 1f;

		/// <summary>Seconds of playback time so far: unscaled time that was not paused.</summary>
		internal static float clock { get { return (paused ? pauseStart : Time.realtimeSinceStartup) - pausedTotal; } }
	}

	/// <summary>
	/// Plays clips. A clip plays from Play until Stop, or until its length has
	/// passed on the listener's clock unless <c>loop</c> is set; a clip of length 0 counts as
	/// 1 s. With playOnAwake it starts when its object is first active in the scene. One-shots
	/// are recorded in <see cref="oneShots"/>.
	/// </summary>
	public class AudioSource : Behaviour
	{
		[NoClone] bool awoken, playing;
		[NoClone] float startClock;

		/// <summary>Every clip given to PlayOneShot, in order, so the host can see what was played.</summary>
		public readonly List<AudioClip> oneShots = new List<AudioClip>();

		public AudioSource() { EngineAwake.Add(this, Wake); }

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		/// <summary>Whether the clip is playing now (the source enabled on an active object).</summary>
		public bool isPlaying
		{
			get
			{
				Wake();
				if (!playing || clip == null || !enabled || gameObjectRef == null || !gameObjectRef.activeInHierarchy) return false;
				return loop || AudioListener.clock - startClock < PlayLength;
			}
		}

		float PlayLength
		{
			get
			{
				return clip.length > 0f ? clip.length : 1f;
			}
		}

		/// <summary>Plays the clip from the start.</summary>
		public void Play()
		{
			Wake();
			startClock = AudioListener.clock;
			playing = true;
		}

		public void Stop()
		{
			Wake();
			playing = false;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>Plays a clip over whatever the source plays; recorded in <see cref="oneShots"/>.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip); }

		bool Wake()
		{
			if (awoken || !EngineAwake.Ready(this)) return awoken;
			awoken = true;
			if (playOnAwake && clip != null) Play();
			return true;
		}
	}
}
