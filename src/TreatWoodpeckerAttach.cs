/*
 * Woodpecker treat that pecks when touched or hovered and flies off when a plant dies. It extends
 * TreatAttach, whose done and attached flags gate this behaviour. Once done, Update records the
 * start position and waits doneWait seconds of unpaused time before accepting input. It then runs
 * the pecking animation with its sound timer and drives the flight. When attached and
 * ManagerValues.aPlantDied is set, DeathFlightTrigger picks a side, builds a random four-point
 * path and swaps the perched visual for the flight visual; FlightAnim then moves the object along
 * that path with iTween.PutOnPath and deactivates it when the flight time runs out.
 */
using UnityEngine;

public class TreatWoodpeckerAttach : TreatAttach 
{
	public GameObject visualFlight;
	
	public Texture[] flightAnimFrames;
	public Texture[] idleAnimFrames;
	
	float peckingAnimFPS = 62.0f;
	int peckingNumberCycles = 6;
	
	float peckingSoundLength = 0.075f;
	
	float flightAnimFPS = 75.0f;
	
	/// <summary>
	/// Direction along the path: true moves from path[0] to the end point, false plays the path
	/// backwards.
	/// </summary>
	bool flyingOut = true;
	int pointCount = 2;
	float pathTime = 2.5f;
	float pathTimeVariationRange = 0.6f;
	float pathRotationDeviationUp = 25.0f;
	float pathRotationDeviationDown = 10.0f;
	float doneWait = 0.5f;
	
	AudioObject peckingClip;
	
	float peckingAnimFrameTimer;
	float peckingAnimFrameLength;
	
	int peckingAnimNumberFrames;
	int peckingAnimCurrentFrame;
	
	int peckingCounterCycles;
	
	bool peckingAnimating;
	
	float peckingSoundTimer;
	bool peckingSoundPlaying;
	
	float flightAnimFrameTimer;
	float flightAnimFrameLength;
	
	int flightAnimNumberFrames;
	int flightAnimCurrentFrame;
	
	bool flying;
	
	bool flyingRightofTree;
	
	float pathLength;
	float pointDeviation;
	float pathTimer;
	float pathTimeVariation;
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3[] path;
	
	float doneTimer;
	bool mouseReady;
	
	bool startPositionSet;
	
	bool deathFlipped;
	
	Vector3 visualFlightScale;

	protected override void OnEnable() {
		
		base.OnEnable();
		
		EasyTouch.On_TouchDown += On_TouchDown;
		
	}

	protected override void UnsubscribeEvent() {
		
		base.UnsubscribeEvent();
		
		EasyTouch.On_TouchDown -= On_TouchDown;
	}
		
	public override void Start() {

		base.Start();
		
		// Plays the clip and stops it at once, keeping the returned object in peckingClip; new
		// plays below start only when peckingClip tests false.
		peckingClip = AudioController.Play("Woodpecker1hit");
		if(peckingClip) {
			peckingClip.Stop();
		}

		// The flight covers one screen width, and intermediate points deviate by up to a fifth of
		// it, for example ±204.8 on a 1024-pixel screen.
		pathLength = Screen.width;
		pointDeviation = pathLength * 0.2f;
		
		visualFlight.renderer.enabled = false;

		visualFlightScale = visualFlight.transform.localScale;
		
		// Frame lengths come from the fps values: 1/62 ≈ 0.016 s per pecking frame and 1/75 ≈
		// 0.013 s per flight frame; pecking cycles through the idle frames.
		peckingAnimFrameLength = 1.0f / peckingAnimFPS;
		peckingAnimNumberFrames = idleAnimFrames.Length;

		flightAnimFrameLength = 1.0f / flightAnimFPS;
		flightAnimNumberFrames = flightAnimFrames.Length;
	}

	void On_TouchDown(Gesture gesture) {

		if (useMobile && mouseReady && !ManagerValues.gamePaused && !ManagerValues.aPlantDied) {
			Vector2 objectPos = new Vector2(transform.position.x, transform.position.y);
			Vector3 touchposition = gesture.GetTouchToWordlPoint(0.0f, false);
			Vector2 touchInputPos = new Vector2(touchposition.x, touchposition.y);
			// Hit test in the x-y plane only: the touch counts when it lands within
			// sphereCol.radius of this object, whatever its z.
			float distance = Mathf.Abs(Vector2.Distance(objectPos,touchInputPos));
			
			if(distance <= sphereCol.radius) {
				peckingAnimating = true;

				if(!ManagerValues.soundsMuted && !peckingClip) {
					peckingClip = AudioController.Play("Woodpecker1hit");
					peckingSoundPlaying = true;
				}
			}
		}
	}
	
	public override void Update() {
		
		base.Update();

		if(done) {
			
			// The start position is taken once, on the first done frame, and is where the flight
			// path begins.
			if(!startPositionSet) {
				startPosition = transform.position;
				startPositionSet = true;
			}

			// Input waits doneWait seconds (0.5) after done, and the wait does not advance while
			// the game is paused.
			if(!mouseReady && !ManagerValues.gamePaused) {
				doneTimer += Time.deltaTime;
				if(doneTimer >= doneWait) {
					mouseReady = true;
				}
			}
			
			DeathFlightTrigger();
			
			if(peckingAnimating) {
				PeckingAnim();
				
				peckingSoundTimer += Time.deltaTime;
				
				// While pecking, the sound timer just wraps every peckingSoundLength, so the clip
				// keeps going.
				if(peckingSoundTimer >= peckingSoundLength) {
					peckingSoundTimer = 0.0f;
				}
			}
			else if(peckingSoundPlaying) {
				// After pecking stops, the clip is stopped at the next 0.075-second step and
				// peckingSoundPlaying is cleared.
				peckingSoundTimer += Time.deltaTime;
				
				if(peckingSoundTimer >= peckingSoundLength) {
					peckingSoundPlaying = false;
					peckingSoundTimer = 0.0f;
					if(peckingClip) {
						peckingClip.Stop();
					}
				}
			}
			
			if(flying) {
		
				if(!ManagerValues.gamePaused) {
					FlightAnim();
				}
			}
			else {
				// While not flying, every frame shows the perched visual and hides the flight one.
				visualFlight.renderer.enabled = false;
				visual.renderer.enabled = true;
			}
		}
	}
	
	void GenerateRandomPath() {
		// Holds the start, pointCount intermediate points and the end; with pointCount 2 that is
		// four points.
		path = new Vector3[pointCount + 2];
		
		path[0] = startPosition;
		
		float increment = pathLength / (pointCount + 1); 
		
		// Angle between -10 and 25 degrees about z, tilted upward more often. It is applied before
		// mirroring, so a left flight keeps an upward tilt upward.
		float pathRotation = Random.Range(-pathRotationDeviationDown, pathRotationDeviationUp);
		Quaternion quat = Quaternion.Euler(0, 0, pathRotation);
		
		// End point: one screen width along x, rotated, mirrored when flying left, then moved to
		// the start.
		path[pointCount + 1] = new Vector3(pathLength, 0, 0);
		path[pointCount + 1] = quat * path[pointCount + 1];
		if(!flyingRightofTree) {
			path[pointCount + 1] = new Vector3(-path[pointCount + 1].x, path[pointCount + 1].y, path[pointCount + 1].z);
		}
		path[pointCount + 1] = path[pointCount + 1] + startPosition;
		
		for(int w=1;w<pointCount+1;w++) {
			float randomDev = Random.Range(-pointDeviation, pointDeviation);
			// Points are spaced evenly along the line, pathLength / 3 apart for two points (341.3
			// and 682.7 on a 1024 screen), each with a random sideways offset.
			float currentDistance = increment * w;
			
			path[w] = new Vector3(currentDistance,randomDev,0);
			
			
			path[w] = quat * path[w];

			if(!flyingRightofTree) {
				path[w] = new Vector3(-path[w].x, path[w].y, path[w].z);
			}

			path[w] = path[w] + startPosition;
		}
		
		// Per-flight change to the duration: pathTime 2.5 ± 0.6 gives 1.9 to 3.1 seconds.
		pathTimeVariation = Random.Range(-pathTimeVariationRange, pathTimeVariationRange);
	}
	
	void PeckingAnim() {
		peckingAnimFrameTimer += Time.deltaTime;
		
		// The frame advances at most once per Update and leftover time is dropped, so a low frame
		// rate slows the animation.
		if(peckingAnimFrameTimer >= peckingAnimFrameLength) {
			peckingAnimCurrentFrame ++;
			peckingAnimFrameTimer = 0.0f;
		}
		
		if(peckingAnimCurrentFrame >= peckingAnimNumberFrames) {
			peckingAnimCurrentFrame = 0;
			peckingAnimFrameTimer = 0.0f;
			
			// Cycles count only while the pointer is not over the bird, so hovering keeps it
			// pecking; after six cycles without hovering it stops.
			if(!mouseIsOver) {
				peckingCounterCycles ++;
			}
			
			if(peckingCounterCycles >= peckingNumberCycles) {
				peckingCounterCycles = 0;
				peckingAnimating = false;
			}
		}
		
		visual.renderer.material.mainTexture = idleAnimFrames[peckingAnimCurrentFrame];
	}
	
	void FlightAnim() {
		
		pathTimer += Time.deltaTime;

		// The flight ends by deactivating the whole object once the varied duration has passed.
		if(pathTimer >= pathTime + pathTimeVariation) {
			gameObject.SetActive(false);
		}
		else {

			//flip side if necessary
			if((flyingOut && (path[pointCount + 1].x > path[0].x)) || (!flyingOut && (path[pointCount + 1].x < path[0].x))) {
				// Scale x is negated when the motion is toward +x, that is flying out to the right
				// or back from the left, so the sprite faces its direction of travel.
				visualFlight.transform.localScale = new Vector3(-visualFlightScale.x, visualFlightScale.y, visualFlightScale.z);
			}
			else {
				visualFlight.transform.localScale = new Vector3(visualFlightScale.x, visualFlightScale.y, visualFlightScale.z);
			}

			float pathValue = pathTimer / (pathTime+pathTimeVariation);
			
			//check to see if flower died during flight out, turn to fly back instead
			if(!flyingOut && !deathFlipped && ManagerValues.aPlantDied) {
				// Mirrors the elapsed time so the bird turns without jumping. With 2.5 s total and
				// 1.0 s elapsed the timer becomes 1.5, and the old reversed value 1 - 0.4 = 0.6
				// equals the new forward value 0.6. deathFlipped limits this to one turn.
				pathTimer = pathTime + pathTimeVariation - pathTimer;
				pathValue = pathTimer / (pathTime+pathTimeVariation);
				flyingOut = true;
				deathFlipped = true;
			}
			
			// The frame is shown before the index advances, and the wrap below keeps the index in
			// range for the next frame.
			visualFlight.renderer.material.mainTexture = flightAnimFrames[flightAnimCurrentFrame];
			
			flightAnimFrameTimer += Time.deltaTime;
			
			if(flightAnimFrameTimer >= flightAnimFrameLength) {
				flightAnimCurrentFrame ++;
				flightAnimFrameTimer = 0.0f;
			}
			
			if(flightAnimCurrentFrame >= flightAnimNumberFrames) {
				flightAnimCurrentFrame = 0;
			}
			
			if(!flyingOut) {
				pathValue = 1 - pathValue;
			}
			
			// Places the object at the given fraction along the curve through path.
			iTween.PutOnPath(gameObject, path, pathValue);
		}
	}
	
	void OnMouseEnter() {
		// Mouse path, used when useMobile is off: pecking starts when the pointer enters, unless a
		// branch is selected or the game is paused.
		if(!useMobile && mouseReady && !peckingAnimating && !ManagerValues.gamePaused && !ManagerValues.branchSelected) {
			peckingAnimating = true;

			if(!ManagerValues.soundsMuted && !peckingClip) {
				peckingClip = AudioController.Play("Woodpecker1hit");
				peckingSoundPlaying = true;
			}
		}
	}

	void OnMouseOver() {

		// Repeats the enter check on every frame the pointer is over, which also catches a pointer
		// already in place when mouseReady turns true or the game unpauses.
		if(!useMobile && mouseReady && !peckingAnimating && !ManagerValues.gamePaused && !ManagerValues.branchSelected) {
			peckingAnimating = true;
			
			if(!ManagerValues.soundsMuted && !peckingClip) {
				peckingClip = AudioController.Play("Woodpecker1hit");
				peckingSoundPlaying = true;
			}
		}
	}
	
	void DeathFlightTrigger() {
		// Fires once, because flying stays true afterwards, so the path is built only on the first
		// frame the plant death is seen.
		if(attached && !flying && ManagerValues.aPlantDied) {
			DirectionRandomizer();
			GenerateRandomPath();
			visualFlight.SetActive(true);
			visualFlight.renderer.enabled = true;
			visual.renderer.enabled = false;
			flying = true;
			pathTimer = 0.0f;
		}
	}
	
	void DirectionRandomizer() {
		
		float dirRoll = Random.Range(0.0f, 1.0f);
		
		// Gives a roughly even chance of flying to either side of the tree.
		if(dirRoll>0.5f) {
			flyingRightofTree = true;
		}
		else {
			flyingRightofTree = false;
		}
	}
}
