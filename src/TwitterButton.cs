using UnityEngine;

/// <summary>
/// Social media buttons allow the player to post a screenshot of their tree
/// to Facebook and Twitter from within the game.  Clicking the Twitter button
/// shows a screenshot being taken, then sends it along to Twitter.  The Twitter
/// method is held by a separate twitter controller object.
/// </summary>
public class TwitterButton : SocialMediaButton
{
	/// <summary>
	/// Controller object for the Twitter posting script
	/// </summary>
	public GameObject TwitterController;
	
	/// <summary>
	/// Supplimental behavior to SocialMediaButton.ButtonTouched
	/// </summary>
	protected override void ButtonTouched()
	{
		// false hides screenshot-sensitive objects and starts the press cooldown.
		ManagerEvents.PostingScreenshot(false);	
		// The controller may lack the script; DontRequireReceiver keeps this from erroring.
		TwitterController.SendMessage("PostNativeScreenshot",SendMessageOptions.DontRequireReceiver);
	}		
}
