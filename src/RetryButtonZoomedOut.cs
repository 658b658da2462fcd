/*
 * A retry button that stays hidden and untouchable until ManagerValues.showFailButtons turns true,
 * then pulses until it is touched. The body tint swings between alphaMin and alphaMax and the
 * hover glow between alhpaMinHover and alphaMaxHover. RampUpAlpha and RampDownAlpha hand off to
 * each other through the hover tween's oncomplete. Hover and touch stop the four named tweens
 * before setting the glow, and a touch reloads the current scene after the fade delay.
 */
using UnityEngine;
using System.Collections;
 
public class RetryButtonZoomedOut : GenericIcon {
	public GameObject fadePlane;
	public GameObject hover;
	public EleckTek.PauseController pauseController;
	
	/// <summary>
	/// Bounds of the pulse: the body swings between 0.43 and 0.5, and the glow between 0 and 0.7.
	/// </summary>
	float alphaMax = 0.5f;
	float alphaMaxHover = 0.7f;
	float alphaMin = 0.43f;
	float alhpaMinHover = 0f;
	
	bool done;
	/// <summary>
	/// Makes the reveal and the start of the loop happen only once.
	/// </summary>
	bool rampingStarted;
	
	protected override void Start () {
		base.Start();
		collider.enabled = false;
		renderer.enabled = hover.renderer.enabled = false;
		
	}
	
	void Update()
	{
		if(!rampingStarted)
		{
			if(ManagerValues.showFailButtons)
			{
				RampUpAlpha();
				collider.enabled  = true;
				renderer.enabled = hover.renderer.enabled = true;
				rampingStarted = true;
			}
		}
	}
	
	void RampUpAlpha()
	{
		// Both tweens take one second; only the hover tween has oncomplete, so it drives the loop
		// while the body tween runs alongside.
		iTween.ValueTo(gameObject, iTween.Hash("name", "iTweenRampUpGameObject", "from", alphaMin, "to", alphaMax, "easeType", "easeInOutQuad", "time", 1, "onupdatetarget", gameObject, "onupdate", "SetAlpha"));
		iTween.ValueTo(hover, iTween.Hash("name", "iTweenRampUp", "from", alhpaMinHover, "to", alphaMaxHover, "easeType", "easeInOutQuad", "time", 1, "onupdatetarget", gameObject, "onupdate", "SetAlphaHover",
			"oncompletetarget", gameObject, "oncomplete", "RampDownAlpha"));
	}
	
	void RampDownAlpha()
	{
		// Reverse of RampUpAlpha, with the body going from 0.5 to 0.43 and the glow from 0.7 to 0;
		// its completion calls RampUpAlpha again.
		iTween.ValueTo(gameObject, iTween.Hash("name", "iTweenRampDownGameObject", "from", alphaMax, "to", alphaMin, "easeType", "easeInOutQuad", "time", 1, "onupdatetarget", gameObject, "onupdate", "SetAlpha"));
		iTween.ValueTo(hover, iTween.Hash("name", "iTweenRampDown", "from", alphaMaxHover, "to", alhpaMinHover, "easeType", "easeInOutQuad", "time", 1, "onupdatetarget", gameObject, "onupdate", "SetAlphaHover",
			"oncompletetarget", gameObject, "oncomplete", "RampUpAlpha"));
	}
	
	void OnMouseEnter()
	{
		if(!useMobile)
		{
			// Named tweens are stopped one by one where they run (body or hover) before the glow is set.
			iTween.StopByName(gameObject, "iTweenRampUpGameObject");
			iTween.StopByName(gameObject, "iTweenRampDownGameObject");
			iTween.StopByName(hover, "iTweenRampUp");
			iTween.StopByName(hover, "iTweenRampDown");
			// Only the glow is set; the body keeps whatever alpha it had when its tween was
			// stopped.
			SetAlphaHover(0.7f);
		}
	}
	
	void OnMouseExit()
	{
		if(!useMobile)
		{
			// Restarts the rising half, so the alphas jump to their minimums.
			RampUpAlpha();
		}
	}
	
	protected override void On_TouchStart(Gesture gesture)
	{
		// done latches on the first hit so that repeat touches cannot start another reload.
		if(!done)
		{
			if(gesture.pickObject == gameObject)
			{
				iTween.StopByName(gameObject, "iTweenRampUpGameObject");
				iTween.StopByName(gameObject, "iTweenRampDownGameObject");
				iTween.StopByName(hover, "iTweenRampUp");
				iTween.StopByName(hover, "iTweenRampDown");
				// The glow is held at 0.75 during the wait.
				SetAlphaHover(0.75f);
				done = true;
				StartCoroutine("ButtonTouched");
			}
		}
	}

	IEnumerator ButtonTouched()
	{	
		fadePlane.SendMessage("FadingIn");
		ManagerValues.deadPlantRetryFade = true;
		yield return new WaitForSeconds(ManagerValues.sceneChangeDelay);
		if(pauseController)pauseController.activatePause = false;
		Application.LoadLevel(Application.loadedLevelName);
		ManagerValues.gamePaused = false;
		ManagerValues.tutorialBranchPlaced = false;
		ManagerValues.tutorialBranchSelected = false;
	}
	
	void SetAlpha(float AlphaLevel)
	{
    	// Only the alpha of _TintColor is replaced; its RGB is kept.
    	Color finalColor = renderer.material.GetColor("_TintColor");;
      	finalColor.a = AlphaLevel;
		renderer.material.SetColor("_TintColor", finalColor);
	}
	
	void SetAlphaHover(float AlphaLevel)
	{
    	Color finalColor = hover.renderer.material.GetColor("_TintColor");;
      	finalColor.a = AlphaLevel;
		hover.renderer.material.SetColor("_TintColor", finalColor);
	}
}
