using UnityEngine;

/// <summary>
/// The plane in front of a scene that fades in while a button changes the scene; the buttons
/// send it "FadingIn" before they load the next scene.
/// </summary>
public class FadePlane : MonoBehaviour
{
	#region General Methods
	/// <summary>
	/// Fades the plane in over the scene change delay. The tint shader doubles _TintColor, so an
	/// alpha of 0.5 is opaque, as in FadeToWhite.
	/// </summary>
	private void FadingIn()
	{
		iTween.ValueTo(this.gameObject,iTween.Hash("from",0,"to",0.5f,"easeType","linear","time",ManagerValues.sceneChangeDelay,
												"onupdate","SetAlpha"));
	}
	
	// Sets the alpha level of the texture for the plane
	private void SetAlpha(float AlphaLevel)
	{
		Color tColor = renderer.material.GetColor("_TintColor");
		tColor.a = AlphaLevel;
		renderer.material.SetColor("_TintColor",tColor);
	}
	#endregion
}
