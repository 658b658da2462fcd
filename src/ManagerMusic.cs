using UnityEngine;

public class ManagerMusic : MonoBehaviour {
	public string music;
	public AudioController audioControllerLocal;
	/// <summary>
	/// Static so the playing track is shared across scenes and not restarted when a new scene uses
	/// the same music.
	/// </summary>
	private static AudioObject 		musicAudio;
	private bool validID;
    // Use this for initialization
    void Start ()
    {
		// An empty or null music name means this scene should have no music.
		if (music != string.Empty && music != null) {
			validID = true;
		}

		if (validID) {
			if (!ManagerValues.musicMuted) {
				if (musicAudio == null)
				{
					// First instance, play music for the first time
					musicAudio =  AudioController.PlayMusic(music);
				} else if (music != musicAudio.audioID)
				{
					// Transition into new music
					musicAudio =  AudioController.PlayMusic(music);
				}
			} 
		} else {
			// A scene without music fades out whatever is playing and forgets it, so the next
			// scene with music starts fresh.
			AudioController.StopMusic(audioControllerLocal.musicCrossFadeTime_Out);
			musicAudio = null;
		}
    }
	
	void Update()
	{
		if (validID) {
			if (ManagerValues.musicMuted) 
			{
				// We're going to transition here, not in the OnDestroy method (so music muting works to resume the music
				// when the player let's it play again)
				if (musicAudio != null)
				{
					if (musicAudio.IsPlaying())
					{
						// Pausing rather than stopping keeps the track's position so unmuting
						// resumes where it was.
						musicAudio.Pause(0.5f);
					}
				}
			}  else {
				// Double check to make sure not to get into a nullpointerexception
				if (musicAudio == null)
				{
					// If there's no instance, but the music is supposed to be playing, let's play it
					musicAudio =  AudioController.PlayMusic(music);
				}  else if ( music !=  musicAudio.audioID)
				{
					// Different music requested, so switch to it
					musicAudio =  AudioController.PlayMusic(music);
				}  else if (!musicAudio.IsPlaying())
				{
					// Same music, but paused, so resume it
					musicAudio.Unpause(0.5f);
				}
			}
		}
	}
}
