/*
 * Turns the renderer off or on whenever the onPostingScreenshot event fires, subscribing only
 * while enabled. On showing, with useFadeIn set, the tint alpha restarts at zero and iTween raises
 * it, calling SetAlpha each step.
 */
using UnityEngine;

// Hides and shows an object when taking a screenshot

public class InvisibleDuringPosting : MonoBehaviour
{
	public bool useFadeIn = true;
	public float fadeInTimeOverride = 0.75f;
	public float nomAlphaOverride = 0.5f;
	
	private float fadeInTime = 0.75f;
	
	#region Unity Methods
	private void OnEnable()
	{
		ManagerEvents.onPostingScreenshot += Visibility;
	}
	
	private void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	private void OnDestroy()
	{
		UnsubscribeEvent();
	}
	
	protected void UnsubscribeEvent()
	{
		ManagerEvents.onPostingScreenshot -= Visibility;
	}
	
	private void Start()
	{
		// A zero or negative override keeps the default 0.75-second fade.
		if (fadeInTimeOverride > 0f)
		{
			fadeInTime = fadeInTimeOverride;
		}
	}
	#endregion
	#region Appearance and Fade
	private void Visibility(bool isVisible)
	{
		renderer.enabled = isVisible;

		if (isVisible && useFadeIn)
		{
			SetAlpha(0f);
			float fadeToAlpha = 0.5f;
			
			// Likewise, a non-positive override leaves the fade target at 0.5.
			if (nomAlphaOverride > 0f)
			{
				fadeToAlpha = nomAlphaOverride;
			}
			
			iTween.ValueTo(this.gameObject,iTween.Hash("from",0,"to",fadeToAlpha,"time",fadeInTime,"onupdate","SetAlpha"));
		}
	}
	
	private void SetAlpha(float Alpha)
	{
		Color tColor = renderer.material.GetColor("_TintColor");
		tColor.a = Alpha;
		renderer.material.SetColor("_TintColor",tColor);
	}
	#endregion
}
