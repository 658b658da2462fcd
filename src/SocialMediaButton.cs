using UnityEngine;
using System.Collections;

/// <summary>
/// This is the generic code which is applied to both the Facebook and Twitter
/// social media button objects.  It controls their sudden appearance at game finish
/// and their disappearance after they have been pressed.
/// </summary>
public class SocialMediaButton : GenericIcon
{
	/// <summary>
	/// A dark transparency shown during a brief poster which serves to direct eye attention
	/// to the tree area.
	/// </summary>
	public GameObject vignette;
	
	/// <summary>
	/// The time between the tree being finished and both button fading in
	/// </summary>
	private float fadeInDelay = 0.75f;
	/// <summary>
	/// The amount of time the buttons take to fade to their nominal alpha
	/// </summary>
	private float fadeInTime = 1.25f;
	/// <summary>
	/// The amount of time the vignette takes to fade out
	/// </summary>
	private float vignetteFadeOutTime = 2f;
	
	/// <summary>
	/// The buttons can't be pressed for a few seconds after the screenshot is posted
	/// </summary>
	private float canPressWait = 2.1f;
	/// <summary>
	/// Flag for chekcing if the buttons have been pressed very recently
	/// </summary>
	private bool canPress = true;

	#region Unity Methods
	/// <summary>
	/// Events are removed in the base class's UnsubscribeEvent override below, keeping adds and
	/// removes paired.
	/// </summary>
	protected override void OnEnable()
	{
		// Call generic behaviors
		base.OnEnable();
		
		// Subscribe to events
		ManagerEvents.onTreeFinished += Activate;
		ManagerEvents.onPostingScreenshot += PressWait;
	}
	
	protected override void UnsubscribeEvent()
	{
		base.UnsubscribeEvent();
		
		// Unsubscribe from events
		ManagerEvents.onTreeFinished -= Activate;
		ManagerEvents.onPostingScreenshot -= PressWait;
	}
	
	protected override void Start()
	{
		base.Start();
		
		// Turn the vignett off by default
		TurnOffVignette();
		
		// The buttons start out invisible
		SetAlpha(0f);
				
		// The button shouldn't respond to input yet
		this.gameObject.collider.enabled = false;
		
		// The button is hidden until it can become visible
		renderer.enabled = false;
		
		// The social media buttons do not appear on tutorial level
		if (Application.loadedLevelName == "GameLevel01")
		{
			// Deactivating after the setup above means the buttons never appear or subscribe again
			// on the tutorial level.
			gameObject.SetActive(false);
		}
	}
	
	#endregion
	
	#region Event Methods
	protected override void On_TouchStart(Gesture gesture)
	{
		// A press needs the cooldown over, no pause or door zoom, and a finished tree.
		if (canPress && (gesture.pickObject == this.gameObject) && (!ManagerValues.gamePaused) && (!ManagerValues.zoomInDoor) && ManagerValues.treeFinished)
		{
			vignette.SetActive(true);
			ButtonTouched();
			VignetteFade();
		}
	}	
	protected virtual void ButtonTouched()
	{}
	#endregion
	
	#region Animation Methods
	/// <summary>
	/// From 0.5 to 0 matches the alpha TurnOffVignette restores, so the next fade starts from the
	/// same value.
	/// </summary>
	private void VignetteFade()
	{
		// Fade out the vignette once a button has been touched
		iTween.ValueTo(this.gameObject,iTween.Hash("from",0.5f,"to",0,"time",vignetteFadeOutTime,
													"onupdate","SetAlphaVignette","oncomplete","TurnOffVignette"));
	}
	
	private void TurnOffVignette()
	{
		// Turn the vignette back off and reset its alpha to 0.5
		vignette.SetActive(false);
		SetAlphaVignette(0.5f);
	}
	
	// Instantaneously set the alpha value of the icon's texture
	private void SetAlpha(float Alpha)
	{
		Color tColor = renderer.material.GetColor("_TintColor");
		tColor.a = Alpha;
		renderer.material.SetColor("_TintColor",tColor);
	}
	
	// Instantaneously set the alpha value of the vignette texture
	private void SetAlphaVignette(float Alpha)
	{
		Color tColor = vignette.renderer.material.GetColor("_TintColor");
		tColor.a = Alpha;
		vignette.renderer.material.SetColor("_TintColor",tColor);
	}
	
	// The social button fades and is now clickable
	private void Activate()
	{
		renderer.enabled = true;
		
		// The fade starts after fadeInDelay, 0.75 s, and lasts 1.25 s, ending at alpha 0.5, which
		// is 2 s in total.
		iTween.ValueTo(this.gameObject,iTween.Hash("from",0,"to",0.5f,"time",fadeInTime,
													"delay",fadeInDelay,"onupdate","SetAlpha"));
		
		// The 2 s delay matches the fade-in above, so the collider follows the visual fade.
		StartCoroutine(TurnOnCollider(2f));
	}
	
	/// <summary>
	/// Waits out the delay, then turns the collider on.
	/// </summary>
	private IEnumerator TurnOnCollider(float delay)
	{
		float timer = 0f;
		while (timer < delay)
		{
			yield return 0;
			timer += Time.deltaTime;
		}
		this.gameObject.collider.enabled = true;
	}
	
	private void PressWait(bool visible)
	{
		// If the screenshot has been taken, the user cannot press for a
		// brief amount of time (see the Facebook and Twitter behavior scripts)
		if (!visible)
		{
			canPress = false;
			// Started by name, as a string coroutine.
			StartCoroutine("TurnOnButton");
		}
	}
	
	/// <summary>
	/// 2.1 s of unscaled-by-frame time at timeScale 1; at timeScale 0 this never finishes, because
	/// deltaTime stays 0.
	/// </summary>
	private IEnumerator TurnOnButton()
	{
		float timer = 0f;
		while (timer < canPressWait)
		{
			yield return 0;
			
			timer += Time.deltaTime;
		}
		
		canPress = true;
	}
	#endregion
}
