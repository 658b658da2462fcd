using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreatAttach : GamePieceAttach {

	public GameObject visual, outline, parentConnector, shadows;	/* <--name them all! */
	public ParticleSystem sparkles;
	public GameObject[] lightColliders;
	public string treatType;										/* <-- tree hugger, tree sitter, nest, bee hive, butterfly (flower) */
	public bool isCurrentPiece;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */	
	public int connectAngle;										/* <--this is set using the inspector! (it refers to the connector) */
	public float connectSize;										/* <--this is set using the inspector! */
	public float iconScaleFactor;									/* <--this is set using the inspector! */
	private ConnectionColliders connectionCollider;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */
	private Vector2 deltaPosition;
	protected Vector3 touchTransformPosition;
	protected Vector3 iconPosition;
	private Vector3 dragScale;
	private Vector3 iconScale;
	protected bool flipped;
	protected bool canAttach;
	protected bool done;
	protected bool attached;
	protected bool mouseIsOver;
	protected bool hidden;
	private bool currentlyTouched;
	private bool currentlyDragged;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */
	private float que4Alpha;										/* <--outside of screen alpha */
	private float que1Alpha = 0.5f;
	private float que2Alpha = 0.125f;
	private float que3Alpha = 0.05f;
	private float alphaStep;
	protected float alphaLevel;
	private int quePosition;
	private float slideTime = 0.75f;
	protected float offscreenSlideTime = 1f;
	private float queOffset = -20f;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */
	private int perpendicularThreshold;
	private int connectThreshold = 20;
	private float range = 25f;									/* <--vector2 between new and old connection must be bigger to connect */
	protected float scaleFactor;
	protected Vector2 positionPrev;
	private float connectionRange = 24f;
	protected float originalScreenHeight = 600f;
	protected float connectionTimer;
	private float connectionWait = 0.2f;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */
	private float shadowsAlpha;
	private bool shadowsVisible;
	private bool finishAdjustingShadows;
	private bool haveBranchesCheckShadows;
	private bool slideDownNextCycle;
	private float shadowAlignmentAlpha = 0.93f;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */
	private Vector2 releasePosition;
	private float returnTime = 0.5f;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */
	protected float yPositionMultiplier;
	protected float yNominal;
	protected float yScreenTop;
	protected float yScreenBottom;
	protected float xPositionMultiplier;
	protected float xNominal;
	protected float xScreenEdge;									/* <--screen size divided by 2 */
	protected float xPositionMultiplierMax = 1.2f;					/* <-- any greater than this might move past extreme points (one bird moves past screen's edge at 1.5 for example) */
	/* --------------------------------------------------------------------------------------------------------------------------------------- */	
	private float huggerAngle;
	private Vector3 zAxis = new Vector3(0.0f, 0.0f, 1.0f);
	/* --------------------------------------------------------------------------------------------------------------------------------------- */
	protected float mobileOffsetNominal = 120f;
	protected float mobileOffsetTotal;
	protected float mobileOffsetCurrent;
	protected bool useMobile;
	protected float mobileOffsetMultiplier = 1.5f;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */
	protected Vector3 deltaPositionStart;
	protected SphereCollider sphereCol;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */
	private Vector2 mousePositionPrev;
	private float emissionRateMin = 10f;
	private float emissionRateMax = 360f;
	private float unitsRateMax = 7000f;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */	
	//objects
	protected int index = -10;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */	
	//variables external (enumerated) objects
	protected string startTag;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */	
	//backing
	private bool returnHomeOnStartup;
	/* --------------------------------------------------------------------------------------------------------------------------------------- */
	//when to start slide "visible" bird furthest back
	//nothing to do with slide speed, don't bother with slide speed time
	protected float birdDelay = 0.75f; /* set to slide time on awake */

	//this needs to be turned on for specific handedness (right handed)
	protected float rightHandedX;

	/* =============================== Start of the Program! ============================= */	
	protected virtual void OnEnable() {
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_TouchUp += On_TouchUp;
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_DragEnd += On_DragEnd;
		EasyTouch.On_Cancel += On_Cancel;

		ManagerEvents.onSlideDown += OnSlideDown;
		ManagerEvents.onSwitchHandedness += SwitchHandedness;
	}
	
	protected virtual void OnDisable() {
		UnsubscribeEvent();
	}
		
	protected virtual void OnDestroy() {
		UnsubscribeEvent();
	}

	protected virtual void UnsubscribeEvent() {
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_DragEnd -= On_DragEnd;
		EasyTouch.On_Cancel -= On_Cancel;

		ManagerEvents.onSlideDown -= OnSlideDown;
		ManagerEvents.onSwitchHandedness -= SwitchHandedness;
	}
	

	private void Awake() {
		/* values will automatically adjust to any screen resolution */
		scaleFactor = Screen.height / originalScreenHeight;
		range *= scaleFactor;
		connectionRange *= scaleFactor;
		// The slide countdown restarts at the slide length so Update can count it down toward
		// zero.
		birdDelay = slideTime;
	}


	public virtual void Start() {
		done = hidden = currentlyTouched = false;

		// A hugger attaches only when its connect angle is within 90 - 20 = 70 degrees of the
		// collider's perpendicular.
		perpendicularThreshold = 90 - connectThreshold;

		iconPosition = new Vector3(transform.localPosition.x, ManagerBranches.iconYScaled, ManagerBranches.createZ);

		dragScale = new Vector3(1.0f, 1.0f, 1.0f);
		iconScale = new Vector3(iconScaleFactor, iconScaleFactor, 1.0f);
		transform.localScale = iconScale;

		parentConnector.SetActive(false);
		
		if(shadows) {
			Color tempColor = shadows.renderer.material.GetColor("_TintColor");
			tempColor.a = 0.0f;
			shadows.renderer.material.SetColor("_TintColor", tempColor);
		}
		
		// Starting the timer at the wait value means a drop before any successful CheckAttach
		// cannot use the grace snap in On_DragEnd.
		connectionTimer = connectionWait;
		
		if(ManagerValues.build == ManagerValues.BuildType.Android || ManagerValues.build == ManagerValues.BuildType.IPhone) {
			mobileOffsetNominal *= scaleFactor;										/* adjusted for resolution size! */
			useMobile = true;
			// Touch targets get a 5 percent wider snap range than mouse targets.
			connectionRange *= 1.05f;
		} else {
			mobileOffsetTotal = 0.0f;
		}
		
		sphereCol = (SphereCollider)GetComponent(typeof(SphereCollider));
		if(sphereCol != null) { 
			sphereCol.radius *= scaleFactor;
			if(useMobile) {
				sphereCol.radius *= 1.25f;	
			} else {
				// Desktop radius is scaled by 50/64. Example: a scaled radius of 64 becomes 50,
				// while on mobile it would be 80 after the 1.25 multiplier.
				sphereCol.radius = (sphereCol.radius * 50f) / 64f;
			}
		}
		
		xScreenEdge = Screen.width * 0.5f;
		
		yScreenTop = Screen.height * 0.5f;
		yScreenBottom = -yScreenTop;
		
		if(sparkles) {
			sparkles.transform.localScale = new Vector3(1.3f, 1.3f, 0.1f);
			sparkles.transform.localScale *= scaleFactor;
			sparkles.startSize *= scaleFactor;
			sparkles.gravityModifier *= scaleFactor;
			sparkles.Stop();
			unitsRateMax *= scaleFactor;
		}
		
		// The absolute x is stored so SwitchHandedness can mirror the piece to either side by
		// flipping only the sign.
		rightHandedX = Mathf.Abs(transform.localPosition.x);
	}


	public virtual void FlipManually() {
		Vector3 flipVector = new Vector3(-1.0f, 1.0f, 1.0f);
		visual.transform.localScale = Vector3.Scale(visual.transform.localScale, flipVector);
		outline.transform.localScale = Vector3.Scale(outline.transform.localScale, flipVector);
		parentConnector.transform.localPosition = Vector3.Reflect(parentConnector.transform.localPosition, Vector3.right);
		if(shadows) {
			shadows.transform.localScale = Vector3.Scale(shadows.transform.localScale, flipVector);
		}
		// The connect angle is negated together with the visuals so attach checks match the
		// mirrored connector.
		connectAngle = connectAngle * -1;
		flipped = true;
	}


	/* -------------------------------------- EasyTouch -------------------------------------- */
	public virtual void Update() {
		connectionTimer += Time.deltaTime;
		birdDelay -= Time.deltaTime;

		if(sparkles) {
			if(sparkles.isPlaying) {
				// Emission rate scales with how far the piece moved since last frame, measured in
				// local space so rotation does not skew it. Example: moving 700 units in 0.1 s
				// with unitsRateMax 7000 gives unitsPerSecond 1, so the rate is 10 + 350 * 1 =
				// 360.
				float moveAmount = Vector2.Distance(transform.localPosition, mousePositionPrev); //<--prevent loss of pref after rotation issue with worldspacing
				float unitsPerSecond = (moveAmount / Time.deltaTime) / unitsRateMax;
				sparkles.emissionRate = (((emissionRateMax - emissionRateMin) * unitsPerSecond) + emissionRateMin);
				// Fast drags push the computed rate above the maximum, so it is clamped to
				// emissionRateMax; it never drops below emissionRateMin because movement is never
				// negative.
				if(sparkles.emissionRate > emissionRateMax) sparkles.emissionRate = emissionRateMax;
			}
			// The previous position is recorded even while sparkles are stopped, so the first
			// playing frame measures from a current point rather than a stale one.
			mousePositionPrev = transform.localPosition;
		}
	}


	/* if the player presses the Home button on mobile OS devices, any dragging or touching that 
	 * has not ended will legacy hide them, which causes issues (the collider must be on to register touches */
	private void OnApplicationFocus(bool focusStatus) {
		// Only an interrupted touch or drag sets the flag; the reset then runs on the next
		// FixedUpdate, outside the focus callback.
		if(currentlyTouched || currentlyDragged) {
			returnHomeOnStartup = true;
		}
	}


	private void FixedUpdate() {
		if(returnHomeOnStartup) {
			returnHomeOnStartup = false;	
			
			// All touch and drag state is cleared before the piece snaps home so no handler
			// resumes a half-finished gesture.
			currentlyDragged = currentlyTouched = false;
			isCurrentPiece = shadowsVisible = false;
			ManagerValues.branchSelected = false;
			parentConnector.SetActive(false);
			
			if(sparkles) {
				if(useMobile) {
					sparkles.Stop();
					sparkles.Clear();
				}
			}

			// A percentage of 1 jumps straight to the icon position and icon scale with no tween.
			ReturnUpdate(1.0f);
			isCurrentPiece = true;
			// The collider must be enabled again or the piece can never be touched after the
			// reset.
			collider.enabled = true;
		}

		// The slide is delayed one FixedUpdate after TreatPlaced so the shadow update for this
		// placement runs first. The handler is removed first so this piece does not slide with the
		// rest of the queue.
		if(slideDownNextCycle) {
			slideDownNextCycle = false;
			ManagerEvents.onSlideDown -= OnSlideDown;
			if(!ManagerValues.aPlantDied) {
				ManagerEvents.SlideDown();
			}
		}


		/* update shadows for the first time */
		if(haveBranchesCheckShadows) {
			ManagerValues.TreatPlaced(	parentConnector.transform.position.x, 
										parentConnector.transform.position.y, 
										transform.position.x, 
										true);

			haveBranchesCheckShadows = false;
			slideDownNextCycle = true;


		} else if(isCurrentPiece) {
			
			if(!ManagerValues.aPlantDied) {
				/* check collision only when the bird is scalable (aka done sliding down from top) */
				CheckAttach();
				
				/* update indicator position */
				UpdateIndicator();
				
				if(shadows) {
					UpdateShadows();
				}
			}
			
			/* finishing the game with birds piece still in the game */
			if(!done) {
				if(ManagerValues.treeFinished) {
					iTween.StopByName(gameObject, "iTweenSlideDown");
					done = true;
					
					// 256 pixels past the screen half-width puts the piece fully offscreen on the
					// player's hand side.
					float moveToX = Screen.width * 0.5f + 256f;
					if(!ManagerValues.rightHanded) moveToX *= -1;
					
					iTween.MoveTo(gameObject, iTween.Hash(	"x", moveToX, 
					                                      	"easeType", "easeInSine", 
					                                      	"time", offscreenSlideTime, 
					                                      	"loopType", "none", 
					                                      	"onComplete", "DoneSlidingOffscreen", 
					                                      	"onCompleteTarget", gameObject));						
				}
			}
		} else if(finishAdjustingShadows) {
			
			UpdateShadows();
			
		} else if(!done) {
			if(ManagerValues.treeFinished) {
				done = true;
				
				float moveToX = Screen.width * 0.5f + 256f;
				if(!ManagerValues.rightHanded) moveToX *= -1;
				
				iTween.MoveTo(gameObject, iTween.Hash(	"x", moveToX, 
				                                      	"easeType", "easeInSine", 
				                                      	"time", offscreenSlideTime, 
				                                      	"loopType", "none", 
				                                      	"onComplete", "DoneSlidingOffscreen", 
				                                      	"onCompleteTarget", gameObject));
				// Returning stops the rest of this cycle from running after the piece has been
				// marked done.
				return;
				
			} else if(ManagerValues.viewTreeAgain) {
				if(!hidden) {
					hidden = true;
					// A piece that was never placed is hidden while the finished tree is being
					// viewed; hidden also keeps SwitchHandedness from moving it.
					gameObject.SetActive(false);
				}
			}
		}

	}
	

	/* > > > > > > > > > > > EasyTouch < < < < < < < < < < < < */
	protected virtual void On_TouchStart(Gesture gesture)
	{	
		if(isCurrentPiece) {
			if(!ManagerValues.gamePaused) {
				if(gesture.pickObject == gameObject) {
					index = gesture.fingerIndex;
					
					// The collider is turned off while held, which leaves the tree colliders free
					// for the attach raycast.
					collider.enabled = false;
					
					iTween.StopByName(gameObject, "iTweenSlideDown");
					
					Vector3 touchWorldPosition = gesture.GetTouchToWordlPoint(iconPosition.z);
					touchTransformPosition = transform.position;
					
					// The offset between finger and piece keeps the piece from jumping to center
					// on the finger.
					deltaPosition = (Vector2)(new Vector3(	touchWorldPosition.x - transform.position.x, 
					                                        touchWorldPosition.y - transform.position.y));

					yNominal = (touchWorldPosition.y);
					
					if(useMobile) {
						if(ManagerValues.rightHanded) {
							// On touch devices the piece is pushed sideways, toward the side of
							// the player's hand, by mobileOffsetNominal so the finger does not
							// cover it. The grab offset is added so the piece ends with its center
							// at the shifted point.
							mobileOffsetTotal = -mobileOffsetNominal;
						} else {
							mobileOffsetTotal = mobileOffsetNominal;
						}
						mobileOffsetTotal += deltaPosition.x;
						
						iTween.ValueTo(gameObject, iTween.Hash(	
						                                       "from", 0, 
						                                       "to", 1, 
						                                       "easeType", "easeOutQuad", 
						                                       "time", 0.15f, 
						                                       "loopType", "none", 
						                                       "onupdate", "MobileOffsetUpdate"));
						
						if(sparkles) {
							sparkles.Play();
						}
					} else {
						ManagerEvents.ShiftParticles(deltaPosition, touchWorldPosition.y);
					}
					
					iTween.ScaleTo(gameObject, iTween.Hash( "name", "iTweenScalingUp",
					                                       "x", dragScale.x, 
					                                       "y", dragScale.y, 
					                                       "easeType", "easeOutBack", 
					                                       "time", 0.25f, 
					                                       "loopType", "none"));
					
					currentlyTouched = true;
					ManagerValues.branchSelected = true;
					ManagerValues.hideWand = true;
					ManagerValues.playSoundSelect = true;
					
					parentConnector.SetActive(true);
					
					if(shadows) {
						shadowsVisible = true;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Called by the iTween value tween from 0 to 1; until a drag begins it eases the piece toward
	/// the offset point. Once dragging, On_Drag applies mobileOffsetCurrent itself.
	/// </summary>
	private void MobileOffsetUpdate(float Percent) {
		mobileOffsetCurrent = mobileOffsetTotal * Percent;
		
		if(!currentlyDragged) {
			transform.localPosition = new Vector3(	iconPosition.x + mobileOffsetCurrent, 
													(touchTransformPosition.y + deltaPosition.y * Percent), 
													transform.position.z);
		}
	}
	
	
	protected virtual void On_TouchUp(Gesture gesture) {
		if(currentlyTouched) {
			if(!ManagerValues.gamePaused) {
				if(gesture.pickObject == gameObject) {
					// -10 matches no finger index, so On_Drag ignores every gesture until a new
					// touch or drag start.
					index = -10;

					iTween.StopByName(gameObject, "iTweenScalingUp");
					
					currentlyTouched = false;
					
					if(!currentlyDragged) {
						/* a tap that never became a drag leaves the piece enlarged with its collider off 
						 * (and, on mobile, at the touch offset), so it is sent home */
						ReturnHome(false);
					}

					// A tap without a drag still ends this piece's turn until ReturnHome's
					// SetScaleable or a slide makes it current again.
					isCurrentPiece = shadowsVisible = false;
					ManagerValues.branchSelected = false;
					ManagerValues.hideWand = false;
					
					parentConnector.SetActive(false);
					
					if(!useMobile) ManagerEvents.ReturnParticles();
				}
			}
		}
	}
	
	
	private void On_DragStart(Gesture gesture) {
		if(isCurrentPiece) {
			if(!ManagerValues.gamePaused) {
				if(gesture.pickObject == gameObject) {
					index = gesture.fingerIndex;
					
					collider.enabled = false;
					if(!currentlyTouched) ManagerValues.playSoundSelect = true;
					
					currentlyTouched = false;
					currentlyDragged = true;
					ManagerValues.branchSelected = true;
					ManagerValues.hideWand = true;
					
					parentConnector.SetActive(true);
					
					if(shadows) {
						shadowsVisible = true;
					}
				}
			}
		}
	}
	
	
	private void On_Drag(Gesture gesture) {		
		// A drag that continues while the game is paused on a touch device is aborted and the
		// piece sent home without the whistle.
		if(useMobile && currentlyDragged && ManagerValues.gamePaused) {
			ManagerValues.hideWand = false;
			
			currentlyDragged = false;
			parentConnector.SetActive(false);
			
			ReturnHome(false);
			
		} else if(isCurrentPiece) {
			if(!ManagerValues.gamePaused) {			
				// Only the finger that started the touch or drag may move the piece.
				if(gesture.fingerIndex == index) {
					Vector3 touchWorldPosition = gesture.GetTouchToWordlPoint(iconPosition.z);
					
					if(touchWorldPosition.y >= yNominal) {
						// Vertical movement is amplified, from 1 at the touch start up to the
						// configured maximum at the screen edge. Example: with up max 1.5,
						// yNominal 0 and yScreenTop 300, a touch at y 150 gives multiplier 1.25.
						// If the touch starts exactly at the screen edge the divisor is zero.
						yPositionMultiplier = 1.0f + ((ManagerValues.yPositionMultiplierUpMax - 1.0f) * (touchWorldPosition.y - yNominal)) / (yScreenTop - yNominal);
					} else {
						yPositionMultiplier = 1.0f + ((ManagerValues.yPositionMultiplierDownMax - 1.0f) * (touchWorldPosition.y - yNominal)) / (yScreenBottom - yNominal);
					}
					transform.position = new Vector3(touchWorldPosition.x - deltaPosition.x + mobileOffsetCurrent,
					                                 touchWorldPosition.y * yPositionMultiplier,
					                                 iconPosition.z);
					
					if(!currentlyDragged) {
						ManagerValues.playSoundSelect = true;
					}
					
					currentlyDragged = true;
					ManagerValues.branchSelected = true;
					ManagerValues.hideWand = true;
					parentConnector.SetActive(true);
					
					if(shadows) {
						shadowsVisible = true;
					}
				}
			}
		}
	}
	
	
	private void On_DragEnd(Gesture gesture) {
		if(isCurrentPiece) {
			if(!ManagerValues.gamePaused) {
				if(gesture.pickObject == gameObject) {
					index = -10;
					ManagerValues.hideWand = false;
					
					currentlyDragged = false;
					
					if(canAttach) {
						
						ManagerValues.branchSelected = false;
						Attach();
						
					} else {
						// When the piece was attachable within the last 0.2 seconds and has moved
						// less than connectionRange since, it snaps back to that last valid spot
						// and attaches. This forgives a finger drifting off the target as it
						// lifts.
						if(connectionTimer < connectionWait) {
							Vector2 currentPosition = new Vector2(transform.position.x, transform.position.y);
							float distance = Vector2.Distance(currentPosition, positionPrev);
							if(distance < connectionRange) {
								transform.position = new Vector3(positionPrev.x, positionPrev.y, transform.position.z);
								ManagerValues.branchSelected = false;
								Attach();
							} else {
								ReturnHome();
							}
						} else {
							ReturnHome();				
						}
					}
				}
			}
		}
	}
	
	
	private void On_Cancel(Gesture gesture) {
		if(currentlyTouched || currentlyDragged) {
			returnHomeOnStartup = true;
		}
	}
	
	
	/* .................... Primary Functions .................... */
	public virtual void CheckAttach() {
		// A scale below 1 means the piece is still at icon size or scaling, so it cannot connect
		// yet.
		if(transform.localScale.x < 1.0f) { return; } // <-- prevent plants that are sliding off screen from connecting
		
		RaycastHit hit;
		Vector3 fwd = new Vector3(0, 0, 1);
		int checkMask;

		if(treatType == "Butterfly") {
			// Butterflies look only for flowers on layer 12; every other treat casts against layer
			// 10.
			checkMask = 1 << 12; /* collision layer 12 */
		} else {
			checkMask = 1 << 10; /* collision layer 10 */
		}
		// The ray runs along +z from the connector. Its length is Screen.height.
		if(Physics.Raycast(parentConnector.transform.position, fwd, out hit, Screen.height, checkMask)) {
			/* check tag */
			if(treatType == "TreeHugger") {
				if(hit.collider.gameObject.CompareTag("Tree") || hit.collider.gameObject.CompareTag("TreeOverlap")) {
					connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
					
					float colliderPerpendicular = connectionCollider.colliderPerpendicular;
					float colliderSize = connectionCollider.colliderSize;
					
					if(connectSize <= colliderSize) {
						float angleDifference = Mathf.Abs(colliderPerpendicular - connectAngle);
						// The difference is wrapped into 0 to 180. Example: 350 and 10 give 340,
						// which becomes 20.
						if(angleDifference > 180.0f) {
							angleDifference = 360.0f - angleDifference;
						}
						
						if(angleDifference < perpendicularThreshold) {
							canAttach = true;
							huggerAngle = connectionCollider.colliderPerpendicular;
							CheckExistingConnections();
						} else {
							canAttach = false;
						}
					} else {
						canAttach = false;
					}
				} else {
					canAttach = false;
				}
				
				/* but because the tree is in two pieces (SpriteSliced), the raycast MIGHT actually be between the two meshes. 
				 * if that is the case, we need to recheck a raycast at the same positionbut at a different depth, because the colliders 
				 * overlap. if so, we need to re-raycast with the same position value but a higher z depth to get the trunk collider (tag = Tree).
				 * The bounds of the collider encompasses the visual offset of the Sprite animation (~100px shift right) */
				if(!canAttach) {
					if(hit.collider.gameObject.CompareTag("TreeOverlap")) {
						// Stepping 0.1 past the first hit point starts the second ray behind the
						// overlap collider.
						Vector3 newPosition = new Vector3(parentConnector.transform.position.x, parentConnector.transform.position.y, hit.point.z + 0.1f);
						
						if(Physics.Raycast(newPosition, fwd, out hit, 500.0f, checkMask)) { /* the hit point of the first raycast will be within the tree mesh, either top or bottom */
							if(hit.collider.gameObject.CompareTag("Tree")) {
								connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
								
								float colliderPerpendicular = connectionCollider.colliderPerpendicular;
								float colliderSize = connectionCollider.colliderSize;
								
								if(connectSize <= colliderSize) {
									float angleDifference = Mathf.Abs(colliderPerpendicular - connectAngle);
									if(angleDifference > 180.0f) {
										angleDifference = 360.0f - angleDifference;
									}
									
									if(angleDifference < perpendicularThreshold) {
										canAttach = true;
										huggerAngle = connectionCollider.colliderPerpendicular;
										CheckExistingConnections();
									} else {
										canAttach = false;
									}
								} else {
									canAttach = false;
								}
							}
						}
					}
				}
				
			} else if(treatType == "TreeSitter") {
				if(hit.collider.gameObject.CompareTag("Tree") || hit.collider.gameObject.CompareTag("TreeOverlap")) {
					connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
					
					float colliderPerpendicular = connectionCollider.colliderPerpendicular;
					
					// Sitters attach to the trunk only where its perpendicular is more than 120
					// degrees away from 0.
					if(Mathf.Abs(colliderPerpendicular) > 120.0f) {
						canAttach = true;
						CheckExistingConnections();
					} else {
						canAttach = false;
					}
				} else if(hit.collider.gameObject.CompareTag("ConnectColliderBody")) {
					connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
					
					int colliderAngle = connectionCollider.colliderAngle;
					float colliderSize = connectionCollider.colliderSize;
					float angle = Mathf.Abs(colliderAngle);					

					// Branch bodies accept a sitter only when the branch angle is strictly between
					// 22 and 158 degrees either way.
					if(connectSize <= colliderSize && angle > 22 && angle < 158) {
						canAttach = true;
						CheckExistingConnections();
					} else {
						canAttach = false;
					}					
				} else if(hit.collider.gameObject.CompareTag("ConnectColliderEnd")) {
					connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
					
					int colliderAngle = connectionCollider.colliderAngle;
					float colliderSize = connectionCollider.colliderSize;
					
					if(connectSize <= colliderSize && Mathf.Abs(colliderAngle) > 22) {
						canAttach = true;
						CheckExistingConnections();
					} else {
						canAttach = false;
					}
				} else {
					canAttach = false;
				}
				
			} else if(treatType == "Nest") {
				if(hit.collider.gameObject.CompareTag("Tree") || hit.collider.gameObject.CompareTag("TreeOverlap")) {
					connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
					
					float colliderPerpendicular = connectionCollider.colliderPerpendicular;
					
					if(Mathf.Abs(colliderPerpendicular) > 135.0f) {
						canAttach = true;
						CheckExistingConnections();
					} else {
						canAttach = false;
					}
				} else if(hit.collider.gameObject.CompareTag("ConnectColliderEnd")) {
					connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
					
					float colliderSize = connectionCollider.colliderSize;
					
					if(connectSize <= colliderSize) {
						canAttach = true;
						CheckExistingConnections();
					} else {
						canAttach = false;
					}
				} else {
					canAttach = false;
				}
				
			} else if(treatType == "BeeHive") {
				if(hit.collider.gameObject.CompareTag("Tree") || hit.collider.gameObject.CompareTag("TreeOverlap")) {
					connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();

					canAttach = true;
					CheckExistingConnections();
					
				} else if(hit.collider.gameObject.CompareTag("ConnectColliderEnd")) {
					connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
					
					int colliderAngle = connectionCollider.colliderAngle;
					float colliderSize = connectionCollider.colliderSize;
					
					if(connectSize <= colliderSize && Mathf.Abs(colliderAngle) < 150) {
						canAttach = true;
						CheckExistingConnections();
					} else {
						canAttach = false;
					}
				} else {
					canAttach = false;
				}
				
			} else if(treatType == "Butterfly") {
				if(hit.collider.gameObject.CompareTag("Flower")) {
					// Butterflies never go through CheckExistingConnections, so several may share
					// one flower spot.
					canAttach = true;
				}
			} else {
				Debug.Log("no valid treatType specified!");
			}
			
		} else {
			canAttach = false;
		}
		
		// Each valid frame records the spot and resets the timer for the drop grace in On_DragEnd.
		if(canAttach == true) {
			positionPrev = new Vector2(transform.position.x, transform.position.y);
			connectionTimer = 0.0f;
		}
	}
	
	
	/* we need to check if the connection doesn't actually already exist on top of another, in which case we do not want to connect! */
	private void CheckExistingConnections() {
		// Attachment fails when the connector lies within range of any earlier treat's connection
		// point. The arrays for X and Y are read with one shared count, so they must be the same
		// length.
		canAttach = true;
		int count = ManagerValues.connectionsTreatsX.Length;
		for(int i = 0; i < count; i++) {
			Vector2 newConnection = new Vector2(parentConnector.transform.position.x, parentConnector.transform.position.y);
			Vector2 oldConnection = new Vector2(ManagerValues.connectionsTreatsX[i], ManagerValues.connectionsTreatsY[i]);
			
			float distance = Mathf.Abs(Vector2.Distance(newConnection, oldConnection));
			
			if(distance < range) {
				canAttach = false;
				break;
			}
		}
	}
	
	
	private void UpdateIndicator() {
		ManagerIndicator.positioner.transform.position = new Vector3(	parentConnector.transform.position.x, 
		                                                             	parentConnector.transform.position.y, 
		                                                             	ManagerIndicator.positioner.transform.position.z);
		IndicatorAlpha();
	}
	
	
	protected void IndicatorAlpha(bool justAttached = false) {
		Color tempVisual = ManagerIndicator.visual.renderer.material.GetColor("_TintColor");
		if(justAttached) {
			ManagerValues.indicatorAlpha = 0.0f;
		} else if(canAttach) {
			if(ManagerValues.indicatorAlpha < 1) {
				// The indicator fades at 6 per second, so a full fade takes about 1/6 of a second.
				// Its alpha can overshoot 0 or 1 by up to one frame's step.
				ManagerValues.indicatorAlpha += 6 * Time.deltaTime;
			}
		} else { 
			if(ManagerValues.indicatorAlpha > 0) {
				ManagerValues.indicatorAlpha -= 6 * Time.deltaTime;
			}
		}
		tempVisual.a = ManagerValues.indicatorAlpha;
		ManagerIndicator.visual.renderer.material.SetColor("_TintColor", tempVisual);
	}
	
	
	private void UpdateShadows() {
		Color tempVisual = shadows.renderer.material.GetColor("_TintColor");
		if(shadowsVisible) {
			if(!finishAdjustingShadows) {
				if(shadowsAlpha < shadowAlignmentAlpha) {
					shadowsAlpha += 1.0f * Time.deltaTime;
				}
			} else {
				// After attaching, shadows settle toward 0.5 in fixed steps of 0.0085 per
				// FixedUpdate and stop within 0.01 of it. The stop band is wider than one step, so
				// it cannot be skipped.
				if(shadowsAlpha < 0.51f && shadowsAlpha > 0.49f) {
					finishAdjustingShadows = false;
				} else if(shadowsAlpha < 0.5f) {
					shadowsAlpha += 0.0085f;
				} else {
					shadowsAlpha -= 0.0085f;
				}
			}
		} else { 
			if(shadowsAlpha > 0) {
				shadowsAlpha -= 1.0f * Time.deltaTime;
			} 
		}
		tempVisual.a = shadowsAlpha;
		shadows.renderer.material.SetColor("_TintColor", tempVisual);
	}
	
	
	public virtual void Attach() {
		// The tag that was saved before CurrentPiece was set is put back, so the placed piece no
		// longer counts as current.
		gameObject.tag = startTag;
		done = attached = true;
		canAttach = isCurrentPiece = false;
		collider.enabled = true;
		
		parentConnector.SetActive(false);
		outline.SetActive(false);
		
		IndicatorAlpha(true);
		
		ManagerEvents.ReturnParticles();
		
		// Placed pieces leave the queue, so they stop following slides and handedness changes.
		ManagerEvents.onSlideDown -= OnSlideDown;
		ManagerEvents.onSwitchHandedness -= SwitchHandedness;
		
		float zOffset = ManagerValues.treatsZaxis + ManagerValues.placementTreatOffset;
		transform.position = new Vector3(transform.position.x, transform.position.y, zOffset);
		
		/* some birds rotate: branch tree_huggers (they rotate to align [perpendicular] with the branch they are being attached to) */
		if(treatType == "TreeHugger") {
			StartCoroutine("RotateBird");
		}
		
		if(shadows) { 
			MoveLightColliders();
			haveBranchesCheckShadows = true;
			// Shadowed treats delay TreatPlaced and SlideDown to FixedUpdate through these flags.
			finishAdjustingShadows = true;

		} else {			
			ManagerValues.TreatPlaced(	parentConnector.transform.position.x, 
			                         	parentConnector.transform.position.y, 
			                         	transform.position.x,
			 							false);

			
			ManagerEvents.onSlideDown -= OnSlideDown;
			ManagerEvents.SlideDown();
		}
		
		if(attachParent) {
			transform.parent = attachParent.transform; /* keep it with the tree */
		}
		
		StartCoroutine("TurnOffLightColliders");

		if(sphereCol != null && useMobile) {
			// A placed treat keeps three quarters of its touch radius, about 0.94 of the base after
			// the 1.25 touch enlargement from Start, as in the butterfly's Attach.
			sphereCol.radius *= 0.75f;
		}

		if(sparkles) {
			if(useMobile) {
				sparkles.Stop();
			}
		}
	}
	
	
	private IEnumerator RotateBird() {
		float step = 0.0f;
		float rotateTime = 0.05f;
		
		float smoothStep = 0.0f;
		float lastStep = 0.0f;
		
		// The angle is normalized to 0 to 360 so the nearest turn can be chosen.
		while(huggerAngle > 360){
			huggerAngle = huggerAngle - 360;
		}
		while(huggerAngle < 0){
			huggerAngle = huggerAngle + 360;
		}
		
		float rotateAmount;
		if(huggerAngle < 180.0f) {
			// The turn lines the bird up with the perpendicular by the shortest way. Example: 200
			// degrees gives -70 and 100 gives 10.
			rotateAmount = huggerAngle - 90;
		} else {
			rotateAmount = huggerAngle - 270;
		}
		// The added time is up to 0.1 seconds for a 90-degree turn, so larger turns swing longer.
		float maxTimeAddition = 0.1f * Mathf.Abs(rotateAmount) / 90;
		rotateTime += maxTimeAddition;
		float rate = 1.0f / rotateTime;
		
		while(step < 1.0f){
			step += Time.deltaTime * rate;
			
			smoothStep = Mathf.SmoothStep(0.0f, 1.0f, step);
			// Only the change in eased progress is applied each frame, so the steps add up to
			// rotateAmount.
			transform.RotateAround(parentConnector.transform.position, zAxis, rotateAmount * (smoothStep - lastStep));
			lastStep = smoothStep;
			
			yield return 0;
		}
		
		/* in the event that we break out of the loop above, we set the final position and rotation */
		if(step > 1.0f){
			transform.RotateAround(parentConnector.transform.position, zAxis, rotateAmount * (1.0f - lastStep));
		}
	}
	

	private void MoveLightColliders() {
		int count = lightColliders.Length;
		for(int i = 0; i < count; i++) {
			// Light colliders are moved onto the plant depth so the shadow check in TreatPlaced
			// can find them. TurnOffLightColliders turns them off a second later.
			lightColliders[i].transform.position = new Vector3(	lightColliders[i].transform.position.x, 
			                                                   	lightColliders[i].transform.position.y, 
			                                           			ManagerValues.plantZaxis);
		}
	}
	
	
	public virtual void SetGroupAlpha(float AlphaLevel) {
		alphaLevel = AlphaLevel;
		// Once the tree is finished, alpha is recorded but no longer applied to the materials.
		if(!ManagerValues.treeFinished) {
			Color tempColor;
			
			tempColor = visual.renderer.material.GetColor("_TintColor");
			tempColor.a = AlphaLevel;
			visual.renderer.material.SetColor("_TintColor", tempColor);
			
			tempColor = outline.renderer.material.GetColor("_TintColor");
			tempColor.a = AlphaLevel;
			outline.renderer.material.SetColor("_TintColor", tempColor);
		}
	}
	
	
	private void ReturnHome(bool hasBeenDragged = true) {
		
		if(hasBeenDragged && !ManagerValues.soundsMuted) {
			AudioController.Play("Slidewhistle");
		}

		collider.enabled = false;
		parentConnector.SetActive(false);
		shadowsVisible = isCurrentPiece = false;
		// This mixes a local x with a world y. ReturnUpdate writes both back to localPosition.
		releasePosition = new Vector2(transform.localPosition.x, transform.position.y);
		
		/* turn off trail */
		ManagerEvents.ReturnParticles();
		ManagerValues.indicatorAlpha = 0.0f;
		canAttach = false;
			
		float returnTimeMultiplier;
		
		if(hasBeenDragged) {
			/* different return times for different positions in the que (base speed is for que position 2) */
			float distance = Vector2.Distance(iconPosition, releasePosition);
			// Far releases return more slowly. Example: 384 units on a 768-wide screen gives 1 +
			// 0.5 * 0.75 = 1.375, so the return takes about 0.69 seconds.
			returnTimeMultiplier = 1 + (distance / Screen.width * 0.75f);
			/* 	test screen width= 768, og: 	1 + (distance / Screen.width   ) --> too fast
			 * 	test screen width = 768, new: 	1 + (distance / Screen.width * 0.75) --> better */
		} else {
			// An undragged tap returns in 0.375 seconds.
			returnTimeMultiplier = 0.75f; /* make the max value 0.25 (update != 1) */
		}
		
		iTween.ValueTo(gameObject, iTween.Hash(	
		                                       "from", 0, 
		                                       "to", 1, 
		                                       "easeType", "easeOutCubic", 
		                                       "time", returnTime * returnTimeMultiplier, 
		                                       "onupdate", "ReturnUpdate", 
		                                       "oncomplete", "SetScaleable"));		
	}
	
	
	private void ReturnUpdate(float Percentage) {	
		// Both scale and position ease from their release values at 0 to their icon values at 1.
		transform.localScale = new Vector3(	iconScale.x + ((dragScale.x - iconScale.x) * (1.0f - Percentage)), 
		                                   	iconScale.y + ((dragScale.y - iconScale.y) * (1.0f - Percentage)), 
		                                   	transform.localScale.z);
		
		transform.localPosition = new Vector3(	iconPosition.x + ((releasePosition.x - iconPosition.x) * (1.0f - Percentage)), 
		                                      	iconPosition.y + ((releasePosition.y - iconPosition.y) * (1.0f - Percentage)), 
		                                      	transform.position.z);
	}
	
	
	protected void OnSlideDown() {
		float alphaTarget = alphaLevel;
		// The targets move one step toward the front. A piece at position 4 takes position 3's
		// alpha, and so on, and everything else takes the front alpha of 0.5.
		if(quePosition == 4) {
			alphaTarget = que3Alpha;
		} else if(quePosition == 3) {
			alphaTarget = que2Alpha;
		} else {
			alphaTarget = que1Alpha;
		}

		iTween.ValueTo(gameObject, iTween.Hash(	"from", alphaLevel, 
		                                       	"to", alphaTarget,
		                                       	"easeType", "linear",
		                                       	"time", slideTime,
		                                       	"onupdate", "SetGroupAlpha"));

		/* we need the attached plant and all birds that are out of the frame to slide down */
		if(quePosition == 2) {
			
			/* currentPosition.x and .y MUST be set to whatever they may have been dragged to, but .x and .y CAN be 0 and ManagerBranches.iconYScaled! */
			iconPosition = new Vector3(iconPosition.x, iconPosition.y, ManagerBranches.createZ + queOffset);
			
			/* <--- using "islocal" is the same as setting (gameObject.transform.localPosition = hash values here!) */
			iTween.MoveTo(gameObject, iTween.Hash(	"name", "iTweenSlideDown", "position", iconPosition, "islocal", true, 
			                                      	"easeType", "easeInOutQuad", 
			                                      	"time", slideTime, 
			                                      	"loopType", "none"));
		} else {
			/* move back by the offset difference, but you must do it after the loop above has finished with it */
			iTween.MoveBy(gameObject, iTween.Hash(	"y", -ManagerBranches.createGapScaled, 
			                                      	"easeType", "easeInOutQuad", 
			                                      	"time", slideTime, 
			                                      	"loopType", "none", 
			                                      	"onComplete", "DoneSliding", 
			                                      	"onCompleteTarget", gameObject));
		}
		// The position is decremented after the tweens start, so the checks above use the old
		// slot.
		quePosition--;
		
		if(quePosition == 1) {
			isCurrentPiece = true;
			collider.enabled = true;
			
			// The original tag is kept so Attach can restore it.
			startTag = gameObject.tag;
			
			/* If tags are used to determine what kind of piece something is, i.e. "CurrentPiece," there is a potential flaw: 
			 * .............. if the player drags a bird outside the frame and sends it back to the que, the tag will have changed.
			 * .............. If the player then opens the scene again (same scene instance, simple opening), they won't be able to 
			 * .............. win anymore because there are no tags attached (aka CurrentPiece). The ManagerControlSuccess Failsafe 
			 * .............. doesn't execute, because their IS a CurrentPiece in the scene */
			gameObject.tag = "CurrentPiece";
		}
		birdDelay = slideTime;
	}
	
	
	private void DoneSliding() {
	}
	
	
	private void DoneSlidingOffscreen() {
		gameObject.SetActive(false);
	}
			
	
	private void SetScaleable() {
		ManagerValues.branchSelected = false;
		collider.enabled = true;
		isCurrentPiece = true;
		
		if(sparkles) {
			if(useMobile) {
				sparkles.Stop();
			}
		}
	}
	
	
	private IEnumerator TurnOffLightColliders() {
		yield return new WaitForSeconds(1.0f);
		
		int count = lightColliders.Length;
		for(int i = 0; i < count; i++) {
			lightColliders[i].SetActive(false);	
		}
	}
	
	
	private void SetQuePosition(int QuePosition) {
		collider.enabled = false;
		quePosition = QuePosition;
		if(QuePosition == 1) {
			isCurrentPiece = true;
			collider.enabled = true;
						
			startTag = gameObject.tag;
			
			/* If tags are used to determine what kind of piece something is, i.e. "CurrentPiece," there is a potential flaw: 
			 * .............. if the player drags a bird outside the frame and sends it back to the que, the tag will have changed.
			 * .............. If the player then opens the scene again (same scene instance, simple opening), they won't be able to 
			 * .............. win anymore because there are no tags attached (aka CurrentPiece). The ManagerControlSuccess Failsafe 
			 * .............. doesn't execute, because their IS a CurrentPiece in the scene */
			gameObject.tag = "CurrentPiece";
						
			// The front piece snaps to the icon row and creation depth, keeping its current x.
			transform.position = iconPosition = new Vector3(	transform.position.x, 
			                                                	ManagerBranches.iconYScaled, 
			                                                	ManagerBranches.createZ);
		}
		else if(QuePosition == 2) {
			/* we don't have to set position to 1st in que, because it's already there */
			SetGroupAlpha(que2Alpha);
		}
		else if(QuePosition == 3) {
			SetGroupAlpha(que3Alpha);
		}
		else if(QuePosition == 4) {
			// que4Alpha is never assigned, so position 4 stays at 0 alpha, offscreen.
			SetGroupAlpha(que4Alpha);
		}
		else {
			print("invalid que position!");
		}
	}
	
	
	protected virtual void SwitchHandedness() {
		if(!hidden) {
			float targetX = rightHandedX;
			if(!ManagerValues.rightHanded) {
				targetX *= -1;
			}
			iTween.MoveTo(gameObject, iTween.Hash(	"x", targetX, 
			                                      	"easeType", "easeOutSine", 
			                                      	"time", ManagerValues.switchHandednessTime, 
			                                      	"islocal", true, 
			                                      	"loopType", "none"));
			
			// The stored home x follows the switch so later returns go to the new side.
			iconPosition = new Vector3(targetX, iconPosition.y, iconPosition.z);
		}
	}	
}
