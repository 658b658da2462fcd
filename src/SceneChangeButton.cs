/*
 * Loads the scene named in levelToLoad after a fade, raising SceneChangeInitiated at once and
 * unpausing before the load. Leaving for "Levels" after a plant has died also raises
 * LevelSelectFromDead.
 */
using UnityEngine;
using System.Collections;

public class SceneChangeButton : MonoBehaviour {
	public string levelToLoad;
	public GameObject fadePlane;
	public AudioClip beep;
	public Texture upTexture;
	public Texture hoverTexture;
	public EleckTek.PauseController pauseController;
	
	bool useMobile;
	
	void Start()
	{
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
			StartCoroutine("ButtonTouched");
		}
	}
	
	IEnumerator ButtonTouched()
	{
		if(beep && !ManagerValues.soundsMuted)
			audio.PlayOneShot(beep);
		fadePlane.SendMessage("FadingIn");
		ManagerEvents.SceneChangeInitiated();		
		
		if(useMobile)
			renderer.material.mainTexture = hoverTexture;
		
		// The name is compared exactly, so only a levelToLoad of "Levels" triggers the event.
		if(levelToLoad == "Levels" && ManagerValues.aPlantDied)
			ManagerEvents.LevelSelectFromDead();
			
		yield return new WaitForSeconds(ManagerValues.sceneChangeDelay);
		// Here gamePaused is cleared before the load request, whereas PlayButton clears it after.
		if(pauseController)pauseController.activatePause = false;
		ManagerValues.gamePaused = false;
		Application.LoadLevel(levelToLoad);
	}
}
