using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class MusicControl : MonoBehaviour 
{
	void Start () 
	{
	}
	
	/// <summary>
	/// Pauses all audio while gameMuted is set and resumes it when cleared.
	/// </summary>
	void Update ()
	{
		if (ManagerValues.gameMuted)
		{
			AudioListener.pause = true;
		}
		else
		{
			AudioListener.pause = false;
		}
	}
}
