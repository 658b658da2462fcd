/*
 * Plays the menu and last-level ambient loops, the select and attach one-shots, the win sparkles
 * sound and the giggle sound, mostly by reading flags on ManagerValues every frame. Start uses the
 * scene name to decide whether the menu ambient should run, reusing an instance that is already
 * playing or starting a new one. Update keeps each ambient's paused state in step with
 * soundsMuted, consumes the one-shot request flags, and starts win sparkles once, after a short
 * delay, when a tree is finished. The giggle sound is the only event-driven part, coming through
 * ManagerEvents while the component is enabled.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class ManagerSound : MonoBehaviour {	
	// Put the sound files here
	public AudioClip soundSelect;
	public AudioClip soundAttach;

	// Audio objects
	private AudioObject winSparklesAudio;
	private AudioObject lastLevelAudio;
	private AudioObject menuAudio;
	private bool winSparklesPlayed;
	/// <summary>
	/// Set once in Start. When true, Update calls methods on menuAudio without a null check, so
	/// Start must have assigned it.
	/// </summary>
	private bool sceneUsesMenuAmbient;
	private float sparkleTimer;
	/// <summary>
	/// Seconds to wait after treeFinished. At 60 fps the timer first passes 0.2 on the 13th frame
	/// (13 × 0.0167 ≈ 0.217).
	/// </summary>
	private float sparkleWait = 0.2f;
	
	void OnEnable() {
		ManagerEvents.onGiggleSound += PlayGiggleSound;
	}
	
	/// <summary>
	/// The handler is removed in both OnDisable and OnDestroy. Removing a delegate that is not
	/// subscribed leaves the event unchanged, so the second removal does nothing.
	/// </summary>
	private void OnDisable() {
		ManagerEvents.onGiggleSound -= PlayGiggleSound;
	}
	
	private void OnDestroy() {
		ManagerEvents.onGiggleSound -= PlayGiggleSound;
	}
	
	// Use this for initialization
	void Start () {
		winSparklesPlayed = false;
		sparkleTimer = 0f;
	
		if (Application.loadedLevelName == "MainMenuLogoScreen" || 
		    Application.loadedLevelName == "MainMenu" || 
		    Application.loadedLevelName == "Levels" || 
		    Application.loadedLevelName == "Credits") {
			sceneUsesMenuAmbient = true;
			if (AudioController.IsPlaying("MenuAmbient")) {
				AudioObject[] menuAudios = AudioController.GetPlayingAudioObjects("MenuAmbient", true);
				// Each pass overwrites menuAudio, so the last object in the returned array is the
				// one kept.
				for (int i = 0; i < menuAudios.Length; i++) {
					menuAudio = menuAudios[i];
				}
			} else {
				menuAudio = AudioController.Play("MenuAmbient");
			}
			if (ManagerValues.soundsMuted) {
				// Pausing here lets Update's paused-versus-muted comparison start from a
				// consistent state.
				menuAudio.Pause();
			}
		} else {
			sceneUsesMenuAmbient = false;
			// The menu ambient can still be playing when a non-menu scene starts; it is stopped
			// here, and Update stops it again if it shows up later.
			if (AudioController.IsPlaying("MenuAmbient")) AudioController.Stop("MenuAmbient", 1f);
		}

		if (Application.loadedLevelName == "GameLevel34") {
			lastLevelAudio = AudioController.Play("LastLevelAmbient");
		}		
	}
	
	// Update is called once per frame
	void Update () {
				
		if (sceneUsesMenuAmbient) {
			// Pause and Unpause are called only when the paused state disagrees with soundsMuted,
			// so they run on a change and not every frame.
			bool menuAmbientPaused = menuAudio.IsPaused(true);
			if (!menuAmbientPaused && ManagerValues.soundsMuted) {
				menuAudio.Pause();
			}
			if (menuAmbientPaused && !ManagerValues.soundsMuted) {
				menuAudio.Unpause();
			}
		} else {
			if (AudioController.IsPlaying("MenuAmbient")) AudioController.Stop("MenuAmbient");
		}
		
		// lastLevelAudio is assigned only in GameLevel34, so this block is skipped in every other
		// scene.
		if (lastLevelAudio) {
			bool lastLevelAmbientPaused = lastLevelAudio.IsPaused(true);
			if (!lastLevelAmbientPaused && ManagerValues.soundsMuted) {
				lastLevelAudio.Pause();
			}
			if (lastLevelAmbientPaused && !ManagerValues.soundsMuted) {
				lastLevelAudio.Unpause();
			}
		}
		
		// Check variable in manager
		if (ManagerValues.playSoundSelect) {
			// The flag is cleared before the mute check, so a request made while muted is dropped
			// rather than played later.
			ManagerValues.playSoundSelect = false;
			if (!ManagerValues.soundsMuted) {
				audio.PlayOneShot(soundSelect, 1);
			}
		}
		
		if (ManagerValues.playSoundAttach) {
			ManagerValues.playSoundAttach = false;
			if (!ManagerValues.soundsMuted) {
				audio.PlayOneShot(soundAttach, 0.66f);
			}
		}
		
		// winSparklesPlayed limits this to one play per component instance. While aPlantDied is
		// true, the timer keeps growing but nothing plays.
		if (ManagerValues.treeFinished && !winSparklesPlayed) {
			// Set a wait time so new tree sparkles don't overlap with Picking Up Last Piece
			sparkleTimer += Time.deltaTime;
			if (!ManagerValues.aPlantDied && sparkleTimer > sparkleWait) {
				winSparklesPlayed = true;
				winSparklesAudio = AudioController.Play("WinSparkles");
				if (ManagerValues.soundsMuted) {
					// Muting is done with volume 0 rather than a pause, so the gamePaused handling
					// below still controls pause and resume.
					winSparklesAudio.volume = 0f;
				}
			}
		} 
		if (winSparklesAudio) {
			// The volume is only ever set to exactly 0 or 1, so these two checks switch between
			// those values when soundsMuted changes.
			if (winSparklesAudio.volume == 1f && ManagerValues.soundsMuted) {
				winSparklesAudio.volume = 0f;
			}
			if (winSparklesAudio.volume < 1f && !ManagerValues.soundsMuted) {
				winSparklesAudio.volume = 1f;
			}

			bool isPlaying = winSparklesAudio.IsPlaying();
			if (isPlaying) {
				if (ManagerValues.gamePaused) {
					winSparklesAudio.Pause();
				}	
			} else {
				if (!ManagerValues.gamePaused) {
					winSparklesAudio.Unpause();
				}
			}
		}
	}
	
	void PlayGiggleSound() {
		AudioController.Play("GigglesEcho");
	}
	
}
