using UnityEngine;

public class ManagerMusicController : MonoBehaviour {

    // PUBLIC VARIABLES
    public AudioClip musicTrack;

    // INITIAL FUNCTION WHICH IS CALLED
    void Awake () {
        GameObject mplayer = GameObject.Find("MusicPlayer");
        // Expects an object named "MusicPlayer" in the scene; Find returns null without it and
        // this line throws.
        mplayer.audio.clip = musicTrack;
        mplayer.audio.Play();
    }
}
