using UnityEngine;

// Singletons musst be initialzed as a component to an instance of UnityEngine.GameObject (thr only
// exception is iof scriptable objects)
[RequireComponent (typeof (AudioSource))]
public class ManagerMusicSingleton : MonoBehaviour {
    private static ManagerMusicSingleton instance;
    private static bool musicMutedPrev;
    private static bool startMusic;

    // PUBLIC VARIABLES
    public AudioClip musicTrack1;

    // GET ONLY! - PROPERTY
    public static ManagerMusicSingleton Instance
    {
        get
        {
            if (instance == null)
            {
                // Accessing Instance when none exists builds a new GameObject; the
                // RequireComponent attribute adds its AudioSource.
                instance = new GameObject("ManagerMusicSingleton").AddComponent<ManagerMusicSingleton>();
            }
            return instance;
        }
    }

    // INITIAL FUNCTION WHICH IS CALLED ON START
    void Start()
    {
        // The track loops forever; muting only silences it, so it keeps its position while muted.
        audio.loop = true;
        audio.volume = 1.0f;
        audio.clip = musicTrack1;
        audio.Play();

		// Moving this code here, since this is the "clean slate" scene
		if (ManagerValues.musicMuted) {
			audio.mute = true;
			// Recording the mute here keeps Update from toggling it again on the first frame.
			musicMutedPrev = true;
		}
    }

    // UPDATE IS CALLED ONCE PER FRAME
    // Since this is an active singleton, 
    // it updates itself and cleans itself up at the right times
    void Update()
    {
        // musicMutedPrev is the state last applied, so mute is only changed when the setting
        // flips.
        if (ManagerValues.musicMuted && !musicMutedPrev)
        {
            audio.mute = true;
            musicMutedPrev = true;
        }

        if (!ManagerValues.musicMuted && musicMutedPrev)
        {
            audio.mute = false;
            musicMutedPrev = false;
        }
    }

    public void OnApplicationQuit() {
        // Clears the static reference so Instance cannot return a destroyed object during
        // shutdown.
        instance = null;
    }
}
