using UnityEngine;
using System.Collections;

/// <summary>
/// This script is used to control all aspects of Twitter
/// functionality within the application.  In this instance
/// the user is provided with a native window that allows
/// them to post text they'll then be able to post with a
/// screenshot of their tree to their Twitter wall.
/// </summary>
public class MSPTwitterLTBL : MonoBehaviour
{
	private static string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	private static string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
			
	void Awake ()
	{
		SPTwitter.instance.addEventListener("post_succeeded", OnPost);
		SPTwitter.instance.addEventListener("post_failed", OnPostFailed);
				
		SPTwitter.instance.Init();
	}
	
	/// <summary>
	/// The singleton outlives the scene, so a reloaded scene's copy does not leave these listeners behind.
	/// </summary>
	void OnDestroy ()
	{
		SPTwitter.instance.removeEventListener("post_succeeded", OnPost);
		SPTwitter.instance.removeEventListener("post_failed", OnPostFailed);
	}
	
	private void PostNativeScreenshot()
	{
		StartCoroutine(PostTWScreenshot());	
	}
	
	private IEnumerator PostTWScreenshot()
	{
		// Waiting for the end of the frame makes the back buffer complete before it is read.
		yield return new WaitForEndOfFrame();
		
		// Here's the magic , we read the back buffer into a texture (screenshot)
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex= new Texture2D (width, height,TextureFormat.RGB24,false);
		tex.ReadPixels (new Rect(0, 0, width, height), 0, 0);
		tex.Apply ();	
		
		// attach it to a Twitter request
		SPShareUtility.TwitterShare("Check out this tree I made in Let There Be Life mobile:",tex);
		// The texture is freed once the share call returns.
		Destroy(tex);
		
		// Restores the objects hidden while the screenshot was taken.
		ManagerEvents.PostingScreenshot(true);	
	}
	
	private void PostMSG()
	{
		SPShareUtility.TwitterShare("This is my text to share");
	}

	private void OnPost()
	{
		Debug.Log ("Congrats, you just posted something to twitter");
	}
	
	private void OnPostFailed()
	{
		Debug.Log ("Oops, post failed, something was wrong");
	}
}
