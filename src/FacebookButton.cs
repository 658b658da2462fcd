using UnityEngine;

/// <summary>
/// Social media buttons allow the player to post a screenshot of their tree
/// to Facebook and Twitter from within the game.  Clicking the Facebook button
/// shows a screenshot being taken, then sends it along to Facebook.  The Facebook
/// method is held by a separate facebook controller object.
/// </summary>
public class FacebookButton : SocialMediaButton
{
	/// <summary>
	/// Controller object for the Facebook posting script
	/// </summary>
	public GameObject FacebookController;
	
	/// <summary>
	/// Supplimental behavior to SocialMediaButton.ButtonTouched
	/// </summary>
	protected override void ButtonTouched()
	{
		// Screenshot posting starts with false, which hides objects for the capture and starts the
		// button cooldown.
		ManagerEvents.PostingScreenshot(false);	
		// DontRequireReceiver lets the button work when the controller has no posting script.
		FacebookController.SendMessage("PostNativeScreenshot",SendMessageOptions.DontRequireReceiver);
	}
}
