using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class MusicControl : MonoBehaviour 
{
	public EleckTek.PauseController pauseController;
	
	void Start () 
	{
	}
	
	/// <summary>
	/// Pauses all audio while gameMuted is set or the game is paused, and resumes it when both are cleared.
	/// </summary>
	void Update ()
	{
		if (ManagerValues.gameMuted || (pauseController && pauseController.activatePause))
		{
			AudioListener.pause = true;
		}
		else
		{
			AudioListener.pause = false;
		}
	}
}
