using UnityEngine;

/// <summary>
/// This script is attached to the pannable environment plane.
/// </summary>
public class GroundScroll : MonoBehaviour
{
	/// <summary>
	/// Initial points of camera position and the positions of touch movement
	/// </summary>
	private Vector3 cameraHome;
	/// <summary>
	/// deltaX is the total scroll of the current drag, added to cameraStartX instead of stepping
	/// from the camera's current position.
	/// </summary>
	private float cameraStartX,
					touchCurrent,
					touchPrev,
					deltaX;

	/// <summary>
	/// Checks for returning and scrolling
	/// </summary>
	private bool returnCheck,
				 beingDragged,
				 moveBack,
				 returnOnFocus;
	
	/// <summary>
	/// The index of the current touch
	/// </summary>
	private int touchIndex;

	/// <summary>
	/// The time to return the camera to its initial position after dragging
	/// </summary>
	private float returnTime = 1.75f;
	
	/// <summary>
	/// Normally the camera can scroll to the right or left to see the ends of the environment.
	/// After a certain distance, however, it cannot go farther.  Instead of being unable to go farther
	/// suddenly, the camera scroll motion is reduced in speed from a falloff start point until the
	/// scroll distance cannot be made any farther past the max.
	/// </summary>
	private float scrollDistanceMax = 110f,
				  scrollFalloffStart = 60f;
	
	#region Unity Methods
	private void OnEnable()
	{
		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_DragEnd += On_DragEnd;
		ManagerEvents.onSlideDown += OnSlideDown;

		// An unusual incident with Easytouch
		EasyTouch.On_Cancel += On_Cancel;
	}

	private void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	private void OnDestroy ()
	{
		UnsubscribeEvent();
	}
	
	// Unscubscribe to events
	private void UnsubscribeEvent()
	{
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_DragEnd -= On_DragEnd;
		ManagerEvents.onSlideDown -= OnSlideDown;
		
		// An unusual incident with Easytouch
		EasyTouch.On_Cancel -= On_Cancel;
	}
	
	private void Start()
	{
		cameraHome = Camera.main.transform.position;
		
		// Both limits are in scaled units, so the falloff zone scales with the screen.
		scrollDistanceMax *= ManagerValues.scaleFactor;
		scrollFalloffStart *= ManagerValues.scaleFactor;
	}
	#endregion
	#region Touch Methods
	private void On_DragStart(Gesture gesture)
	{
		// Only drag if gameplay conditions are present
		if (!beingDragged && (!ManagerValues.gamePaused) && (gesture.pickObject == this.gameObject) && (!ManagerValues.aPlantDied) && (!ManagerValues.zoomInDoor))
		{
			// Initiate scrolling and check the start point of the touch on the screen
			ManagerEvents.ScrollingStarted();
			
			// If the camera is still returning, cancel the return
			if (returnCheck)
			{
				// Stops the return tween so the drag and the tween don't both move the camera.
				iTween.StopByName(Camera.main.gameObject,"iTweenReturn");
				returnCheck = false;
			}
			
			// Record the index from the current touch
			touchIndex = gesture.fingerIndex;
			// Shared through ManagerValues so other input code can tell which finger is scrolling;
			// -1 means none.
			ManagerValues.groundIndex = gesture.fingerIndex;
			touchPrev = gesture.startPosition.x;
			
			// Record the position of the camera
			cameraStartX = Camera.main.transform.position.x;
			
			// The camera is being dragged
			beingDragged = true;

			// When the user begins scrolling, the drag hint is no longer needed
			ManagerValues.showTut05 = false;
		}
	}
	
	private void On_Drag(Gesture gesture)
	{
		if (beingDragged)
		{
			// A pause or plant death during a drag ends it, with no return to home.
			if (ManagerValues.gamePaused || ManagerValues.aPlantDied)
			{
				deltaX = 0;
				ManagerValues.groundIndex = -1;
				beingDragged = false;
			}
		}
			
		// Only the finger that started the drag moves the camera.
		if ((beingDragged) && (!ManagerValues.gamePaused) && (gesture.pickObject == this.gameObject) && (gesture.fingerIndex == touchIndex) && (!ManagerValues.zoomInDoor))
		{
			// Check the current touch position on screen
			touchCurrent = gesture.position.x;
			
			// Calculate the difference between the current touch and the last touch
			float positionDifference = touchPrev-touchCurrent;
			
			// The extra delta effect occurs when the camera position moves far
			// enough that the camera is showing blank space
			float extraDeltaEffect = 1f;
			// Check if the falloff occurred
			bool falloffOccurred = false;
			
			// Check the current position of the camera
			float cameraPositionX = Camera.main.transform.position.x;
			
			// Absolute value the camera position to check for the need to
			// reduce the scroll effect
			float camAbsXPos = Mathf.Abs(cameraPositionX);
			
			// If the camera position is out of the falloff zone...
			if (camAbsXPos > scrollFalloffStart)
			{
				// ...check which side of the environment the camera is on
				// along the x-axis
				if (cameraPositionX > 0f)
				{
					// If the camera is on the right side...
					
					// Check if the player gestured to the left...
					if (touchCurrent < touchPrev)
					{
						// ... and if the camera is positioned far enough for a falloff...
						if (camAbsXPos <= scrollDistanceMax)
						{
							// ...the falloff effect occurs
							falloffOccurred = true;
							// Example with scale 1: at |x| = 85, the factor is 1 − 25/50 = 0.5; at
							// 110 it is 0, then clamped to 0.05 below.
							extraDeltaEffect = 1f - ((camAbsXPos-scrollFalloffStart)/(scrollDistanceMax-scrollFalloffStart));
						} // ...or the falloff effect removed progress, pointing to walking back toward the trees, being as the
						// camera is displaying undesired environmental area between the trees and the crash
						else 
						{
							// Past the max, moving further out is blocked, not clamped to 5%,
							// since falloffOccurred stays false.
							extraDeltaEffect = 0f;
						}
					} // ...or if the player gestured to the right, pointing to walking back toward the crash site from the
					// pile of trees at the right, delta normalizes
					else 
					{
						// Scrolling back toward center is never reduced.
						extraDeltaEffect = 1f;
					}
				} // Otherwise the camera is on the left side, so two opposite cases mirror the falloff rules for the right side
				else
				{
					
					// If the camera is on the left, and the player gestured to the right
					// (seeking the start point of the level near the pile of trees)
					if (touchCurrent > touchPrev)
					{
						// if the camera is far enough left that a falloff would occur...
						if (camAbsXPos <= scrollDistanceMax)
						{
							// ...the falloff effect occurs
							falloffOccurred = true;
							extraDeltaEffect = 1f - ((camAbsXPos-scrollFalloffStart)/(scrollDistanceMax-scrollFalloffStart));
						} // ...or the falloff effect removed progress, pointing to walking back toward the crash site, being as the
						// camera is displaying undesired environmental area between the trees and the crash
						else 
						{
							extraDeltaEffect = 0f;
						}					
					} // ...or if the player gestured to the left, pointing to walking back toward the pile of trees at the
					//  left from the area between the trees and the crash site, delta normalizes
					else 
					{
						extraDeltaEffect = 1f;
					}
				}
			} // If the camera is not in the falloff zone, scrolling occurs at a normal rate
			else
			{
				extraDeltaEffect = 1f;
			}
			
			// Set the falloff effect to a minimum scroll of 5% of normal if it occurred
			if (falloffOccurred && extraDeltaEffect < 0.05f)
			{
				extraDeltaEffect = 0.05f;
			}
			
			// Increment the scroll offset along the x-axis
			deltaX += (positionDifference*extraDeltaEffect);
			
			// Adjust the camera x-axis position according to the grand scroll offset, set the previous
			// touch position to be equal to the current one
			Camera.main.transform.position = new Vector3(cameraStartX+deltaX,Camera.main.transform.position.y,
															Camera.main.transform.position.z);
			// positionDifference is measured per event, so each step gets its own falloff factor.
			touchPrev = touchCurrent;
		}
	}
	
	private void On_DragEnd(Gesture gesture)
	{
		// Normal ending of a scroll
		if (beingDragged && (!ManagerValues.gamePaused) && (gesture.pickObject == this.gameObject) && (gesture.fingerIndex == touchIndex) && (!ManagerValues.zoomInDoor))
		{
			// Reset drag operation
			deltaX = 0f;
			ManagerValues.groundIndex = -1;
			beingDragged = false;
			
			// If all plants are healthy...
			if (!ManagerValues.aPlantDied)
			{
				// ...return the camera to its home position if the game is finished or the
				// camera is being moved back from the tree viewing position due to slide down
				if (ManagerValues.treeFinished || moveBack)
				{
					// Without a finished tree or slide-down request, the camera stays where the
					// drag left it.
					Return();
				}
			}
		}
	}
	
	private void On_Cancel(Gesture gesture)
	{
		// A cancelled touch snaps the camera home on the next Update.
		Reset();
	}
	#endregion
	#region Update
	private void Update()
	{
		// If a plant dies while scrolling is returning back, stop the return immediately
		if (returnCheck && ManagerValues.aPlantDied)
		{
			// A death freezes the camera wherever the return tween left it.
			iTween.StopByName(Camera.main.gameObject,"iTweenReturn");
			returnCheck = false;
		}
		
		// When the tree is displayed, but the camera is not in its home position while the scroll
		// is not being changed, return the camera back to home
		if ((!beingDragged) && ManagerValues.treeFinished && !ManagerValues.aPlantDied)
		{
			// Starts one return while the camera is away from home and no return is running.
			if ((Camera.main.transform.position.x != 0f) && !ManagerValues.zoomInDoor && !returnCheck)
			{
				Return();
			}
		}
		
		// Some scrolling gestures act like they're dragging the camera when in fact the application
		// is losing focus.  Send the camera home as quickly as possible, per animation requirements.
		if (returnOnFocus)
		{
			returnOnFocus = false;
			// An instant jump, not a tween, so a running return tween may still move the camera.
			Camera.main.gameObject.transform.position = cameraHome;
		}
	}
	#endregion
	#region Focus
	private void OnApplicationFocus(bool focusStatus)
	{
		// Runs on gaining and losing focus.
		Reset();
	}
	
	// Reset scrolling when focus is changed
	private void Reset()
	{
		// Reset drag operation
		deltaX = 0f;
		ManagerValues.groundIndex = -1;
		beingDragged = false;
		
		// The camera returns home
		returnOnFocus = true;
	}
	#endregion
	#region Returning and Sliding
	private void Return()
	{
		moveBack = false;
		
		// Once the level is finished, used iTween along with easeInOutSine to slide the camera back to home
		returnCheck = true;
		// The name lets drag start and plant death stop this tween; it starts after a 0.25 s
		// delay.
		iTween.MoveTo(Camera.main.gameObject,iTween.Hash("name","iTweenReturn","position",cameraHome,"easeType","easeInOutSine","time",returnTime,
													"delay",0.25f,"loopType","none","oncomplete","Returned"));
	}
	
	private void Returned()
	{
		returnCheck = false;
	}
	
	// When the tree viewer is shown, the camera scroll is shifted back to home
	// so the tree has the appropriate sense of rightness
	private void OnSlideDown()
	{
		if (beingDragged)
		{
			// The return is deferred to On_DragEnd.
			moveBack = true;
		}
		
		// However, if the ending of the tree viewer slide down occurs while
		// the player is still scrolling, moving the camera back to home will
		// result in an upset in the player.  Therefore, move back the camera
		// if the player is not scrolling
		if (!beingDragged)
		{
			if (Camera.main.transform.position.x != 0)
			{
				Return();
			}
		}
	}
	#endregion
}
