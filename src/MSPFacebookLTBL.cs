using UnityEngine;
using System.Collections;

/// <summary>
/// This script is used to control all aspects of Facebook
/// functionality within the application.  In this instance
/// the user is provided with a native window that allows
/// them to post their screenshot to their Facebook wall.
/// </summary>
public class MSPFacebookLTBL : MonoBehaviour
{
	private string statusMessage = string.Empty;
	
	/// <summary>
	/// Listeners are added before Init so events raised during initialization are not missed.
	/// </summary>
	void Awake ()
	{
		Singleton<SPFacebook>.instance.addEventListener("post_failed", OnPostFailed);
		Singleton<SPFacebook>.instance.addEventListener("post_succeeded", OnPost);
		Singleton<SPFacebook>.instance.addEventListener("game_focus_changed", OnFocusChanged);

		Singleton<SPFacebook>.instance.Init();

		this.statusMessage = "initializing Facebook";
	}
	
	/// <summary>
	/// The singleton outlives the scene, so a reloaded scene's copy does not leave these listeners behind.
	/// </summary>
	void OnDestroy ()
	{
		Singleton<SPFacebook>.instance.removeEventListener("post_failed", OnPostFailed);
		Singleton<SPFacebook>.instance.removeEventListener("post_succeeded", OnPost);
		Singleton<SPFacebook>.instance.removeEventListener("game_focus_changed", OnFocusChanged);
	}
		
	private void PostNativeScreenshot()
	{
		StartCoroutine(PostFBScreenshot());	
	}
	
	private IEnumerator PostFBScreenshot()
	{
		// ReadPixels must run after rendering finishes, or the capture would be incomplete.
		yield return new WaitForEndOfFrame();
		
		// Here's the magic , we read the back buffer into a texture (screenshot)
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex= new Texture2D (width, height,TextureFormat.RGB24,false);
		tex.ReadPixels (new Rect(0, 0, width, height), 0, 0);
		tex.Apply ();	
		
		// attach it to a Facebook request
		SPShareUtility.FacebookShare("Check out this tree I made in Let There Be Life mobile:",tex);
		// The texture is destroyed right after sharing, so the share call must have used the
		// pixels by then.
		Destroy(tex);

		// true brings back the objects that were hidden for the capture.
		ManagerEvents.PostingScreenshot(true);	
	}
	
	private void PostMSG()
	{
		SPShareUtility.FacebookShare("This is my text to share");
	}
	
	/// <summary>
	/// Focus loss freezes the game through timeScale; regaining it always sets 1, even if the game
	/// was paused some other way.
	/// </summary>
	private void OnFocusChanged(CEvent e)
	{
		bool focus = (bool)e.data;
		if (!focus)
		{
			// pause the game - we will need to hide
			Time.timeScale = 0f;
		}
		else
		{
			// start the game back up - we're getting focus again
			Time.timeScale = 1f;
		}
	}

	private void OnPost()
	{
		this.statusMessage = "Posting complete";
	}
	
	private void OnPostFailed()
	{
		this.statusMessage = "Opps, post failed, something was wrong";	
		Debug.Log ("Opps, post failed, something was wrong");
	}
}
