/*
 * After the tree-finished event, a key is lobbed in an arc into an on-screen icon slot, where it
 * can then be tapped or dragged and springs back when released. Start hides the visuals and
 * subscribes to events. TreeFinished arms a delay, and Update then calls LobTreat, whose iTween
 * callbacks run LobDown and then SetDraggable. SetDraggable subscribes the EasyTouch handlers and
 * calls Draggable. The touch handlers share state flags with ManagerValues and send the key back
 * through ReturnHome, which tweens ReturnUpdate and calls Draggable again. TurnOff slides the key
 * into the door handle and deactivates everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LastLevelKey : MonoBehaviour
{
	/// <summary>
	/// Seconds between the tree finishing and the lob; Update starts the lob once lobStartCounter
	/// exceeds this.
	/// </summary>
	public float lobWait = 1f;
	public Transform target;
	public Transform targetDoorHandle;
	public GameObject door;
	public GameObject visualsStraightPath;
	public GameObject visuals;
	public GameObject key;
	public GameObject glowHolder;
	public GameObject glowBack;
	public GameObject glowFront;
	public ParticleSystem sparkles;
	private Vector3 visualsStartScale;
	private Vector3 keyIconScale;
	private Vector3 keyDragScale;
	private Vector3 glowHolderStartScale;
	private Vector3 targetLocal;
	/// <summary>
	/// The icon-slot scale is the drag scale times this factor, so a drag scale of 1 gives an icon
	/// scale of 0.625.
	/// </summary>
	public float iconScaleFactor = 0.625f;
	private float lobHeight = 65f;
	private float lobTime = 1f;
	/// <summary>
	/// LobTreat resets this and LobDown reads it, so the fall takes only the remaining lob time.
	/// </summary>
	private float lobTimePassed = 0f;
	private float rotationBack = 10f;
	private float rotationFront = -20f;
	private bool rotateGlow = false;
	private float glowBackAlphaMax = 0.1875f;
	private float glowFrontAlphaMax = 0.25f;
	private float glowFadeWait = 2f;
	private float glowFadeOutTime = 2.75f;
	private float returnTime = 0.5f;
	private int layerEasytouch;
	private Vector3 glowHolderFadeScale;
	private float glowFadeTimer = 0f;
	private bool glowFading = false;
	private Vector3 iconPosition;
	private Vector3 visualDragScale;
	private Vector3 touchTransformPosition;
	private Vector2 deltaPosition;
	private Vector2 releasePosition;
	/// <summary>
	/// The sideways shift that moves the key out from under a finger on mobile. Start scales it,
	/// and On_TouchStart picks its sign from handedness.
	/// </summary>
	private float mobileOffsetNominal = 120f;
	private float mobileOffsetTotal = 0f;
	private float mobileOffsetCurrent = 0f;
	/// <summary>
	/// -10 means no finger owns the key. On_Drag acts only for the finger whose index is stored
	/// here.
	/// </summary>
	protected int index = -10;
	private bool currentlyTouched = false;
	private bool currentlyDragged = false;
	private bool currentlySelected = false;
	private bool scaledUp = false;
	private bool keyDraggable = false;
	private float scaleFactor;
	private float emissionRateMin = 10f;
	private float emissionRateMax = 400f;
	/// <summary>
	/// Key speed, in units per second, at which sparkle emission reaches its maximum. See Update.
	/// </summary>
	private float unitsRateMax = 7000f;
	private bool treeFinished = false;
	/// <summary>
	/// Captured in Start before any left-handed mirroring, so it always holds the right-handed
	/// local x of the slot.
	/// </summary>
	private float rightHandedX;
	private bool useMobile = false;
	private SphereCollider sphereCol;
	private Vector2 mousePositionPrev;
	/// <summary>
	/// Set by a focus change or a cancel during a touch. FixedUpdate consumes it.
	/// </summary>
	private bool returnHomeOnStartup = false;
	private float lobStartCounter = 0f;
	private bool lobStartSoon = false;
	private bool lobFinished = false;

	//--------------------------------------
	// INITIALIZE
	//--------------------------------------

	// Use this for initialization
	void Start()
	{
		//Set the icons' position to on the screen.
		target.position = new Vector3(ManagerValues.screenWidthHalf - ManagerBranches.iconXinsetScaled, ManagerBranches.iconYScaled, target.position.z);
		// Read before the left-handed flip below, so SwitchHandedness can rebuild either side from
		// it.
		rightHandedX = target.localPosition.x;
		iconPosition = target.position;
		//Get the scaler
		scaleFactor = ManagerValues.scaleFactor;
		lobHeight *= scaleFactor;
		//Set the starting scale of the visuals
		visualsStartScale = new Vector3(0.25f, 0.25f, 0.25f);
		//Set the key scales
		keyDragScale = key.transform.localScale;
		// The key is authored at drag size. The icon size is derived from that, and the key starts
		// at icon size.
		keyIconScale = keyDragScale * iconScaleFactor;
		key.transform.localScale = keyIconScale;
		//Set the glowHolder starting scale
		glowHolderStartScale = new Vector3(0.2f, 0.2f, 0.2f);
		// The size the glow grows to while it fades out in Update.
		glowHolderFadeScale = new Vector3(0.65f, 0.65f, 0.65f);
		//Turn off the visuals at the start
		visuals.SetActive(false);
		// All of these stay hidden until LobTreat activates them.
		key.SetActive(false);
		glowHolder.SetActive(false);
		//Mobile
		if(ManagerValues.build == ManagerValues.BuildType.Android || ManagerValues.build == ManagerValues.BuildType.IPhone)
		{
			useMobile = true;
			// Only mobile builds use a finger offset. Elsewhere mobileOffsetCurrent stays 0, so
			// drags follow the pointer exactly.
			mobileOffsetNominal *= scaleFactor;
		}
		else
		{
			mobileOffsetTotal = 0f;
		}
		//Resize the sphere collider
		sphereCol = (SphereCollider)key.GetComponent(typeof(SphereCollider));
		if(sphereCol != null)
		{
			// The pick radius grows with the screen scale, so the key stays just as easy to touch.
			sphereCol.radius *= scaleFactor;
		}
		//Resize sparkles
		if(sparkles)
		{
			// Stretches the emitter shape and stops it. Touch and drag start it again on mobile
			// only.
			sparkles.transform.localScale = new Vector3(sparkles.transform.localScale.x * 3f, sparkles.transform.localScale.y * 1.75f, sparkles.transform.localScale.z * 0.1f);
			sparkles.Stop();
			// The emission bounds and the speed threshold scale together, so the speed-to-rate
			// mapping looks the same at any scale.
			emissionRateMin *= scaleFactor;
			emissionRateMax *= scaleFactor;
			unitsRateMax *= scaleFactor;
		}
		//Subscribe to events
		ManagerEvents.onTreeFinished += TreeFinished;
		ManagerEvents.onSwitchHandedness += SwitchHandedness;
		// The key is moved to this layer only after the lob, through SetEasyTouchLayer. LobTreat
		// puts it on layer 0 for the flight.
		layerEasytouch = LayerMask.NameToLayer("EasyTouch");
		// For left-handed play, mirrors the icon position, both key scales, the key's current
		// scale and the slot target along x. A negative x scale draws the key flipped.
		if(!ManagerValues.rightHanded)
		{
			iconPosition = new Vector3(-iconPosition.x, iconPosition.y, iconPosition.z);
			keyIconScale = new Vector3(-keyIconScale.x, keyIconScale.y, keyIconScale.z);
			keyDragScale = new Vector3(-keyDragScale.x, keyDragScale.y, keyDragScale.z);
			key.transform.localScale = new Vector3(-key.transform.localScale.x, key.transform.localScale.y, key.transform.localScale.z);
			target.localPosition = new Vector3(-target.localPosition.x, target.localPosition.y, target.localPosition.z);
		}
	}

	//--------------------------------------
	// EVENT HANDLERS
	//--------------------------------------

	// Update is called once per frame
	void Update()
	{
		//Increment the lob timer
		lobTimePassed += Time.deltaTime;
		//Rotate the glow
		if(rotateGlow)
		{
			//Fade out after a wait
			glowFadeTimer += Time.deltaTime;
			// Once the glow has rotated for glowFadeWait seconds, this starts one fade. The holder
			// grows, and a 1-to-0 tween drives GlowAlpha and ends in GlowFinished. glowFading
			// keeps the fade from starting again.
			if(!glowFading && glowFadeTimer > glowFadeWait)
			{
				iTween.ScaleTo(glowHolder, iTween.Hash("scale", glowHolderFadeScale, "time", glowFadeOutTime, "easeType", "linear"));
				iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "easeType", "linear", "time", glowFadeOutTime, "onupdate", "GlowAlpha", "onComplete", "GlowFinished"));
				glowFading = true;
			}
			//Rotate
			glowBack.transform.Rotate(0f, 0f, rotationBack * Time.deltaTime);
			// The two glow layers turn in opposite directions, +10 and -20 degrees per second.
			glowFront.transform.Rotate(0f, 0f, rotationFront * Time.deltaTime);
		}

		//Make sparkles
		if(sparkles)
		{
			if(sparkles.isPlaying)
			{
				//Check the distance between the key and its previous position
				float sparkleDistance = Vector2.Distance(key.transform.localPosition, mousePositionPrev);
				// Speed divided by the threshold. At scale 1, moving 35 units in a 0.02 s frame
				// gives 1750/7000 = 0.25, so the rate is 390 × 0.25 + 10 = 107.5. Faster moves are
				// clamped to emissionRateMax below.
				float sparkleUnits = sparkleDistance / Time.deltaTime / unitsRateMax;
				sparkles.emissionRate = (emissionRateMax - emissionRateMin) * sparkleUnits + emissionRateMin;
				if(sparkles.emissionRate > emissionRateMax)
				{
					sparkles.emissionRate = emissionRateMax;
				}
			}
			// Refreshed every frame, even while the sparkles are stopped, so the first playing
			// frame measures only one frame of movement.
			mousePositionPrev = key.transform.localPosition;
		}
		//Start the lob
		if(lobStartSoon)
		{
			lobStartCounter += Time.deltaTime;
			// Fires once: clearing lobStartSoon stops the count after LobTreat.
			if(lobStartCounter > lobWait)
			{
				lobStartSoon = false;
				LobTreat();
			}
		}
	}

	//(For Android) For when the app is closed in the middle of a drag
	void OnApplicationFocus(bool focusStatus)
	{
		// A focus change in mid-gesture flags the key to snap home on the next FixedUpdate.
		if(currentlyTouched || currentlyDragged)
		{
			returnHomeOnStartup = true;
		}
	}

	void FixedUpdate()
	{
		if(returnHomeOnStartup)
		{
			returnHomeOnStartup = false;
			// Drops the gesture state but leaves keyDraggable and the ManagerValues flags as they
			// were.
			currentlyDragged = currentlyTouched = false;
			if(sparkles && useMobile)
			{
				sparkles.Stop();
				sparkles.Clear();
			}
			// At percentage 1, ReturnUpdate puts the key at the slot origin with icon scale, so
			// the key snaps home instantly.
			ReturnUpdate(1f);
		}
	}

	//Unsubscribe from any events
	void OnDestroy()
	{
		// Also removes the EasyTouch handlers. Removing a handler that was never added has no
		// effect on a C# event.
		ManagerEvents.onTreeFinished -= TreeFinished;
		ManagerEvents.onSwitchHandedness -= SwitchHandedness;
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_DragEnd -= On_DragEnd;
		EasyTouch.On_Cancel -= On_Cancel;
	}

	//Listen for the tree to appear
	void TreeFinished()
	{
		// Only the first tree-finished event schedules the lob.
		if(!treeFinished)
		{
			treeFinished = true;
			lobStartSoon = true;
		}
	}

	void SwitchHandedness()
	{
		// Computes x from the current handedness. The fields below are negated instead, so they
		// stay correct only if this runs once per real switch.
		float target_x = rightHandedX;
		if(!ManagerValues.rightHanded)
		{
			target_x *= -1f;
		}
		iconPosition = new Vector3(-iconPosition.x, iconPosition.y, iconPosition.z);
		keyIconScale = new Vector3(-keyIconScale.x, keyIconScale.y, keyIconScale.z);
		keyDragScale = new Vector3(-keyDragScale.x, keyDragScale.y, keyDragScale.z);
		// After the lob, the path carrying the key slides to the other side and the key flips
		// halfway through. Before the lob, moving the target makes LobTreat aim at the new side.
		if(lobFinished)
		{
			//Move first and then flip
			iTween.MoveTo(visualsStraightPath, iTween.Hash("x", target_x, "easeType", "easeOutSine", "time", ManagerValues.switchHandednessTime, "islocal", true, "loopType", "none"));
			StartCoroutine("FlipKeyPause");
		}
		else
		{
			//Move key immediately and flip
			target.localPosition = new Vector3(target_x, target.localPosition.y, target.localPosition.z);
			FlipKey();
		}
	}

	//--------------------------------------
	// METHODS
	//--------------------------------------

	void FlipKey()
	{
		// Flips only the live transform. keyIconScale and keyDragScale are mirrored separately by
		// the callers.
		key.transform.localScale = new Vector3(-key.transform.localScale.x, key.transform.localScale.y, key.transform.localScale.z);
	}

	IEnumerator FlipKeyPause()
	{
		float timer = 0f;
		// Waits half the handedness slide time, one frame per yield, before flipping the key.
		while(timer < ManagerValues.switchHandednessTime * 0.5f)
		{
			yield return 0;
			timer += Time.deltaTime;
		}
		FlipKey();
	}

	void LobTreat()
	{
		//Fade up glow
		rotateGlow = true;
		//Set visuals active
		visuals.SetActive(true);
		// The key keeps its icon scale from Start, and ScaleFrom below grows the whole visuals
		// group from small.
		key.SetActive(true);
		glowHolder.SetActive(true);
		//Reset the layer of the key
		key.layer = 0;
		//Reset the lob timer
		lobTimePassed = 0f;
		// Handedness switching stays off during the flight and comes back on in Draggable.
		ManagerValues.canSwitchHandedness = false;
		//Move up
		iTween.MoveBy(visuals, iTween.Hash("y", lobHeight, "time", lobTime * 0.5f, "easeType", "easeOutSine", "oncomplete", "LobDown", "oncompletetarget", gameObject));
		//Offset the path by the camera position
		visualsStraightPath.transform.SetPositionX(visualsStraightPath.transform.position.x - Camera.main.transform.position.x);
		//Move on track
		targetLocal = new Vector3(target.localPosition.x, target.localPosition.y, 0f);
		// Runs alongside the vertical MoveBy: the path moves linearly to the slot over lobTime
		// while visuals rise and then fall, which traces the arc. Arrival calls SetDraggable.
		iTween.MoveTo(visualsStraightPath, iTween.Hash("position", targetLocal, "islocal", true, "time", lobTime, "easeType", "linear", "onComplete", "SetDraggable", "onCompleteTarget", gameObject));
		//Scale up from small
		iTween.ScaleFrom(visuals, iTween.Hash("scale", visualsStartScale, "time", lobTime, "easeType", "linear"));
		// ScaleFrom starts at the given small scale and grows to the object's current scale.
		iTween.ScaleFrom(glowHolder, iTween.Hash("scale", glowHolderStartScale, "time", lobTime, "easeType", "linear"));
	}

	/// <summary>
	/// With lobTime 1, if the rise callback arrives at 0.5 s, the fall lasts 0.5 s and lands as the
	/// path tween ends.
	/// </summary>
	void LobDown()
	{
		//Move down
		iTween.MoveBy(visuals, iTween.Hash("y", -lobHeight, "time", lobTime - lobTimePassed, "easeType", "easeInSine"));
	}

	void GlowAlpha(float AlphaLevel)
	{
		// Alpha is the tween level times each layer's maximum. At level 0.5 that is 0.09375 for
		// the back layer and 0.125 for the front.
		Color backColor = glowBack.renderer.material.GetColor("_TintColor");
		backColor.a = AlphaLevel * glowBackAlphaMax;
		glowBack.renderer.material.SetColor("_TintColor", backColor);
		Color frontColor = glowFront.renderer.material.GetColor("_TintColor");
		frontColor.a = AlphaLevel * glowFrontAlphaMax;
		glowFront.renderer.material.SetColor("_TintColor", frontColor);
	}

	void GlowFinished()
	{
		// Stops the rotation in Update and hides both glow layers for good.
		rotateGlow = false;
		glowBack.SetActive(false);
		glowFront.SetActive(false);
	}

	void SetDraggable()
	{
		// Runs only at the end of the lob. Returns call Draggable directly, so the handlers are
		// added once.
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_TouchUp += On_TouchUp;
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_DragEnd += On_DragEnd;
		EasyTouch.On_Cancel += On_Cancel;
		Draggable();
	}

	void On_TouchStart(Gesture gesture)
	{
		// Reacts only to touches that pick the key itself while it is draggable and the game is
		// not paused.
		if(keyDraggable && !ManagerValues.gamePaused && gesture.pickObject == key)
		{
			//Indexing
			index = gesture.fingerIndex;
			ManagerValues.keyTouched = true;
			currentlyTouched = true;
			currentlySelected = true;
			ManagerValues.branchSelected = true;
			ManagerValues.hideWand = true;
			if(!ManagerValues.soundsMuted)
			{
				AudioController.Play("KeySelect");
			}
			//Ensure that scaledUp is true if it hasn't been
			scaledUp = true;

			//Animate bigger
			if(key != null && key.activeSelf)
			{
				// Grows back to drag size. scaledUp is already true, so a later drag start does
				// not scale again.
				iTween.ScaleTo(key, iTween.Hash("scale", keyDragScale, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none"));
			}
			//Store the touch positions
			Vector3 pickPosition = gesture.GetTouchToWordlPoint(iconPosition.z);
			touchTransformPosition = key.transform.position;
			// The grab offset from the key's centre to the finger, in world units. Assigning to a
			// Vector2 drops z.
			deltaPosition = new Vector3(pickPosition.x - key.transform.position.x, pickPosition.y - key.transform.position.y);
			//-----------------------------------------------------------------
			//Mobile no drag version
			//-----------------------------------------------------------------
			if(useMobile)
			{
				//Sparkles
				if(sparkles)
				{
					sparkles.Play();
				}
				//Add an x offset to respect the finger
				if(ManagerValues.rightHanded)
				{
					// Right-handed play shifts the key left of the finger and left-handed play
					// shifts it right. The grab x offset is added after this.
					mobileOffsetTotal = -mobileOffsetNominal;
				}
				else
				{
					mobileOffsetTotal = mobileOffsetNominal;
				}
				//Add a little inside the icon to respect where the finger touches
				mobileOffsetTotal += deltaPosition.x;
				// Eases the offset in over 0.15 s through MobileOffsetUpdate.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "easeType", "easeOutQuad", "time", 0.15f, "loopType", "none", "onupdate", "MobileOffsetUpdate"));
			}
		}
	}

	void MobileOffsetUpdate(float Percent)
	{
		// For example, a total of -120 at Percent 0.5 gives -60. On_Drag keeps reading this value.
		mobileOffsetCurrent = mobileOffsetTotal * Percent;
		// Once a drag begins, On_Drag positions the key instead. The tween still updates the
		// offset.
		if(!currentlyDragged)
		{
			key.transform.position = new Vector3(iconPosition.x + mobileOffsetCurrent, touchTransformPosition.y + deltaPosition.y * Percent, key.transform.position.z);
		}
	}

	void On_TouchUp(Gesture gesture)
	{
		// Only a tap with no drag lands here. Drags finish in On_DragEnd.
		if(currentlyTouched && currentlySelected && !currentlyDragged && !ManagerValues.gamePaused)
		{
			index = -10;
			ManagerValues.keyTouched = false;
			currentlyTouched = false;
			currentlySelected = false;
			ManagerValues.branchSelected = false;
			ManagerValues.hideWand = false;
			scaledUp = false;
			// The false argument means no whistle and a fixed short return.
			ReturnHome(false);
		}
	}

	void On_DragStart(Gesture gesture)
	{
		if(keyDraggable && !ManagerValues.gamePaused && gesture.pickObject == key)
		{
			//Indexing
			index = gesture.fingerIndex;
			ManagerValues.keyTouched = true;
			//Animate slightly bigger
			if(!scaledUp)
			{
				scaledUp = true;
				// Tweens only x and y, so the sign of keyDragScale.x keeps the key's facing.
				iTween.ScaleTo(key, iTween.Hash("x", keyDragScale.x, "y", keyDragScale.y, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none"));
			}
			// A tap has already played the sound, so it plays here only for a drag with no
			// preceding touch start.
			if(!currentlyTouched && !ManagerValues.soundsMuted)
			{
				AudioController.Play("KeySelect");
			}
			// Clearing this keeps On_TouchUp from also sending the key home when the drag lifts.
			currentlyTouched = false;
			currentlyDragged = true;
			currentlySelected = true;
			ManagerValues.branchSelected = true;
			ManagerValues.hideWand = true;
			//Sparkles
			if(useMobile)
			{
				if(sparkles)
				{
					sparkles.Play();
				}
			}
		}
	}

	void On_Drag(Gesture gesture)
	{
		//Safety to maybe turn off the drag
		if(useMobile && currentlyDragged && ManagerValues.gamePaused)
		{
			ManagerValues.hideWand = false;
			currentlyDragged = false;
			ReturnHome(false);
		}
		else if(keyDraggable && !ManagerValues.gamePaused && gesture.fingerIndex == index)
		{
			//Animate slightly bigger
			if(!scaledUp)
			{
				scaledUp = true;
				iTween.ScaleTo(key, iTween.Hash("x", keyDragScale.x, "y", keyDragScale.y, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none"));
			}
			//Update its drag
			Vector3 pickPosition = gesture.GetTouchToWordlPoint(iconPosition.z);
			// x follows the finger minus the grab offset plus the mobile offset. y is the finger's
			// y as it is, and z stays at the icon depth.
			key.transform.position = new Vector3(pickPosition.x - deltaPosition.x + mobileOffsetCurrent, pickPosition.y, iconPosition.z);
			// Covers drags that arrive without a matching drag start.
			if(!currentlyDragged && !ManagerValues.soundsMuted)
			{
				AudioController.Play("KeySelect");
			}
			currentlyDragged = true;
			currentlySelected = true;
			ManagerValues.branchSelected = true;
			ManagerValues.hideWand = true;
			//Sparkles
			if(useMobile && sparkles && !sparkles.isPlaying)
			{
				sparkles.Play();
			}
		}
	}

	void On_DragEnd(Gesture gesture)
	{
		// Needs the gesture to still pick the key before the drag ends and the key returns.
		if(keyDraggable && !ManagerValues.gamePaused && gesture.pickObject == key)
		{
			index = -10;
			ManagerValues.keyTouched = false;
			ManagerValues.hideWand = false;
			currentlyDragged = false;
			currentlySelected = false;
			ManagerValues.branchSelected = false;
			ReturnHome(true);
		}
	}

	//Any unexpected cancel here just calls for a return home
	void On_Cancel(Gesture gesture)
	{
		// Defers the return to FixedUpdate, the same way a lost focus does.
		if(currentlyTouched || currentlyDragged)
		{
			returnHomeOnStartup = true;
		}
	}

	//Set the key to be draggable
	void Draggable()
	{
		if(sparkles && useMobile)
		{
			sparkles.Stop();
		}
		// Runs after the lob and after each return, and reopens the key for input.
		ManagerValues.branchSelected = false;
		ManagerValues.canSwitchHandedness = true;
		scaledUp = false;
		keyDraggable = true;
		// Only now can EasyTouch pick the key.
		SetEasyTouchLayer();
		key.collider.enabled = true;
		// Tells SwitchHandedness to slide the path instead of retargeting the lob.
		lobFinished = true;
	}

	void ReturnHome(bool hasBeenDragged = true)
	{
		// Blocks new gestures during the return tween. Draggable sets this back on completion.
		keyDraggable = false;
		if(key != null && key.activeSelf)
		{
			if(hasBeenDragged && !ManagerValues.soundsMuted)
			{
				AudioController.Play("Slidewhistle");
			}
			//Animate to its icon position
			releasePosition = new Vector2(key.transform.localPosition.x, key.transform.localPosition.y);
			ManagerValues.canSwitchHandedness = false;

			// Turned back on in Draggable.
			key.collider.enabled = false;

			//Adjust time based on distance traveled
			float distance;
			float durationFactor;
			if(hasBeenDragged)
			{
				// releasePosition is local to the slot, so its length is the distance from home.
				distance = releasePosition.magnitude;
				// For example, a drop 400 units from the slot on an 800-pixel-wide screen gives 1
				// + 0.375 = 1.375, a 0.6875 s return.
				durationFactor = 1f + distance / Screen.width * 0.75f;
			}
			else
			{
				// A tap always returns in 0.375 s.
				durationFactor = 0.75f;
			}
			//Use the returntime to return the key to its grabbing place
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "easeType", "easeOutCubic", "time", returnTime * durationFactor, "onupdate", "ReturnUpdate", "oncomplete", "Draggable", "onCompleteTarget", gameObject));
		}
	}

	void ReturnUpdate(float percentage)
	{
		// Percentage 0 keeps drag scale at the release point. Percentage 1 reaches icon scale at
		// the slot's local origin, and the steps in between are linear.
		key.transform.localScale = new Vector3(keyIconScale.x + (keyDragScale.x - keyIconScale.x) * (1f - percentage), keyIconScale.y + (keyDragScale.y - keyIconScale.y) * (1f - percentage), key.transform.localScale.z);
		key.transform.localPosition = new Vector3(releasePosition.x * (1f - percentage), releasePosition.y * (1f - percentage), 0f);
	}

	//Move the key into the keyhole so that the door can be entered
	public void TurnOff()
	{
		//Stop sparkles
		if(sparkles && useMobile)
		{
			// Input is removed before the keyhole animation so gestures cannot interrupt it.
			sparkles.Stop();
		}

		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_DragEnd -= On_DragEnd;
		EasyTouch.On_Cancel -= On_Cancel;
		if(key != null && key.activeSelf)
		{
			keyDraggable = false;
			ManagerValues.keyTouched = false;
			currentlyDragged = false;
			currentlySelected = false;
			ManagerValues.branchSelected = false;

			key.collider.enabled = false;
			// Parenting both the key and the handle to the door puts their local positions in the
			// same space for Keyhole.
			key.transform.parent = door.transform;
			targetDoorHandle.transform.parent = door.transform;
			releasePosition = key.transform.localPosition;
			// Tweens from 1 to 0, so Keyhole starts at the release point and ends at the handle,
			// then Deactivate runs.
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "easetype", "easeOutQuad", "onupdate", "Keyhole", "oncomplete", "Deactivate"));
		}
		else
		{
			// With no active key, only the component's object is hidden.
			gameObject.SetActive(false);
		}
	}

	void Keyhole(float Percentage)
	{
		// Interpolates x and y from the handle (0) to the release point (1). z sits at the
		// handle's depth throughout.
		key.transform.localPosition = new Vector3(targetDoorHandle.localPosition.x + (releasePosition.x - targetDoorHandle.transform.localPosition.x) * Percentage, targetDoorHandle.localPosition.y + (releasePosition.y - targetDoorHandle.transform.localPosition.y) * Percentage, targetDoorHandle.localPosition.z);
		// The key ends at 0.066 of its drag scale. A drag scale of 1 shrinks to 0.066 as the tween
		// reaches 0.
		float shrinkFactor = 66f/1000;
		Vector3 endScale = keyDragScale * shrinkFactor;
		key.transform.localScale = endScale + (keyDragScale - endScale) * Percentage;
	}

	void Deactivate()
	{
		// Hides the key, which is now parented to the door, along with this object.
		key.SetActive(false);
		gameObject.SetActive(false);
	}

	void SetEasyTouchLayer()
	{
		// Only keys on this layer are picked by EasyTouch.
		key.layer = layerEasytouch;
	}
}
