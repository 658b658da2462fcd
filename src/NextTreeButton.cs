/*
 * Shows a pulsing next-level button once a tree is finished and no plant has died, and on touch
 * fades the screen and loads the following level. Start hides the button and fixes the target
 * level from ManagerValues.currentLevel. Update counts time after the finish, starts the sparkles,
 * then reveals the button and starts the alpha tweens. InitialRampUp hands off to RampUpAlpha, and
 * RampUpAlpha and RampDownAlpha call each other through iTween oncomplete callbacks, so the pulse
 * runs until StopAllRamping. Hover, touch and the screenshot event each stop that loop before
 * setting their own alphas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class NextTreeButton : GenericIcon
{
	public GameObject fadePlane;
	public AudioClip beep;
	public GameObject hover;
	public ParticleSystem sparkles;
	
	/// <summary>
	/// Filled by SetNextLevel in Start; keeps its initial value when the current level name matches
	/// no case.
	/// </summary>
	string levelToLoad = "" ;
	/// <summary>
	/// Seconds after the tree finishes before the button appears; the sparkles start at 90% of it,
	/// 1.125 s for 1.25.
	/// </summary>
	float fadeWait = 1.25f;
	
	/// <summary>
	/// Set once the button is revealed; it gates hover handling and ScreenshotPosted, and stops
	/// Update from revealing the button again.
	/// </summary>
	bool fadedIn = false;
	/// <summary>
	/// Latches on the first accepted touch so a second tap cannot start another load.
	/// </summary>
	bool done = false;
	
	float fadeStartTimer = 0;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		ManagerEvents.onPostingScreenshot += ScreenshotPosted;	
	}
	
	void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	void OnDestroy()
	{
		UnsubscribeEvent();
	}
	
	protected override void UnsubscribeEvent()
	{
		// OnDisable and OnDestroy both land here; removing a handler that is no longer attached
		// does nothing for a C# delegate, so the second call is harmless.
		base.UnsubscribeEvent();
		ManagerEvents.onPostingScreenshot -= ScreenshotPosted;
	}
	
	protected override void Start ()
	{
		base.Start();
		// The button starts invisible and without a collider, so it cannot be touched before
		// Update reveals it.
		SetAlpha(0);
		SetAlphaHover(0);
		collider.enabled = false;
		renderer.enabled = false;
		hover.renderer.enabled = false;
		float scaleFactor = ManagerValues.scaleFactor;
		// Scales the particles with the screen scale; a factor of 2 doubles both the start size
		// and the gravity pull.
		sparkles.startSize *= scaleFactor;
		sparkles.gravityModifier *= scaleFactor;
		sparkles.Stop();
		// currentLevel must already be set when Start runs, because the next level is fixed only
		// here.
		SetNextLevel();
	}
	
	void Update()
	{
		// Advances only while the tree is finished, no plant has died and the button is still
		// hidden; once fadedIn is set the timer stops.
		if(!ManagerValues.aPlantDied && ManagerValues.treeFinished && !fadedIn)
		{
			fadeStartTimer+=Time.deltaTime;
			// The isPlaying check keeps Play from restarting the sparkles on every frame between
			// 1.125 s and 1.25 s.
			if(fadeStartTimer>=fadeWait*0.9f && !sparkles.isPlaying)
				sparkles.Play();
			if(fadeStartTimer>=fadeWait)
			{
				collider.enabled = true;
				renderer.enabled = true;
				hover.renderer.enabled = true;
				InitialRampUp();
				fadedIn = true;
			}
		}
	}
	
	void InitialRampUp()
	{
		// Linear fade of the body from 0 to 0.43 over one second; its oncomplete enters the pulse
		// loop at RampUpAlpha.
		iTween.ValueTo(gameObject, iTween.Hash("name", "iTweenInitialRampUp", "from", 0, "to", 0.43f, "easeType", "linear", "time", 1, "onupdate", "SetAlpha",
			"oncomplete", "RampUpAlpha"));
	}
	
	void RampUpAlpha()
	{
		// The body goes from 0.43 to 0.5 while the hover glow goes from 0 to 0.45, both over one
		// second; the hover tween runs on the hover object but sends its updates back here.
		iTween.ValueTo(gameObject, iTween.Hash("name", "iTweenRampUpGameObject", "from", 0.43f, "to", 0.5f, "easeType", "easeInOutQuad", "time", 1, "onupdatetarget", gameObject, "onupdate", "SetAlpha"));
		// Only the hover tween carries oncomplete, so it alone hands off to RampDownAlpha while
		// the body tween runs in parallel.
		iTween.ValueTo(hover, iTween.Hash("name", "iTweenRampUp", "from", 0, "to", 0.45f, "easeType", "easeInOutQuad", "time", 1, "onupdatetarget", gameObject, "onupdate", "SetAlphaHover",
			"oncompletetarget", gameObject, "oncomplete", "RampDownAlpha"));
	}
	
	void RampDownAlpha()
	{
		// Mirror of RampUpAlpha; its completion calls RampUpAlpha, so the two halves alternate
		// every second until stopped.
		iTween.ValueTo(gameObject, iTween.Hash("name", "iTweenRampDownGameObject", "from", 0.5f, "to", 0.43f, "easeType", "easeInOutQuad", "time", 1, "onupdatetarget", gameObject, "onupdate", "SetAlpha"));
		iTween.ValueTo(hover, iTween.Hash("name", "iTweenRampDown", "from", 0.45f, "to", 0, "easeType", "easeInOutQuad", "time", 1, "onupdatetarget", gameObject, "onupdate", "SetAlphaHover",
			"oncompletetarget", gameObject, "oncomplete", "RampUpAlpha"));
	}
	
	void OnMouseEnter()
	{
		// Ignored before the reveal, so hovering over the hidden button does not stop a loop that
		// has not started.
		if(!useMobile && fadedIn)
		{
			// Stops the pulse and holds a fixed bright state of 0.5 body and 0.7 glow while the
			// pointer is over the button.
			StopAllRamping();
			SetAlpha(0.5f);
			SetAlphaHover(0.7f);
		}
	}
	
	void OnMouseExit()
	{
		if(!useMobile && fadedIn)
		{
			// Restarts the pulse at its rising half, so the alphas jump from the hover values to
			// the tweens' start values.
			RampUpAlpha();
		}
	}
	
	void StopAllRamping()
	{
		// Stops every tween on both objects, the initial ramp included, because the pulse tweens
		// run on both.
		iTween.Stop(gameObject);
		iTween.Stop(hover);
	}
		
	protected override void On_TouchStart(Gesture gesture)
	{
		if(!done)
		{
			if(gesture.pickObject == gameObject)
			{
				StopAllRamping();
				SetAlpha(0.5f);
				// Holds the look at 0.5 and 0.75 for the rest of the scene change.
				SetAlphaHover(0.75f);
				done = true;
				StartCoroutine("ButtonTouched");
			}
		}
	}
	
	IEnumerator ButtonTouched()
	{	
		// The beep is skipped when no clip is assigned or sounds are muted.
		if(beep && !ManagerValues.soundsMuted)
			audio.PlayOneShot(beep);
		// The fade starts at once; the level is requested only after sceneChangeDelay seconds.
		fadePlane.SendMessage("FadingIn");
		yield return new WaitForSeconds(ManagerValues.sceneChangeDelay);
		Application.LoadLevel(levelToLoad);
		// Records the new level as current and clears the tutorial and pause flags in the same
		// coroutine step as the load request.
		ManagerValues.currentLevel = levelToLoad;
		ManagerValues.tutorialBranchPlaced = false;
		ManagerValues.tutorialBranchSelected = false;
		ManagerValues.gamePaused = false;
	}
	
	void SetAlpha(float AlphaLevel)
	{
    	// renderer.material gives this renderer its own material copy, so changing the tint alpha
    	// leaves other objects that share the material untouched.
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
	
	void ScreenshotPosted(bool isVisible)
	{
		// Before the fade-in the button is still hidden, and Update shows it when its time comes.
		if(!fadedIn)
			return;
		// Resets both alphas to 0; the pulse restarts from the initial ramp only when isVisible is
		// true, otherwise the button stays transparent until the next event.
		StopAllRamping();
		SetAlpha(0);
		SetAlphaHover(0);
		fadedIn = true;
		if(isVisible)
			InitialRampUp();
	}
	
	void SetNextLevel()
	{
		// Each known level name maps to the name with its number one higher, and GameLevel34 maps
		// to itself; any other name logs and leaves levelToLoad unchanged.
		switch(ManagerValues.currentLevel)
		{
			case "GameLevel01":
				levelToLoad = "GameLevel02";
				break;
			case "GameLevel02":
				levelToLoad = "GameLevel03";
				break;
			case "GameLevel03":
				levelToLoad = "GameLevel04";
				break;
			case "GameLevel04":
				levelToLoad = "GameLevel05";
				break;
			case "GameLevel05":
				levelToLoad = "GameLevel06";
				break;
			case "GameLevel06":
				levelToLoad = "GameLevel07";
				break;
			case "GameLevel07":
				levelToLoad = "GameLevel08";
				break;
			case "GameLevel08":
				levelToLoad = "GameLevel09";
				break;
			case "GameLevel09":
				levelToLoad = "GameLevel10";
				break;
			case "GameLevel10":
				levelToLoad = "GameLevel11";
				break;
			case "GameLevel11":
				levelToLoad = "GameLevel12";
				break;
			case "GameLevel12":
				levelToLoad = "GameLevel13";
				break;
			case "GameLevel13":
				levelToLoad = "GameLevel14";
				break;
			case "GameLevel14":
				levelToLoad = "GameLevel15";
				break;
			case "GameLevel15":
				levelToLoad = "GameLevel16";
				break;
			case "GameLevel16":
				levelToLoad = "GameLevel17";
				break;
			case "GameLevel17":
				levelToLoad = "GameLevel18";
				break;
			case "GameLevel18":
				levelToLoad = "GameLevel19";
				break;
			case "GameLevel19":
				levelToLoad = "GameLevel20";
				break;
			case "GameLevel20":
				levelToLoad = "GameLevel21";
				break;
			case "GameLevel21":
				levelToLoad = "GameLevel22";
				break;
			case "GameLevel22":
				levelToLoad = "GameLevel23";
				break;
			case "GameLevel23":
				levelToLoad = "GameLevel24";
				break;
			case "GameLevel24":
				levelToLoad = "GameLevel25";
				break;
			case "GameLevel25":
				levelToLoad = "GameLevel26";
				break;
			case "GameLevel26":
				levelToLoad = "GameLevel27";
				break;
			case "GameLevel27":
				levelToLoad = "GameLevel28";
				break;
			case "GameLevel28":
				levelToLoad = "GameLevel29";
				break;
			case "GameLevel29":
				levelToLoad = "GameLevel30";
				break;
			case "GameLevel30":
				levelToLoad = "GameLevel31";
				break;
			case "GameLevel31":
				levelToLoad = "GameLevel32";
				break;
			case "GameLevel32":
				levelToLoad = "GameLevel33";
				break;
			case "GameLevel33":
				levelToLoad = "GameLevel34";
				break;
			case "GameLevel34":
				levelToLoad = "GameLevel34";
				break;
			default:
				Debug.Log("NextTreeButton levelToLoad not set!");
				break;
		}
	}
}
