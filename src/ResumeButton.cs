/*
 * Closes the pause overlay and its settings group, flipping the pause controller and the global
 * paused flag back with a beep.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class ResumeButton : MonoBehaviour {
	public GameObject pauseDisplay;
	public GameObject settingsGroup;
	public EleckTek.PauseController pauseController;
	public AudioClip beep;
	public Texture upTexture;
	public Texture hoverTexture;
	
	bool useMobile;
	
	void Start () {
		useMobile = ManagerValues.useMobile;
	}
	
	void OnMouseEnter()
	{
		if(!useMobile && !ManagerValues.branchSelected)
			renderer.material.mainTexture = hoverTexture;
	}
	
	void OnMouseExit()
	{
		if(!useMobile && !ManagerValues.branchSelected)
			renderer.material.mainTexture = upTexture;
	}
	
	void OnEnable()
	{
		EasyTouch.On_TouchStart += On_TouchStart;
	}
	
	void OnDisable()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void OnDestroy()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	public void On_TouchStart(Gesture gesture)
	{
		if(gesture.pickObject == gameObject)
		{
			ButtonTouched();
		}
	}
	
	void ButtonTouched()
	{
		if(beep && !ManagerValues.soundsMuted)
			audio.PlayOneShot(beep);
		// On desktop the texture goes back to its up state as the overlay closes.
		if(!useMobile)
			renderer.material.mainTexture = upTexture;
		// Both values are flipped, not set to false, which matches the flips in PauseButton's
		// toggle.
		pauseController.activatePause=!pauseController.activatePause;
		ManagerValues.gamePaused = !ManagerValues.gamePaused;
		pauseDisplay.SetActive(false);
		settingsGroup.SetActive(false);
	}
}
