/*
 * Squashes and springs a mushroom when a touch starts on it. When EasyTouch reports this object as
 * picked and the game is not paused, the touch handler plays a sound, stops any running bounce,
 * restores the starting scale and sets punchNow. The next FixedUpdate then runs Punch, which
 * squashes the scale to 1.3 times as wide and 0.8 times as tall. An elastic tween brings it back
 * over 0.75 seconds and clears currentlyPunching when done.
 */
using UnityEngine;

public class MushroomTouch : MonoBehaviour
{
	//Vars
	private Vector3 startScale;
	private string boingName;
	private bool currentlyPunching;
	private bool punchNow;
	
	//Register & Capture fingers
	void OnEnable () {
		EasyTouch.On_TouchStart += On_TouchStart;
	}
	
	void OnDisable () {
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void OnDestroy () {
		// Unsubscribing in both OnDisable and OnDestroy is harmless, since removing a handler that
		// is no longer attached does nothing.
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void Start ()
	{
		// Including the x position keeps the tween name different from that of a mushroom at
		// another x, so StopByName only stops this bounce.
		boingName = "mushroomBoing" + transform.position.x.ToString();
		startScale = transform.localScale;
	}
	
	void FixedUpdate ()
	{
		if (punchNow)
		{
			Punch();
			punchNow = false;
		}
	}
	
	void Punch ()
	{
		currentlyPunching = true;
		transform.localScale = 
			new Vector3(startScale.x * 1.3f, startScale.y * 0.8f, startScale.z);
		
		iTween.ScaleTo(gameObject, 
					   iTween.Hash("name", boingName,
					   			   "x", startScale.x, 
					   			   "y", startScale.y, 
					               "easetype", "easeOutElastic", 
					               "time", 0.75f,
					               "oncomplete", "NotCurrentlyPunching"));
	}
	
	void NotCurrentlyPunching ()
	{
		currentlyPunching = false;
	}
	
	//Get the finger event
	void On_TouchStart (Gesture gesture) 
	{
		if (gesture.pickObject == gameObject && !ManagerValues.gamePaused)
		{
			//Sound
			if (!ManagerValues.soundsMuted)
			{
				AudioController.Play("MushroomTouch");
			}
			
			if (currentlyPunching)
			{
				// Stopping the tween before resetting the scale keeps an older bounce from
				// fighting the new one.
				iTween.StopByName(gameObject, boingName);
			}
			
			//Animate
			transform.localScale = startScale;
			punchNow = true;
		}
	}
}
