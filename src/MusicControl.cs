using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class MusicControl : MonoBehaviour 
{
	void Start () 
	{
	}
	
	/// <summary>
	/// Pauses all audio whenever gameMuted is false and resumes it when true, the reverse of the
	/// flag's name.
	/// </summary>
	void Update ()
	{
		if (!ManagerValues.gameMuted)
		{
			AudioListener.pause = true;
		}
		else
		{
			AudioListener.pause = false;
		}
	}
}
