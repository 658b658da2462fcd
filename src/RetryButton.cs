/*
 * A retry button that, when touched, fades the screen, sets deadPlantRetryFade and, after
 * sceneChangeDelay seconds, reloads the current scene unpaused with the tutorial flags cleared.
 */
using UnityEngine;
using System.Collections;
 
public class RetryButton : MonoBehaviour {
	public GameObject fadePlane;
	public Texture upTexture;
	public Texture hoverTexture;
	public EleckTek.PauseController pauseController;
	
	bool useMobile;
	
	void Start () {
		useMobile = ManagerValues.useMobile;
		// On mobile the button moves down by scaling its world y by 0.97, so 200 becomes 194; a y
		// near zero barely moves.
		if(useMobile)
			transform.position = new Vector3(transform.position.x,transform.position.y*0.97f,transform.position.z);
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
		fadePlane.SendMessage("FadingIn");
		// Set in every case, unlike RestartIcon, which sets it only after a plant has died.
		ManagerValues.deadPlantRetryFade = true;
		yield return new WaitForSeconds(ManagerValues.sceneChangeDelay);
		// Unpauses the optional controller before the reload.
		if(pauseController)pauseController.activatePause = false;
		Application.LoadLevel(Application.loadedLevelName);
		ManagerValues.gamePaused = false;
		ManagerValues.tutorialBranchPlaced = false;
		ManagerValues.tutorialBranchSelected = false;
	}
}
