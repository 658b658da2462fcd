/*
 * A button that loads the scene named in levelToLoad when touched, and shows the hover texture on
 * mouse-over on desktop. Touches arrive through the EasyTouch event, which is subscribed only
 * while the component is enabled.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]

public class PlayButton : MonoBehaviour {
	public string levelToLoad;
	public GameObject fadePlane;
	public AudioClip beep;
	public Texture upTexture;
	public Texture hoverTexture;
	
	bool useMobile;
	
	void Start()
	{
		useMobile = ManagerValues.useMobile;
	}
	
	void OnMouseEnter()
	{
		if(!useMobile)
			renderer.material.mainTexture = hoverTexture;
	}
		
	void OnMouseExit()
	{
		if(!useMobile)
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
			StartCoroutine("ButtonTouched");
		}
	}
	
	IEnumerator ButtonTouched()
	{
		if(beep && !ManagerValues.soundsMuted)
			audio.PlayOneShot(beep);
		// The fade starts and the hover texture holds while the coroutine waits sceneChangeDelay
		// seconds; after the load request the level is marked current and the game unpaused.
		fadePlane.SendMessage("FadingIn");
		renderer.material.mainTexture = hoverTexture;
		yield return new WaitForSeconds(ManagerValues.sceneChangeDelay);
		Application.LoadLevel(levelToLoad);
		ManagerValues.currentLevel = levelToLoad;
		ManagerValues.gamePaused = false;
	}
}
