/*
 * Makes a plant play a xylophone note and bounce when a finger lands on its collider. There are
 * two ways a new touch is detected: Update polls raw touches and converts their screen positions,
 * and the EasyTouch start handler tests the world point of a gesture that picked this object.
 * Either way, the note plays, ShowIcon goes to the sun icon, butterflies are shooed and punchNow
 * is raised. FixedUpdate then runs Punch. Both paths share touchTimer and currentlyTouchedPrev, so
 * a touch handled by one is not repeated by the other.
 */
using UnityEngine;

public class IconReappear : MonoBehaviour 
{
	/// <summary>
	/// Seconds after a handled touch during which Update ignores touches; On_TouchStart starts this
	/// gap by zeroing touchTimer.
	/// </summary>
	float touchWait = 0.1f;

	public GameObject sunIcon;
	public GameObject plantVisual;
	public int xylophoneNote;
	
	Vector3 startScalePlant;
	string boingName;
	
	float touchTimer;
	
	float halfWidth;
	float halfHeight;
	
	/// <summary>
	/// Update compares these so a note fires only on the check where a touch first appears, not on
	/// every frame a finger is held.
	/// </summary>
	bool currentlyTouched;
	bool currentlyTouchedPrev;
	bool currentlyPunching;
	bool punchNow;
	
	void OnEnable()
	{
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_Cancel += On_Cancel;
	}
	
	
	void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	void OnDestroy()
	{
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent()
	{
		
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_Cancel -= On_Cancel;
	}
	
	void Start () 
	{
		// Tween name tied to the note number, so StopByName halts only this plant's bounce.
		boingName = "plantBoing" + xylophoneNote.ToString();
		startScalePlant = plantVisual.transform.localScale;
		touchTimer = touchWait;
		halfWidth = Screen.width * 0.5f;
		halfHeight = Screen.height * 0.5f;
		
		// Keeps the note within 1 to 8, so exactly one of the Note01 to Note08 branches below
		// plays.
		if(xylophoneNote < 1)
			xylophoneNote = 1;
		else if (xylophoneNote > 8)
			xylophoneNote = 8;
	}
	
	void Update () 
	{
		touchTimer += Time.deltaTime;
		
		if(touchTimer > touchWait && !ManagerValues.gamePaused)
		{	
			currentlyTouched = false;
			foreach(Touch t in Input.touches)
			{
				int fingerID = t.fingerId;
				bool isGroundScrollFinger = false;
				if(fingerID == ManagerValues.groundIndex)	// may not need to check for this at all
					isGroundScrollFinger = true;
				
				// Skips the finger driving the ground scroll, and every touch while
				// ManagerValues.keyTouched is set.
				if(!isGroundScrollFinger && !ManagerValues.keyTouched)
				{
					// Treats screen pixels as world units by moving the origin to the screen
					// centre and adding the camera's x. For example, a tap at (halfWidth,
					// halfHeight) maps to (camera x, 0).
					Vector2 tapPoint = new Vector2(t.position.x - halfWidth + Camera.main.transform.position.x, t.position.y - halfHeight);
					
					if(tapPoint.x > gameObject.collider.bounds.min.x && tapPoint.x < gameObject.collider.bounds.max.x)
					{
						if(tapPoint.y > gameObject.collider.bounds.min.y && tapPoint.y < gameObject.collider.bounds.max.y)
						{
							currentlyTouched = true;
						}
					}
				}
			}
			
			// Fires only when a finger is on the collider now but none was at the previous check,
			// and not while zoomed in at a door.
			if(currentlyTouched && !currentlyTouchedPrev && !ManagerValues.zoomInDoor)
			{
				// plays the sound here
				if(!ManagerValues.soundsMuted)
				{
					if(xylophoneNote == 1)
						AudioController.Play("Note01");
					else if(xylophoneNote == 2)
						AudioController.Play("Note02");
					else if(xylophoneNote == 3)
						AudioController.Play("Note03");
					else if(xylophoneNote == 4)
						AudioController.Play("Note04");
					else if(xylophoneNote == 5)
						AudioController.Play("Note05");
					else if(xylophoneNote == 6)
						AudioController.Play("Note06");
					else if(xylophoneNote == 7)
						AudioController.Play("Note07");
					else if(xylophoneNote == 8)
						AudioController.Play("Note08");
				}
				
				sunIcon.SendMessage("ShowIcon");	// show icon
				ManagerEvents.ShooButterflies(transform.position.x, transform.position.y);	//maybe doesn't really matter here
				
				// plant happiness action
				if(currentlyPunching)
					iTween.StopByName(plantVisual, boingName);
				plantVisual.transform.localScale = startScalePlant;	// little extra insurance
				punchNow = true;
			}

			// Recorded on every check, so lifting all fingers re-arms the next touch.
			currentlyTouchedPrev = currentlyTouched;
		}
	}
	
	void FixedUpdate()	// because physics objects used down there
	{
		if(punchNow)
		{
			Punch();
			punchNow = false;
		}
	}
	
	/// <summary>
	/// Jumps the plant to 115 percent width and height, then eases it elastically back over 0.95 s;
	/// for example, a base of (2, 2, 1) jumps to (2.3, 2.3, 1). On completion the tween calls
	/// NotCurrentlyPunching.
	/// </summary>
	void Punch()
	{
		currentlyPunching = true;
		plantVisual.transform.localScale = new Vector3(startScalePlant.x * 1.15f, startScalePlant.y * 1.15f, startScalePlant.z);
		iTween.ScaleTo(plantVisual, iTween.Hash("name", boingName, "x", startScalePlant.x, "y", startScalePlant.y, "easetype", "easeOutElastic", "time", 0.95f, "oncomplete", "NotCurrentlyPunching", "oncompletetarget", gameObject));
		
	}
	void NotCurrentlyPunching()
	{
		currentlyPunching = false;
	}


// ------ EasyTouch ------

	void On_TouchStart(Gesture gesture)
	{
		// Accepts only gestures that picked this object, outside the touchWait gap and while no
		// touch is held.
		if(!currentlyTouchedPrev && touchTimer > touchWait && !ManagerValues.gamePaused && !ManagerValues.zoomInDoor && gesture.pickObject == this.gameObject)
		{	
			Vector3 tapPoint3 = gesture.GetTouchToWordlPoint(0f);	
			Vector2 tapPoint = new Vector2(tapPoint3.x, tapPoint3.y);
			
			if(tapPoint.x > gameObject.collider.bounds.min.x && tapPoint.x < gameObject.collider.bounds.max.x)
			{
				if(tapPoint.y > gameObject.collider.bounds.min.y && tapPoint.y < gameObject.collider.bounds.max.y)
				{
					// plays the sound here
					if(!ManagerValues.soundsMuted)
					{
						if(xylophoneNote == 1)
							AudioController.Play("Note01");
						else if(xylophoneNote == 2)
							AudioController.Play("Note02");
						else if(xylophoneNote == 3)
							AudioController.Play("Note03");
						else if(xylophoneNote == 4)
							AudioController.Play("Note04");
						else if(xylophoneNote == 5)
							AudioController.Play("Note05");
						else if(xylophoneNote == 6)
							AudioController.Play("Note06");
						else if(xylophoneNote == 7)
							AudioController.Play("Note07");
						else if(xylophoneNote == 8)
							AudioController.Play("Note08");
					}
					
					// Marks the touch as held and restarts the gap, so the polling path in Update
					// does not play a second note for the same touch.
					currentlyTouchedPrev = true;
					touchTimer = 0f;
					
					sunIcon.SendMessage("ShowIcon");	// show icon
					ManagerEvents.ShooButterflies(transform.position.x, transform.position.y);	
					
					// plant happiness action
					if(currentlyPunching)
						iTween.StopByName(plantVisual, boingName);
					plantVisual.transform.localScale = startScalePlant;	// little extra insurance
					punchNow = true;
				}
			}
		}
	}

	/// <summary>
	/// A cancelled gesture clears both touch flags and sets the timer to touchWait, so polling
	/// resumes on the next Update.
	/// </summary>
	void On_Cancel(Gesture gesture)
	{
		touchTimer = touchWait;
		currentlyTouched = currentlyTouchedPrev = false;
	}

}
