using UnityEngine;

/// <summary>
/// This script is attached to the settings icon
/// and allows for the opening and closing of the settings bar
/// with mouse-overs and touches.
/// </summary>
public class SettingsIcon : MonoBehaviour
{
	/// <summary>
	/// The parent of all of the settings bar icons
	/// </summary>
	public GameObject settingsGroup;
	
	/// <summary>
	/// Reference to the handedness icon
	/// </summary>
	public GameObject handednessIcon;
	
	/// <summary>
	/// Separate textures for the "off" state, and the "highlighted" state
	/// </summary>
	public Texture	upTexture,
					hoverTexture;
	
	/// <summary>
	/// The game is running on an iPad or an iPhone
	/// </summary>
	private bool useMobile;

	#region Unity Methods
	/// <summary>
	/// Both the bar and the mobile flag are set once here; later changes to ManagerValues.useMobile
	/// are not picked up.
	/// </summary>
	private void Start ()
	{
		// Hide the setting menu by default
		settingsGroup.SetActive(false);
		// Memoize
		useMobile = ManagerValues.useMobile;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update ()
	{
		// If the game is running on an iPhone or iPad...
		if (useMobile)
		{
			// Use the highlighted texture if the settings bar is open
			if (settingsGroup.activeSelf)
			{
				// On mobile the icon texture follows the bar's state every frame, so closing the
				// bar from elsewhere also resets the highlight.
				renderer.material.mainTexture = hoverTexture;
			}
			else
			{
				renderer.material.mainTexture = upTexture;
			}
		}
	}
	
	/// <summary>
	/// Mouse entered the settings icon.
	/// </summary>
	private void OnMouseEnter ()
	{
		// If this icon is being moused over and it is not on mobile, only
		// if no branch has been selected
		if (!useMobile && !ManagerValues.branchSelected)
		{
			// Show the highlighted texture and show the settings bar
			renderer.material.mainTexture = hoverTexture;
			// Hovering opens the bar; closing it is left to the backdrop script when the mouse
			// leaves.
			settingsGroup.SetActive(true);
		}
	}

	/// <summary>
	/// Mouse exited the settings icon.
	/// </summary>
	private void OnMouseExit ()
	{
		// If this icon is being moused over and it is not on mobile, only
		// if no branch has been selected
		if (!useMobile && !ManagerValues.branchSelected)
		{
			// Hide the highlighted texture, but keep the settings bar shown
			renderer.material.mainTexture = upTexture;
		}
	}
	
	private void OnEnable()
	{
		// Subscribe to EasyTouch events
		EasyTouch.On_TouchStart += On_TouchStart;
	}
	
	private void OnDisable()
	{
		// Unsubscribe to EasyTouch events
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void OnDestroy ()
	{
		// Unsubscribe to EasyTouch events
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	#endregion
	#region EasyTouch Methods
	// Open and close the settings bar with a touch on the settings icon
	public void On_TouchStart(Gesture gesture)
	{
		if (gesture.pickObject == this.gameObject)
		{
			// A touch on the icon toggles the bar, so a second touch closes it.
			settingsGroup.SetActive(!settingsGroup.activeSelf);

			// When the settings bar is opened, the handedness icon is held in an open state
			// for a few seconds
			if (settingsGroup.activeSelf)
			{
				// Sent only when opening; SendMessage raises an error if the handedness icon has
				// no TimerSetTrue receiver.
				handednessIcon.SendMessage("TimerSetTrue");
			}
		}
	}	
	#endregion
}
