using UnityEngine;

/// <summary>
/// This class controls the completely white rectangle that fades in when
/// the game finished sequence begins to shrink to and emerge from a door.
/// </summary>
public class FadeToWhite : MonoBehaviour
{
	/// <summary>
	/// The plane in the scene which is fully white
	/// </summary>
	public GameObject whitePlane;
	
	/// <summary>
	/// The time for the plane to begin fading in
	/// </summary>
	private float fadeInWait;
	
	/// <summary>
	/// Flag for checking if the plane can fade in yet
	/// </summary>
	private bool timeToFadeIn;
	
	#region Unity Methods
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// Set the plane to be completely transparent when it begins
		Color tColor = whitePlane.renderer.material.GetColor("_TintColor");
		// Zeroed before hiding, so the first visible frame is transparent.
		tColor.a = 0f;
		whitePlane.renderer.material.SetColor("_TintColor",tColor);
		
		// Hide the white plane
		whitePlane.SetActive(false);
		
		// The fade in begins when the plane is three quarters of the way through its travel
		// to scale down
		fadeInWait = ManagerValues.timeToDoor*0.75f+0.1f;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// If it is time to fade in and the game is over...
		if (!timeToFadeIn && ManagerValues.zoomInDoor)
		{
			timeToFadeIn = true;
			// ...show the white plane
			whitePlane.SetActive(true);
			
			// ...and fade it in slowly over time, so the image whites out and gives a smooth transition to the new scene
			iTween.ValueTo(this.gameObject,iTween.Hash("from",0,"to",0.5f,"easeType","easeOutCubic","time",ManagerValues.timeToDoor-fadeInWait,
													"delay",fadeInWait,"onupdate","SetAlpha"));
		}
	}
	
	// Sets the alpha level of the texture for the plane
	private void SetAlpha(float AlphaLevel)
	{
		Color tColor = whitePlane.renderer.material.GetColor("_TintColor");
		tColor.a = AlphaLevel;
		whitePlane.renderer.material.SetColor("_TintColor",tColor);
	}
	#endregion
}
