using UnityEngine;

/// <summary>
/// This script is attached to the backdrop for the expandable settings bar
/// The script detects any touch on the screen, checks if the touch occured
/// over the backdrop, and allows for the settings bar to be activated or deactivated.
/// </summary>
public class SettingsBackdrop : MonoBehaviour
{
	/// <summary>
	/// The settings bar parent GameObject
	/// </summary>
	public GameObject settingsGroup;
	
	/// <summary>
	/// Non-EasyTouch: boundaries for detecting if a mouse position is over the backdrop
	/// </summary>
	private float minX,maxX,minY,maxY;
	/// <summary>
	/// EasyTouch: half the screen's height and width are pre-computed so that
	/// touch positions can be made relative to the center of the screen
	/// </summary>
	private float halfWidth,halfHeight;
	
	/// <summary>
	/// Is the game running on an iPad or an iPhone?
	/// </summary>
	private bool useMobile;
	
	#region Unity Methods
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the handler attached only while the
	/// backdrop is active, so a hidden backdrop never closes the bar.
	/// </summary>
	private void OnEnable()
	{
		// Subscribe to events
		EasyTouch.On_TouchStart += On_TouchStart;
	}
	
	private void OnDisable()
	{
		// Unsubscribe from events
		EasyTouch.On_TouchStart -= On_TouchStart;
	}	
	
	void OnDestroy ()
	{
		// Unsubscribe from events
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void Start ()
	{
		// Remember the extremities of the backdrop
		minX = this.gameObject.collider.bounds.min.x;
		// Bounds are read once, so moving or resizing the backdrop after Start leaves these mouse
		// limits stale.
		maxX = this.gameObject.collider.bounds.max.x;
		minY = this.gameObject.collider.bounds.min.y;
		maxY = this.gameObject.collider.bounds.max.y;

		useMobile = ManagerValues.useMobile;
		
		if (useMobile)
		{
			// Only when we use mobile do we calculate the half screen height and width
			halfWidth = Screen.width*0.5f;
			halfHeight = Screen.height*0.5f;
		}
	}

	/// <summary>
	/// Desktop path: the bar hides on any frame the mouse is outside the backdrop, with no click
	/// needed.
	/// </summary>
	void Update ()
	{
		// Mouse positions are only checked when useMobile == false
		if (!useMobile)
		{
			// Subtract half the pixel width and height from the position determined from the mouse
			float mouseX = Input.mousePosition.x - Screen.width*0.5f;
			// The mouse position is shifted so the screen center is 0,0, matching the world bounds
			// only while the camera sits at x = 0, since no camera offset is added here.
			float mouseY = Input.mousePosition.y - Screen.height*0.5f;
			
			// If the mouse is not over the backdrop...
			if ((mouseX < minX) || (mouseX > maxX) || (mouseY < minY) || (mouseY > maxY ))
			{
				// ...then hide the settings bar
				settingsGroup.SetActive(false);
			}
		}
	}
	#endregion
	
	#region Event Methods
	/// <summary>
	/// Touch bounds are read live from the collider, unlike the cached desktop limits.
	/// </summary>
	private void On_TouchStart(Gesture gesture)
	{
		// On mobile...
		if (useMobile)
		{
			// Get the 2D position of the gesture relative to the screen with the center being 0,0
			Vector2 position = new Vector2(gesture.position.x-halfWidth+Camera.main.transform.position.x,gesture.position.y-halfHeight);
			
			// Check the extremities of our backdrop...
			if ((position.x <= collider.bounds.min.x) || (position.x >= collider.bounds.max.x) ||
				(position.y <= collider.bounds.min.y) || (position.y >= collider.bounds.max.y))
			{
				// ...hide the settings bar if the touch is not over the backdrop
				settingsGroup.SetActive(false);
			}
		}
	}
	#endregion
}
