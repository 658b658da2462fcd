using UnityEngine;

/// <summary>
/// Gives each finger its own sparkle system that follows the touch on mobile builds, with emission
/// rising with drag speed and stopping when the finger rests.
/// </summary>
public class ManagerMobileParticles : MonoBehaviour {
	// Droplets source
	public ParticleSystem sparklesSource;
	
	// Droplets
	private ParticleSystem[] sparkles;

	// Touch data
	private Vector2[] touchPositionPrev;
	private bool[] isActive;
	
	/// <summary>
	/// Half the screen size, used to turn pixel positions into world positions centred on the
	/// screen.
	/// </summary>
	float 	halfWidth, halfHeight;
	float 	scaleFactor;
	bool 	initialized;
	int 	counter;
	/// <summary>
	/// Ring buffers of recent positions per finger, maxCount samples each, used to detect a finger
	/// that has stopped moving.
	/// </summary>
	float[,] arrayX;
	float[,] arrayY;

	// Other
	float 	emissionRateMin = 10;
	float 	emissionRateMax = 360;
	/// <summary>
	/// Drag speed in units per second that maps to the top emission rate; scaled by scaleFactor in
	/// Start.
	/// </summary>
	float 	unitsRateMax = 7000;
	/// <summary>
	/// Finger ids index these arrays directly, so an id of maxTouches or more would run past their
	/// ends.
	/// </summary>
	int 	maxTouches = 10;	// Can handle a lot of touches (naturally)
	int 	maxCount = 100;


	/////////////////////////////////////////////////////////////////////
	
	// Recommended to unsubscribe to events on destruction of this instance
	void OnEnable() {
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_TouchUp += On_TouchUp;
		EasyTouch.On_Cancel += On_Cancel;
	}
	
	// Clean up
	void OnDisable() {
		UnsubscribeEvent();
	}
	
	// Clean up
	void OnDestroy() {
		UnsubscribeEvent();
	}
	
	// Unsubscribe
	void UnsubscribeEvent() {
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_Cancel -= On_Cancel;
	}

	void Awake () {
		// Mobile touch particles
		if (ManagerValues.build == ManagerValues.BuildType.Standalone || 
		    ManagerValues.build == ManagerValues.BuildType.Web) {
			// Desktop and web builds get no touch sparkles; Start, Update and the touch events
			// never run for a disabled object.
			gameObject.SetActive(false);
			return;
		}
	}
	
	// Use this for initialization
	void Start () {
	
		// Needed later
		halfWidth = Screen.width * 0.5f;
		halfHeight = Screen.height * 0.5f;
		scaleFactor = ManagerValues.scaleFactor;
		// Scaling the speed limit keeps the emission ratio the same across screen scales.
		unitsRateMax *= scaleFactor;
		
		// Allocate droplets based on max allowed touches
		sparkles = new ParticleSystem[maxTouches];
		touchPositionPrev = new Vector2[maxTouches];
		isActive = new bool[maxTouches];
		arrayX = new float[maxTouches, maxCount];
		arrayY = new float[maxTouches, maxCount];
		
		// Setup
		for(int i = 0; i < maxTouches; i++) {
			// Create new particle instance
			sparkles[i] = Instantiate(sparklesSource) as ParticleSystem;
			
			// Set proper scale to the instance
			sparkles[i].transform.parent = transform;
			// Particle size, scale and gravity are scaled together so the effect looks the same on
			// every screen scale.
			sparkles[i].transform.localScale *= scaleFactor;
			sparkles[i].startSize *= scaleFactor;
			sparkles[i].gravityModifier *= scaleFactor;
			
			// Stop emitting
			sparkles[i].Stop();
			
			// Set default to false
			isActive[i] = false;
			
			// Init count arrays
			for (int j=0; j<maxCount; j++) { 
				arrayX[i,j] = 0; 
				arrayY[i,j] = 0; 
			}
		}
		
		// OnApplicationFocus can arrive before Start; this flag keeps it from touching arrays not
		// yet allocated.
		initialized = true;
	}
	
	// Touches!
	void On_TouchStart(Gesture gesture) { 
		bool checkObject = false;
		if (!ManagerValues.gamePaused) {
			// Touches in the first 0.2 s after a level loads, or after a plant died, never start
			// sparkles.
			if (Time.timeSinceLevelLoad > 0.2f && !ManagerValues.aPlantDied) {
				// A touch on empty space counts, as does one on any object except these interface
				// items and the piece being moved.
				if (gesture.pickObject == null) {
					checkObject = true;
				} else if (gesture.pickObject.name != "GrassMeshScroll" && 
		        	gesture.pickObject.name != "IconPause" && 
		          	gesture.pickObject.name != "IconQuit" && 
			    	gesture.pickObject.name != "ButtonNextTree" && 
			    	gesture.pickObject.name != "ButtonAbout" &&
			    	gesture.pickObject.name != "ButtonPlay" && 
			    	gesture.pickObject.name != "IconBackArrow" && 
			    	gesture.pickObject.name != "Key" &&
			    	gesture.pickObject.name != "TwitterButton" && 
			    	gesture.pickObject.name != "FacebookButton" && 
			    	!gesture.pickObject.CompareTag("CurrentPiece")) {
					checkObject = true;
					}
			}
		}
		if (checkObject) {
			// fingerIndex is used as the array slot, the same slot Update reads through
			// Touch.fingerId.
			int id = gesture.fingerIndex;
			
			// Make this touch active
			isActive[id] = true;
			
			// World position of the touch
			Vector2 touchPosition = gesture.GetTouchToWordlPoint(0f, false);
			
			// Set current and previous positions
			sparkles[id].transform.position = new Vector3(touchPosition.x, touchPosition.y, transform.position.z);
			
			// Update touch position
			touchPositionPrev[id] = touchPosition;
			
			// All set, so emit sparkles
			sparkles[id].Play();
		}
	}
	
	void On_TouchUp(Gesture gesture) {
		isActive[gesture.fingerIndex] = false;
		sparkles[gesture.fingerIndex].Stop();
	}
	
	void On_Cancel(Gesture gesture) {
		// Stop emitting if drop are released
		for(int i = 0; i < maxTouches; i++) {
			isActive[i] = false;
			sparkles[i].Stop();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Hard reset of active state, if needed
		bool[] activeReset = new bool[maxTouches];
		
		// Need to fill up
		for(int i=0; i<maxTouches; i++) activeReset[i] = false;
		// Position and rate are only updated while no plant has died; the reset loop below still
		// runs either way.
		if (!ManagerValues.aPlantDied) {
			// Go through touch data
			foreach (Touch t in Input.touches) {
			
				// Use fingerId as an ID for indicating droplet array
				int id = t.fingerId;
				
				// Set active state to true
				activeReset[id] = true;
			
				// Don't emit particles if game is paused
				if (ManagerValues.gamePaused) {
					// Pausing clears the active flag, so sparkles do not resume after unpausing
					// until a new touch starts.
					isActive[id] = false;
					if (sparkles[id].isPlaying) sparkles[id].Stop();				// Make sure to stop when in pause mode
				}
			
				// Active touch!
				if (isActive[id]) {
				
					// Particle position is set to touch and particle rate is set based on speed
					Vector2 touchPosition = new Vector2(t.position.x - halfWidth + Camera.main.transform.position.x, t.position.y - halfHeight);
				
					// Set position
					sparkles[id].transform.position = new Vector3(touchPosition.x, touchPosition.y, sparkles[id].transform.position.z);
				
					// Count distance from last touch position and current position
					float distanceTouch = Vector2.Distance(touchPosition, touchPositionPrev[id]);
				
					// Let's assume that maximum delta distance and set particles rate based on ratio - this way we control particle emitting rate on our own regardless of device
					// Convert maxDistanceY back to units
					float ratioDistance = distanceTouch / Time.deltaTime / unitsRateMax;
				
					// Set emission rate as max allowed * ratio
					sparkles[id].emissionRate = (emissionRateMax - emissionRateMin) * ratioDistance + emissionRateMin;
					// Fast drags push the ratio above 1, so the rate is capped at emissionRateMax.
					if (sparkles[id].emissionRate > emissionRateMax) sparkles[id].emissionRate = emissionRateMax;
				
					// Update touch position
					touchPositionPrev[id] = new Vector2(sparkles[id].transform.position.x, sparkles[id].transform.position.y);
			
			
				} else {
					// Stop emitting on touch release
					if (sparkles[id].isPlaying) sparkles[id].Stop();
				}
			}
		}

		// Hard reset only for the case we need it
		for(int i=0; i<maxTouches; i++) {
			// Any finger that did not appear in this frame's touches is switched off, catching
			// lifts whose events were missed.
			if (!activeReset[i]) {
				isActive[i] = false;
				if (sparkles[i].isPlaying) sparkles[i].Stop();
			}
		}
	}

	// Keep track on particle position data over time by a counter
	void FixedUpdate() {
		
		// Update counter
		counter++;
		// counter wraps from 0 to 99 and is the write slot in each finger's ring buffer.
		if (counter >= maxCount) counter = 0;
		
		// Iterate through particles
		for (int i = 0; i<maxTouches; i++) {
			if (isActive[i]) {
				arrayX[i,counter] = sparkles[i].transform.position.x;
				arrayY[i,counter] = sparkles[i].transform.position.y;
				
				// Check motion of particle - if the last no position different, then mouse/finger must not be moving
				// If no motion the last N movements, we need to stop playing sparkles
				bool isMoving = true;
				// Compares neighbouring samples across the whole buffer; only when all 100 match
				// is the finger treated as still.
				for (int j = 1; j<maxCount; j++) {
					if (arrayX[i,j] != arrayX[i,j-1] || arrayY[i,j] != arrayY[i,j-1]) break;
					
					// If we made this far to the final count
					// And we didn't break the loop - there's no movement
					if (j==maxCount-1){
						// At the default fixed timestep of 0.02 s, 100 identical samples means
						// about 2 seconds without movement.
						isMoving = false;
					}
				}
				
				// Complete halt
				if (!isMoving) {
					isActive[i] = false;
					if (sparkles[i].isPlaying) sparkles[i].Stop();
				}
				
			} else {
				// Inactive fingers are filled with zeros so old positions do not count as
				// stillness for the next touch.
				arrayX[i,counter] = arrayY[i,counter] = 0;
			}
		}
	}
	
	/// <summary>
	/// Focus changes in either direction stop all sparkles, so none are left playing after the app
	/// resumes.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		if (initialized) {
			for(int i = 0; i < maxTouches; i++) {
				isActive[i] = false;
				if (sparkles[i].isPlaying) sparkles[i].Stop();
			}
		}
	}
}
