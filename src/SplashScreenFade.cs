using UnityEngine;

/// <summary>
/// Controls aspects of the splash screen, which is desaturated and begins to fade
/// on game start.
/// </summary>
public class SplashScreenFade : MonoBehaviour
{
	/// <summary>
	/// Timers for fades and buttons being activated
	/// </summary>
	private float fadeOutTimer,buttonsTimer;
	/// <summary>
	/// Fade in wait time
	/// </summary>
	private float buttonsWait;
	/// <summary>
	/// Flag for checking if the fade is finished
	/// </summary>
	private bool fadeOutDone;
	/// <summary>
	/// The time at which the splash screen begins to fade out
	/// </summary>
	private float fadeOutWait = 1.5f;
	/// <summary>
	/// The length of the splash screen fade
	/// </summary>
	private float fadeOutDuration = 3.5f;
	
	#region Unity Methods
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start ()
	{
		// Determine the wait time before buttons can be pressed
		buttonsWait = fadeOutWait + fadeOutDuration*0.5f;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update ()
	{
		// Both checks run every frame until the object is deactivated by TurnOff.
		FadeOutCheck();
		ButtonCheck();
	}
	#endregion
	#region General Methods
	/// <summary>
	/// Sets the background alpha level.
	/// </summary>
	/// <param name="AlphaLevel">Alpha level.</param>
	private void SetBackgroundAlpha(float AlphaLevel)
	{
		Color tColor = renderer.material.GetColor("_TintColor");
		tColor.a = AlphaLevel;
		renderer.material.SetColor("_TintColor", tColor);
	}
	#endregion
	#region Timing Methods
	/// <summary>
	/// Checks if it is time to fade out
	/// </summary>
	private void FadeOutCheck()
	{
		if (!fadeOutDone)
		{
			// Once enough time has passed, the splash screen fades and eventually extinguishes
			fadeOutTimer += Time.deltaTime;
			if (fadeOutTimer >= fadeOutWait)
			{
				// Starting from 0.5 assumes the material's starting alpha is 0.5.
				iTween.ValueTo(this.gameObject,iTween.Hash("from",0.5f,"to",0,"easeType","easeOutQuad","time",fadeOutDuration,
															"onupdate","SetBackgroundAlpha","oncomplete","TurnOff"));
				// Set at once so the tween starts only once.
				fadeOutDone = true;
			}
		}
	}
	
	/// <summary>
	/// Turn the splashscreen off completely once it's done fading
	/// </summary>
	private void TurnOff()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Checks if it is time to disable the button
	/// </summary>
	private void ButtonCheck()
	{
		// The collider turns off at buttonsWait = 1.5 + 3.5 × 0.5 = 3.25 s, midway through the
		// fade.
		buttonsTimer += Time.deltaTime;
		if (buttonsTimer >= buttonsWait)
		{
			// The collider is deactivated once enough time has passed
			collider.enabled = false;
		}
	}
	#endregion
}
