// Stand-in for ClockStone's Audio Toolkit (AudioController, AudioObject): written for this project so
// the game's scripts build and run without Unity. No sound is made: what plays is the observable result.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays audio items by id. Placed in scenes for its settings (the music crossfade times); its API
/// is static. Any id can be played: an id lasts <see cref="DefaultClipLength"/> seconds unless the
/// host set it with <see cref="SetClip"/>. Each play is a live <see cref="AudioObject"/> on its own
/// GameObject, named after the id, that survives scene loads and is destroyed once it stops.
/// </summary>
public class AudioController : MonoBehaviour
{
	/// <summary>Seconds the old music takes to fade out when new music starts.</summary>
	public float musicCrossFadeTime_Out = 1f;
	/// <summary>Seconds new music takes to fade in.</summary>
	public float musicCrossFadeTime_In = 1f;

	/// <summary>Length in seconds of an id the host has not set.</summary>
	public const float DefaultClipLength = 2f;

	static readonly Dictionary<string, KeyValuePair<float, bool>> clips = new Dictionary<string, KeyValuePair<float, bool>>();
	static readonly List<AudioObject> live = new List<AudioObject>();
	static AudioObject music;
	static AudioController settings;

	static AudioController()
	{
		Engine.onReset.Add(() => { live.Clear(); music = null; settings = null; });
	}

	void Awake()
	{
		if (!settings) settings = this;
	}

	void OnDestroy()
	{
		if (settings == this) settings = null;
	}

	/// <summary>Host side: sets how long an id plays and whether it loops (music and ambient ids
	/// do). Kept across Host.Reset, like registered scenes. Music ids not set loop.</summary>
	public static void SetClip(string audioID, float length, bool loop)
	{
		clips[audioID] = new KeyValuePair<float, bool>(length, loop);
	}

	/// <summary>Plays the id: returns its new live AudioObject. The volume multiplies the item's
	/// volume (1), the delay holds it back, startTime skips into the clip.</summary>
	public static AudioObject Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		return Create(audioID, volume, delay, startTime, false);
	}

	/// <summary>Plays the id as the one music track: the old track fades out over
	/// musicCrossFadeTime_Out and stops, the new one fades in over musicCrossFadeTime_In. Asking for
	/// the track that is already the music keeps it.</summary>
	public static AudioObject PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		if (music && !music.stopping && music.audioID == audioID) return music;
		if (music) music.Stop(settings ? settings.musicCrossFadeTime_Out : 1f);
		music = Create(audioID, volume, delay, startTime, true);
		music.FadeIn(settings ? settings.musicCrossFadeTime_In : 1f, true);
		return music;
	}

	/// <summary>Fades the music out over fadeOut seconds and stops it.</summary>
	public static void StopMusic(float fadeOut)
	{
		if (music) music.Stop(fadeOut);
		music = null;
	}

	/// <summary>Whether any object of the id is playing (paused ones are not).</summary>
	public static bool IsPlaying(string audioID) { return GetPlayingAudioObjects(audioID).Length > 0; }

	/// <summary>The live objects of the id that are playing, paused ones too if asked.</summary>
	public static AudioObject[] GetPlayingAudioObjects(string audioID, bool includePausedAudio = false)
	{
		return live.Where(a => a && a.audioID == audioID && (a.IsPlaying() || (includePausedAudio && a.IsPaused()))).ToArray();
	}

	/// <summary>Stops every object of the id, fading it out over fadeOut seconds first.</summary>
	public static void Stop(string audioID, float fadeOut = 0f)
	{
		foreach (AudioObject a in live.Where(a => a && a.audioID == audioID).ToList()) a.Stop(fadeOut);
	}

	static AudioObject Create(string audioID, float volume, float delay, float startTime, bool isMusic)
	{
		var go = new GameObject(audioID);
		DontDestroyOnLoad(go);
		var a = go.AddComponent<AudioObject>();
		KeyValuePair<float, bool> clip;
		if (!clips.TryGetValue(audioID, out clip)) clip = new KeyValuePair<float, bool>(DefaultClipLength, isMusic);
		a.Init(audioID, volume, delay, startTime, clip.Key, clip.Value);
		live.RemoveAll(o => !o);
		live.Add(a);
		return a;
	}

	internal static void Stopped(AudioObject a)
	{
		live.RemoveAll(o => ReferenceEquals(o, a));
		if (ReferenceEquals(music, a)) music = null;
	}
}

/// <summary>
/// One play of an audio id. Its time runs with Time.deltaTime (frozen while paused, and while
/// AudioListener.pause); once it stops (Stop, or the clip's end when not looping)
/// its GameObject is destroyed.
/// </summary>
public class AudioObject : MonoBehaviour
{
	enum FadeEnd { None, Pause, Stop }

	string id;
	float length, delay, time;
	bool loop, paused, stopped;
	float fade = 1f, fadeFrom, fadeTo = 1f, fadeTime, fadeElapsed;
	FadeEnd fadeEnd;

	/// <summary>The id it plays.</summary>
	public string audioID { get { return id; } }
	/// <summary>Its own volume (fades are apart from it, see volumeTotal).</summary>
	public float volume { get; set; } = 1f;
	/// <summary>The volume heard: volume times the current fade.</summary>
	public float volumeTotal { get { return volume * fade; } }

	internal bool stopping { get { return stopped || fadeEnd == FadeEnd.Stop; } }

	internal void Init(string audioID, float volume, float delay, float startTime, float length, bool loop)
	{
		id = audioID;
		this.volume = volume;
		this.delay = delay;
		this.length = length;
		this.loop = loop;
		time = length > 0f && loop ? startTime % length : startTime;
	}

	public bool IsPlaying() { return !stopped && !paused; }

	/// <summary>Paused, or (by default) still fading out to pause.</summary>
	public bool IsPaused(bool returnTrueIfStillFadingOut = true)
	{
		return !stopped && (paused || (returnTrueIfStillFadingOut && fadeEnd == FadeEnd.Pause));
	}

	/// <summary>Pauses, after fading out over fadeOutTime seconds if given.</summary>
	public void Pause(float fadeOutTime = 0f)
	{
		if (stopped || paused || fadeEnd == FadeEnd.Pause) return;
		if (fadeOutTime > 0f && fadeEnd == FadeEnd.None) StartFade(0f, fadeOutTime, FadeEnd.Pause);
		else paused = true;
	}

	/// <summary>Resumes, fading in over fadeInTime seconds if given; cancels a pause still fading out.</summary>
	public void Unpause(float fadeInTime = 0f)
	{
		if (stopped) return;
		if (paused) paused = false;
		else if (fadeEnd != FadeEnd.Pause) return;
		if (fadeEnd != FadeEnd.Stop) FadeIn(fadeInTime);
	}

	/// <summary>Stops, after fading out over fadeOutLength seconds if given (not while paused).</summary>
	public void Stop(float fadeOutLength = 0f)
	{
		if (stopped) return;
		if (fadeOutLength > 0f && !paused)
		{
			if (fadeEnd != FadeEnd.Stop) StartFade(0f, fadeOutLength, FadeEnd.Stop);
			return;
		}
		stopped = true;
		AudioController.Stopped(this);
		Destroy(gameObject);
	}

	/// <summary>Fades to full; from silence if <paramref name="fromSilence"/>.</summary>
	internal void FadeIn(float seconds, bool fromSilence = false)
	{
		if (fromSilence) fade = 0f;
		StartFade(1f, seconds, FadeEnd.None);
	}

	void StartFade(float to, float seconds, FadeEnd end)
	{
		fadeFrom = fade;
		fadeTo = to;
		fadeTime = seconds;
		fadeElapsed = 0f;
		fadeEnd = end;
		if (seconds <= 0f) AdvanceFade(0f);
	}

	/// <summary>Moves the fade on; false once the object has stopped.</summary>
	bool AdvanceFade(float dt)
	{
		if (fade == fadeTo && fadeEnd == FadeEnd.None) return true;
		fadeElapsed += dt;
		fade = fadeElapsed >= fadeTime ? fadeTo : Mathf.Lerp(fadeFrom, fadeTo, fadeElapsed / fadeTime);
		if (fade != fadeTo) return true;
		FadeEnd end = fadeEnd;
		fadeEnd = FadeEnd.None;
		if (end == FadeEnd.Pause) paused = true;
		else if (end == FadeEnd.Stop) Stop();
		return !stopped;
	}

	void Update()
	{
		if (stopped || paused || AudioListener.pause) return;
		float dt = Time.deltaTime;
		if (!AdvanceFade(dt) || paused) return;
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return;
			dt = -delay;
			delay = 0f;
		}
		time += dt;
		if (time < length) return;
		if (loop && length > 0f) time %= length;
		else Stop();
	}

	void OnDestroy()
	{
		stopped = true;
		AudioController.Stopped(this);
	}
}
