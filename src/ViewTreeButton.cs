using UnityEngine;

/// <summary>
/// When clicked, this makes the current tree icon active
/// </summary>
public class ViewTreeButton : MonoBehaviour
{
	/// <summary>
	/// Description textures for hover or unhover status
	/// </summary>
	public Texture	upTexture,
					hoverTexture;

	/// <summary>
	/// Flag for checking if the game is running on a mobile device or not
	/// </summary>
	private bool useMobile;
	
	#region Unity Methods
	private void Start ()
	{
		// Memoize
		useMobile = ManagerValues.useMobile;

		// The 3% scale moves y away from 0 in proportion, so buttons farther from center shift
		// more.
		if (useMobile)
		{
			// On mobile, adjust the vertical positions of the button to account for the
			// header being open (the button positions were checked in test builds, this seems fair)
			transform.position = new Vector3(transform.position.x,transform.position.y*1.03f,transform.position.z);
		}
	}
	
	private void OnMouseEnter()
	{
		// If the game is running on a desktop computer, highlight the texture
		if (!useMobile)
		{
			renderer.material.mainTexture = hoverTexture;
		}
	}
	
	private void OnMouseExit()
	{
		// If the game is running on a desktop computer, turn off the highlight
		if (!useMobile)
		{
			renderer.material.mainTexture = upTexture;
		}
	}
	
	private void OnEnable()
	{
		EasyTouch.On_TouchStart += On_TouchStart;
	}
	
	private void OnDisable()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	private void OnDestroy ()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	#endregion
	#region EasyTouch Methods
	public void On_TouchStart(Gesture gesture)
	{
		if (gesture.pickObject == this.gameObject)
		{
			// Only sets the flag; TreeHealthPositioner and others read it in their Update.
			ButtonTouched();
		}
	}	
	#endregion
	#region General Methods
	/// <summary>
	/// Behavior for when this button is clicked
	/// </summary>
	private void ButtonTouched()
	{
		// Show the fully-grown tree
		ManagerValues.viewTreeAgain = true;
	}
	#endregion
}
