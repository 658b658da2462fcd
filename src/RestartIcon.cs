/*
 * Reloads the scene that is currently loaded after a fade, unpausing it and clearing the tutorial
 * flags. It raises SceneChangeInitiated at once, and when a plant has died it also sets
 * deadPlantRetryFade before the reload.
 */
using UnityEngine;
using System.Collections;

public class RestartIcon : MonoBehaviour {
	
	public GameObject fadePlane;
	public Texture upTexture;
	public Texture hoverTexture;
	public EleckTek.PauseController pauseController;

	bool useMobile;
	
	void Start () {
		useMobile = ManagerValues.useMobile;
	}
		
	void OnMouseEnter()
	{
		// Hover textures are skipped while a branch is selected.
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
		fadePlane.SendMessage("FadingIn");
		ManagerEvents.SceneChangeInitiated();
		if(ManagerValues.aPlantDied)
			ManagerValues.deadPlantRetryFade = true;
		if(useMobile)
			renderer.material.mainTexture = hoverTexture;
		yield return new WaitForSeconds(ManagerValues.sceneChangeDelay);
		// The controller is optional; when one is assigned it is unpaused before the reload.
		if(pauseController)pauseController.activatePause = false;
		// The reload uses Application.loadedLevelName, so the same scene comes back.
		Application.LoadLevel(Application.loadedLevelName);
		ManagerValues.gamePaused = false;
		ManagerValues.tutorialBranchPlaced = false;
		ManagerValues.tutorialBranchSelected = false;
	}
}
