/*
 * Runs one draggable tree piece from its queue slot through dragging to attachment or return. The
 * piece waits in slots 2–4, and each ManagerEvents slide-down moves it one slot closer. At slot 1
 * it becomes the current piece and follows EasyTouch touches and drags. Each physics step,
 * CheckAttach raycasts from the parent connector into the tree colliders to set canAttach, and
 * UpdateIndicator and UpdateShadows show the result. On release the piece either attaches, which
 * fixes its depth, starts its shadows and glow, scores its leaves and enables its own connect
 * colliders, or tweens back to its icon slot. All coordination goes through static ManagerValues,
 * ManagerBranches and ManagerEvents state.
 */
using UnityEngine;
using System.Collections;

public class BranchAttach : GamePieceAttach
{
	// 5/30/23 - for restoring piece to proper location after app goes into background
	private bool returnHomeOnStartup = false;

	// prefab setup fields
	public GameObject branch;
	public Material matBranch;
	public GameObject parentConnector;
	public GameObject outline;
	public GameObject shadows;
	public GameObject shadowsQueue;
	public GameObject glow;
	/// <summary>
	/// Last alpha written by SetGlowAlpha or SetGroupAlpha. OnSlideDown starts its queue fade from
	/// this value.
	/// </summary>
	protected float alphaLevel;
	public Material matShadows;
	public ParticleSystem sparkles; // 4/26/23 - btn press booster particles

	/// <summary>
	/// Added to ManagerBranches.queLeafCount in Start. If Attach applies a multiplier, this amount
	/// is swapped for numLeaves times limbLengthMultiplier.
	/// </summary>
	public int numLeaves;
	/// <summary>
	/// Each entry needs a ConnectionColliders component, because FlipManually and Attach read it.
	/// All entries stay inactive until Attach, which lets later pieces attach onto this one.
	/// </summary>
	public GameObject[] connectColliders;
	public GameObject[] lightColliders;

	// 5/3/23 - flower petals on github version
	public GameObject treeFlowersTier1;
	public GameObject[] visualsTier1;
	public GameObject treeFlowersTier2;
	public GameObject[] visualsTier2;

	// flags
	public bool isCurrentPiece = false;

	// other fields
	public int connectAngle;
	public float connectSize;
	public float iconScaleFactor;
	public string branchType;
	protected ConnectionColliders connectionCollider;
	protected Vector2 deltaPosition; // 5/1/23 - needed for iPhone fix
	/// <summary>
	/// Target alphas per queue slot. SetQuePosition applies que2–que4 directly, and OnSlideDown
	/// fades a piece to the alpha of the slot it is moving into.
	/// </summary>
	protected float que1Alpha = 0.5f;
	protected float que2Alpha = 0.08f;
	protected float que3Alpha = 0.07f;
	protected float que4Alpha = 0.06f;

	protected Vector3 touchTransformPosition;
	protected Vector3 iconPosition;
	protected Vector3 dragScale;
	protected Vector3 iconScale;
	protected bool flipped = false;
	protected bool canAttach = false;
	protected bool attached = false;

	protected float shadowsAlpha;
	protected float shadowsQueueAlpha;
	protected float shadowsQueueStep = 0.01f;
	protected float shadowsQueueAlignmentAlpha = 0.93f;
	protected bool haveBranchesCheckShadows = false;
	protected bool slideDownNextCycle = false;
	protected float shadowsStep;
	protected float shadowsFinishAlpha;
	protected bool shadowsVisible = false;
	protected bool finishAdjustingShadows = false;
	protected bool doneAdjustingShadows = false; 

	protected bool done = false;
	protected bool hidden = false;

	protected Color indicatorColor;
	protected Color indicatorBackFaceColor;
	protected Color indicatorFrontFaceColor;

	protected bool currentlyTouched = false;
	protected bool currentlyDragged = false;

	/// <summary>
	/// 1 means the current, draggable piece and 2–4 mean waiting pieces. Set by SetQuePosition and
	/// decremented by OnSlideDown.
	/// </summary>
	protected int quePosition;

	protected bool isEndPoint = false;
	protected float endPointX;
	protected float endPointY;

	protected float slideTime = 0.75f;
	protected float offscreenSlideTime = 1.0f;

	/// <summary>
	/// Degrees. Start derives perpendicularThreshold as 90 - 26 = 64, the limit used against
	/// perpendicular tree colliders.
	/// </summary>
	protected int connectThreshold = 26;
	protected int perpendicularThreshold;
	
	/// <summary>
	/// Radius in CheckExistingConnections within which an existing connection at a similar angle
	/// blocks attaching. Awake adjusts it by branch type and screen scale.
	/// </summary>
	protected float range = 20f;

	protected int reverseAngle;

	protected float rangeAdjustLimb = 6f;
	protected float rangeAdjustStick = -8f;

	protected float scaleFactor;
	/// <summary>
	/// Reference height for scaleFactor: a 900-pixel-high screen gives 1.5, and every scaled
	/// distance grows by that factor.
	/// </summary>
	protected float originalScreenHeight = 600f; // iPhone4S

	// timer when people drag and attach
	protected Vector2 positionPrev;
	/// <summary>
	/// Grace window in seconds. CheckAttach zeroes connectionTimer whenever attaching is possible,
	/// so a release within this time near positionPrev still attaches.
	/// </summary>
	protected float connectionWait = 0.25f; // 5/7/13 changed wait time so people can retry connections
	protected float connectionTimer = 0f; 
	protected float connectionRange = 26f;  // 5/1/13 changed connect range for small penalty
											// for attaching when returning branches

	protected float returnTime = 0.5f;
	protected Vector2 releasePosition;
	
	// 5/5/23 - tutorial needs
	protected bool showTut02 = false;
	protected bool hiddenTut02 = false;
	protected bool showTut05 = false;
	protected bool hiddenTut05 = false;
	protected bool showTut06 = false;
	protected bool hiddenTut06 = false;
	protected bool tut05finished = false;
	/// <summary>
	/// Sideways distance used to park tutorial pieces offscreen. Awake multiplies it by
	/// scaleFactor.
	/// </summary>
	protected float hideOffsetX = 300f;
	protected float birdDelay; 

	// 4/24/23 - idea to differentiate branch grade by length of run
	protected float limbLengthAttach;
	protected float limbLengthMultiplier;
	protected bool useLeafMultiplier;

	protected float xPositionMultiplierMax = 1.25f;
	protected float yPositionMultiplier;
	protected float yNominal;
	protected float yScreenTop;
	protected float yScreenBottom;
	protected float xPositionMultiplier;
	protected float xScreenEdge;
	/// <summary>
	/// On mobile builds the held piece is pushed sideways by this amount, scaled in Start, so it is
	/// not hidden under the finger. mobileOffsetMultiplier enlarges it for some hand and flip
	/// combinations, as chosen in On_TouchStart.
	/// </summary>
	protected float mobileOffsetNominal = 120f;
	protected float mobileOffsetMultiplier = 1.35f;
	protected float mobileOffsetTotal;
	protected float mobileOffsetCurrent;
	protected bool useMobile = false;
	protected Vector3 deltaPositionStart;
	private SphereCollider sphereCol; // used to set collider radius based on iOS vs. Android vs PC

	// booster particles
	protected Vector2 mousePositionPrev;
	protected float emissionRateMin = 10f;
	protected float emissionRateMax = 360f;
	/// <summary>
	/// Drag speed in units per second that maps to the full emission rate. Start scales it by
	/// scaleFactor.
	/// </summary>
	protected float unitsRateMax = 7000f; // matches slowdown limit in ManagerEvents

	protected string startTag;
	protected float rightHandedX;

	/// <summary>
	/// Finger index of the touch holding this piece, or -10 when none does. On_Drag only moves the
	/// piece for this finger.
	/// </summary>
	protected int index = -10;


	#region easy touch handlers
	/// <summary>
	/// BirdTouched is subscribed only if the tutorial flag is set when the component is enabled.
	/// UnsubscribeEvent removes it either way, which does nothing if it was never added.
	/// </summary>
	void OnEnable()
	{
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_TouchUp += On_TouchUp;
		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_DragEnd += On_DragEnd;
		EasyTouch.On_Cancel += On_Cancel; // 5/30/23 - for restoring piece to proper location after app goes into background
		ManagerEvents.onSlideDown += OnSlideDown;						
		ManagerEvents.onScrollingStarted += ScrollingStarted; // 5/3/23: tutorial hook
		ManagerEvents.onSwitchHandedness += SwitchHandedness; // 5/5/23 - for slide on/off in tutorial
		if (ManagerValues.showTut06)
		{
			ManagerEvents.onBirdTouched += BirdTouched;
		}
	}

	void OnDisable()
	{
		UnsubscribeEvent();	
	}

	void OnDestroy()
	{
		UnsubscribeEvent();
	}

	/// <summary>
	/// Runs from both OnDisable and OnDestroy. Removing a C# delegate handler that is not
	/// subscribed has no effect, so a second call is harmless.
	/// </summary>
	protected void UnsubscribeEvent()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_DragEnd -= On_DragEnd;
		EasyTouch.On_Cancel -= On_Cancel; // 5/30/23 - for restoring piece to proper location after app goes into background
		ManagerEvents.onBirdTouched -= BirdTouched;
		ManagerEvents.onSlideDown -= OnSlideDown;
		ManagerEvents.onScrollingStarted -= ScrollingStarted;
		ManagerEvents.onSwitchHandedness -= SwitchHandedness;
	}
	#endregion


	/// <summary>
	/// Ranges are adjusted by type and then scaled. For a stick on a 900-pixel-high screen: (20 -
	/// 8) * 1.5 = 18. connectionRange becomes 26 * 1.5 = 39.
	/// </summary>
	public virtual void Awake()
	{
		if (branchType == "limb")
		{
			range += rangeAdjustLimb;
		}
		else if (branchType == "stick")
		{
			range += rangeAdjustStick;
		}

		scaleFactor = (Screen.height / originalScreenHeight) * 1.0f;

		range *= scaleFactor;
		connectionRange *= scaleFactor;
		hideOffsetX *= scaleFactor;

		shadowsStep = shadowsFinishAlpha / (shadowsQueueAlignmentAlpha / shadowsQueueStep);
		// On GameLevel01 the first two placements, while numBranchesAdded is 0 or 1, skip the leaf
		// multiplier and the glow in Attach.
		if (Application.loadedLevelName == "GameLevel01" && ManagerValues.numBranchesAdded <= 1)
		{
			useLeafMultiplier = false;
		}
		else
		{
			useLeafMultiplier = true;
		}
		
		if (glow)
		{
			SetGlowAlpha(0f); // 4/22/23 - for older Mac PC testing
			glow.SetActive(false);
		}
		
		birdDelay = slideTime;
	}

	// Use this for initialization
	void Start()
	{
		// Counted at creation, so queued but unplaced pieces are already in the leaf total. Attach
		// corrects the total if a multiplier applies.
		ManagerBranches.queLeafCount += numLeaves; 

		done = hidden = currentlyTouched = finishAdjustingShadows = doneAdjustingShadows = false; //4/29/23 moved from Awake to Start so it gets set before turning back on

		perpendicularThreshold = 90 - connectThreshold;

		// Home slot of the piece. ReturnHome, ReturnUpdate and the drag z coordinate depend on it,
		// and SetQuePosition and SwitchHandedness update it.
		iconPosition = new Vector3(transform.localPosition.x, ManagerBranches.iconYScaled, ManagerBranches.createZ);

		dragScale = new Vector3(1f, 1f, 1f);
		iconScale = new Vector3(iconScaleFactor, iconScaleFactor, 1f);
		transform.localScale = iconScale;
		rightHandedX = Mathf.Abs(transform.localPosition.x);

		// Opposite direction of connectAngle, kept within ±180: 30 gives -150 and -45 gives 135.
		// Body and end-point checks in CheckAttach use it.
		if (connectAngle >= 0)
		{
			reverseAngle = connectAngle - 180;
		}
		else
		{
			reverseAngle = connectAngle + 180;
		}

		// 3/31/23: Set shadows transparent to start.
		if (shadows)
		{
			// The authored shadow alpha becomes shadowsFinishAlpha, the target of the finishing
			// fade in UpdateShadows. The shadow then starts fully transparent with its renderer
			// off until Attach.
			Color color = shadows.renderer.material.GetColor("_TintColor");
			shadowsFinishAlpha = color.a;
			color.a = 0f;
			shadows.renderer.material.SetColor("_TintColor", color);
			shadows.renderer.enabled = false;

			color = shadowsQueue.renderer.material.GetColor("_TintColor");
			color.a = 0f;
			shadowsQueue.renderer.material.SetColor("_TintColor", color);
		}

		parentConnector.SetActive(false);

		// Starting the timer at connectionWait means no grace snap can happen before CheckAttach
		// has once found a valid spot.
		connectionTimer = connectionWait;

		foreach (GameObject colliderObj in connectColliders)
		{
			colliderObj.SetActive(false);
		}
		foreach (GameObject colliderObj in lightColliders)
		{
			colliderObj.SetActive(false);
		}

		// 5/3/23 - flower petals on github version
		if (treeFlowersTier1)
		{
			if (ManagerValues.showTreeFlowersTier1)
			{
				treeFlowersTier1.SetActive(true);
				foreach (GameObject childObj in visualsTier1)
				{
					// Scales x and y of each petal's parent by scaleFactor and keeps z, so petals
					// line up with the scaled branch.
					childObj.transform.parent.localPosition = Vector3.Scale(childObj.transform.parent.localPosition, new Vector3(scaleFactor, scaleFactor, 1f));
				}
			}
			else
			{
				treeFlowersTier1.SetActive(false);
			}
		}
		
		if (treeFlowersTier2)
		{
			if (ManagerValues.showTreeFlowersTier2)
			{
				treeFlowersTier2.SetActive(true);
				foreach (GameObject childObj in visualsTier2)
				{
					childObj.transform.parent.localPosition = Vector3.Scale(childObj.transform.parent.localPosition, new Vector3(scaleFactor, scaleFactor, 1f));
				}
			}
			else
			{
				treeFlowersTier2.SetActive(false);
			}
		}

		// hiding first five on tutorial until needed (05/07/23)
		showTut02 = ManagerValues.showTut02;
		showTut05 = ManagerValues.showTut05;
		showTut06 = ManagerValues.showTut06;
		// Only the first set flag, in the order 02, 05, 06, hides the piece. Hidden pieces shift
		// by hideOffsetX: to the right when right-handed, to the left otherwise. Update and
		// BirdTouched later slide them back with the opposite sign.
		if (showTut02)
		{
			hiddenTut02 = true;
			hiddenTut05 = false;
			hiddenTut06 = false;
		}
		else if (showTut05)
		{
			hiddenTut02 = false;
			hiddenTut05 = true;
			hiddenTut06 = false;
		}
		else if (showTut06)
		{
			hiddenTut02 = false;
			hiddenTut05 = false;
			hiddenTut06 = true;
		}
		if (hiddenTut02 || hiddenTut05 || hiddenTut06)
		{
			float xCoord = hideOffsetX;
			if (!ManagerValues.rightHanded)
			{
				xCoord *= -1f;
			}
			// 5/12/23 - make sure this gets moved
			transform.position = new Vector3(transform.position.x + xCoord, transform.position.y, transform.position.z);
		}

		// 5/1/23 - special iPhone build settings
		if (ManagerValues.build == ManagerValues.BuildType.Android || ManagerValues.build == ManagerValues.BuildType.IPhone)
		{
			mobileOffsetNominal *= scaleFactor;
			useMobile = true;
			connectionRange *= 1.05f;
		}
		else
		{
			mobileOffsetTotal = 0f;
		}
		
		// 5/24/23 - different mobile collider sizes based on platform
		sphereCol = (SphereCollider)GetComponent(typeof(SphereCollider));
		if (sphereCol != null)
		{
			// Radius is scaled, then enlarged for touch or shrunk for pointer input. A radius of
			// 40 at scale 1 becomes 50 on mobile and 31.25 on desktop.
			sphereCol.radius *= scaleFactor;
			if (useMobile)
			{
				sphereCol.radius *= 1.25f;
			}
			else
			{
				sphereCol.radius *= 0.78125f;
			}
		}

		// 5/1/23 - iPhone fixes
		xScreenEdge = Screen.width * 0.5f;
		yScreenTop = Screen.height * 0.5f;
		yScreenBottom = -yScreenTop;

		// 4/26/23 - branch select particles (no setColor bug on iPhone)
		if (sparkles)
		{
			// Size and gravity are scaled to the screen, and unitsRateMax grows with them so the
			// emission response stays the same. Sparkles stay stopped until a touch starts them.
			sparkles.transform.localScale = new Vector3(1.5f, 1.5f, 0.1f);
			sparkles.transform.localScale *= scaleFactor;
			sparkles.startSize *= scaleFactor;
			sparkles.gravityModifier *= scaleFactor;
			sparkles.Stop();
			unitsRateMax *= scaleFactor; 
		}
	}


	#region branch flip stuff

	/// <summary>
	/// Mirrors the whole piece across its local x axis. Visuals turn 180° about y, child positions
	/// have x negated, and each connect collider's angle and perpendicular are negated by message.
	/// connectAngle is negated too. The flipped flag later changes the mobile offset in
	/// On_TouchStart.
	/// </summary>
	private void FlipManually()
	{
		flipped = true;
		branch.transform.Rotate(0f, 180f, 0f, Space.Self);
		outline.transform.Rotate(0f, 180f, 0f, Space.Self);
		if (shadows)
		{
			shadows.transform.Rotate(0f, 180f, 0f, Space.Self);
			shadowsQueue.transform.Rotate(0f, 180f, 0f, Space.Self);
		}
		if (glow)
		{
			glow.transform.Rotate(0f, 180f, 0f, Space.Self);
		}
		// Reflecting about the normal Vector3.right negates only x: (5, 2, 0) becomes (-5, 2, 0).
		parentConnector.transform.localPosition = Vector3.Reflect(parentConnector.transform.localPosition, Vector3.right);
		// manually flip all collider spheres and change colliderAngle
		foreach (GameObject colliderObj in connectColliders)
		{
			colliderObj.transform.Rotate(0f, 180f, 0f, Space.Self);
			colliderObj.transform.localPosition = Vector3.Reflect(colliderObj.transform.localPosition, Vector3.right);

			// update the local colliderAngle variable via sendMessage (this handles interaction over on the Trees)
			connectionCollider = colliderObj.gameObject.GetComponent<ConnectionColliders>();
			float colliderAngle = connectionCollider.colliderAngle;
			colliderAngle *= -1;
			colliderObj.SendMessage("UpdateColliderAngle", colliderAngle); // This differentiates between body and end point objects
			
			float colliderPerpendicular = connectionCollider.colliderPerpendicular;
			colliderPerpendicular *= -1;
			colliderObj.SendMessage("UpdatePerpendicularColliderAngle", colliderPerpendicular); // This differentiates between body and end point objects

			bool isLocal = connectionCollider.isLocal;
			if (isLocal)
			{
				colliderObj.SendMessage("FlipLocalX");
			}
		}
		foreach (GameObject colliderObj in lightColliders)
		{
			colliderObj.transform.localPosition = Vector3.Reflect(colliderObj.transform.localPosition, Vector3.right);
		}

		connectAngle *= -1;

		// 5/3/23 - flower petals on github version
		if (treeFlowersTier1 && ManagerValues.showTreeFlowersTier1)
		{
			foreach (GameObject childObj in visualsTier1)
			{
				childObj.transform.parent.localPosition = Vector3.Reflect(childObj.transform.parent.localPosition, Vector3.right);
			}
		}
		if (treeFlowersTier2 && ManagerValues.showTreeFlowersTier2)
		{
			foreach (GameObject childObj in visualsTier2)
			{
				childObj.transform.parent.localPosition = Vector3.Reflect(childObj.transform.parent.localPosition, Vector3.right);
			}
		}
	}
	#endregion

	public virtual void Update()
	{
		// This timer runs every frame. CheckAttach resets it, and On_DragEnd compares it with
		// connectionWait.
		connectionTimer += Time.deltaTime;

		// 5/5/23 - tutorial hiding
		birdDelay -= Time.deltaTime; // will affect any branch. Is decremented here.
		// When the tutorial step ends, slides the hidden piece back by hideOffsetX toward the
		// screen. The sign is the reverse of the one used to hide it in Start. Clearing both flags
		// makes the slide happen only once.
		if ((hiddenTut02 && ManagerValues.tut02step01finished) || (hiddenTut05 && tut05finished))
		{
			float xCoord = hideOffsetX;
			if (ManagerValues.rightHanded)
			{
				xCoord *= -1f;
			}
			iTween.MoveBy(this.gameObject, iTween.Hash("x", xCoord, "easeType", "easeOutSine", "time", offscreenSlideTime, "loopType", "none"));
			hiddenTut02 = hiddenTut05 = false;
		}

		// 4/26/23 - fancier gamefeel adjustments
		if (sparkles)
		{
			if (sparkles.isPlaying)
			{
				float distance = (Vector2.Distance(transform.localPosition, mousePositionPrev));

				// emission
				float currentRatio = distance / Time.deltaTime / unitsRateMax;
				sparkles.emissionRate = ((emissionRateMax - emissionRateMin) * currentRatio) + emissionRateMin;
				if (sparkles.emissionRate > emissionRateMax)
				{
					sparkles.emissionRate = emissionRateMax;
				}
			}
			mousePositionPrev = transform.localPosition;
		}
	}


	// 5/30/23 - for restoring piece to proper location after app goes into background
	void OnApplicationFocus(bool focusStatus)
	{
		// Fires on any focus change, so leaving or returning to the app while holding the piece
		// both arrange a return home.
		if (currentlyTouched || currentlyDragged)
		{
			returnHomeOnStartup = true;
		}
	}

	// Do everything in FixedUpdate to balance pc performance (imperactible) with iPhone performance (which needs to be higher)
	void FixedUpdate()
	{
		// 5/30/23: for restoring piece to proper location after app goes into background
		if (returnHomeOnStartup)
		{
			// A percentage of 1 makes ReturnUpdate place the piece exactly at icon scale and
			// iconPosition with no tween. The piece is then current and touchable again.
			returnHomeOnStartup = false;

			currentlyDragged = currentlyTouched = false;

			isCurrentPiece = shadowsVisible = false;
			ManagerValues.branchSelected = false;
			parentConnector.SetActive(false);

			if (sparkles && useMobile)
			{
				sparkles.Stop();
				sparkles.Clear();
			}

			ReturnUpdate(1.0f); // force small straightaway

			isCurrentPiece = true;
			collider.enabled = true;
		}

		// 4/23/23 - sequencing issue with more than one glow going at once
		if (slideDownNextCycle)
		{
			slideDownNextCycle = false;
			ManagerEvents.onSlideDown -= OnSlideDown;
			if (!ManagerValues.aPlantDied)
			{
				ManagerEvents.SlideDown();
			}
		}


		// Set by Attach. The next physics step reports the placement to ManagerValues, and the
		// step after that triggers the queue slide.
		if (haveBranchesCheckShadows)
		{
			ManagerValues.BranchPlaced(parentConnector.transform.position.x, parentConnector.transform.position.y, connectAngle, numLeaves, limbLengthMultiplier, transform.position.x, transform.position.y);
			haveBranchesCheckShadows = false;
			slideDownNextCycle = true;
		}
		else
		{
			if (isCurrentPiece)
			{
				if (!ManagerValues.aPlantDied)
				{
					// While current, attach checks, indicator and shadow updates run in this order
					// every step, so the indicator and shadows reflect the canAttach value just
					// computed.
					CheckAttach();
					UpdateIndicator();
					UpdateShadows();
				}

				// 4/30/23-5/24/23: check in step so pieces get a chance to slide out on victory
				if (!done && ManagerValues.treeFinished)
				{
					// win locks in this piece - shadows can't be done
					iTween.StopByName(this.gameObject, "iTweenSlideDown");
					done = true;
					// The win exit target sits 256 units past half the screen width, mirrored for
					// left-handed play. DoneSlidingOffscreen deactivates the piece when the tween
					// ends.
					float xCoord = Screen.width * 0.5f + 256f;
					if (!ManagerValues.rightHanded)
					{
						xCoord *= -1f;
					}
					iTween.MoveTo(this.gameObject, iTween.Hash("x", xCoord, "easeType", "easeInSine", "time", offscreenSlideTime, "islocal", true, "loopType", "none", "onComplete", "DoneSlidingOffscreen", "onCompleteTarget", this.gameObject));
				}
			}
			else
			{
				// Pieces that are not current include attached pieces, whose shadow fade keeps
				// running here until it ends. After that they only react to the tree finishing or
				// to viewing the tree again, each handled once thanks to done and hidden.
				if (finishAdjustingShadows) // still adjusting shadows - return
				{
					UpdateShadows();
				}
				else
				{
					 if (!done)
					 {
						if (ManagerValues.treeFinished)
						{
							done = true;
							float xCoord = Screen.width * 0.5f + 256f;
							if (!ManagerValues.rightHanded)
							{
								xCoord *= -1f;
							}
							iTween.MoveTo(this.gameObject, iTween.Hash("x", xCoord, "easeType", "easeInSine", "time", offscreenSlideTime, "islocal", true, "loopType", "none", "onComplete", "DoneSlidingOffscreen", "onCompleteTarget", this.gameObject));
						}
						else if (ManagerValues.viewTreeAgain)
						{
							if (!hidden)
							{
								hidden = true;
								gameObject.SetActive(false);
							}
						}
					 }
				}
			}
		}
	}

	#region game pieces use easy touch
	// Here we want to set flag for getting current piece @ isCurrentPiece
	// Also, to enable dragging /attaching

	// 5/5/23 - changed from queueOne to isCurrentPiece
	void On_TouchStart(Gesture gesture)
	{
		// Only the current piece reacts, and only while unpaused. Its collider stays off until
		// SetScaleable re-enables it after a return, or stays off after Attach.
		if (isCurrentPiece && !ManagerValues.gamePaused)
		{
			if (gesture.pickObject == gameObject)
			{
				index = gesture.fingerIndex;

				collider.enabled = false; // 4/22/23 - disable collider after touch to prevent issues

				iTween.StopByName(this.gameObject, "iTweenSlideDown");

				// get the current touch position in world space
				Vector3 touchWorldPosition = gesture.GetTouchToWordlPoint(iconPosition.z);

				// get it's position
				touchTransformPosition = transform.position;

				// setup delta with current position
				deltaPosition = new Vector2(touchWorldPosition.x - transform.position.x, touchWorldPosition.y - transform.position.y);

				// iPhone fix: evened pickup gameplay (no jumping when grabbing branches)
				yNominal = touchWorldPosition.y;

				// 5/1/23 - iPhone fix: leverage large touch surface for usability
				if (useMobile)
				{
					// Example, right-handed and unflipped at scale 1: the total is -120. A grab
					// offset of 10 makes it -110. The 0.15 s ValueTo then eases
					// mobileOffsetCurrent toward it through MobileOffsetUpdate.
					if (ManagerValues.rightHanded)
					{
						if (!flipped)
						{
							mobileOffsetTotal = -mobileOffsetNominal;
						}
						else
						{
							mobileOffsetTotal = -mobileOffsetNominal * mobileOffsetMultiplier;
						}
					}
					else
					{
						if (!flipped)
						{
							mobileOffsetTotal = mobileOffsetNominal * mobileOffsetMultiplier;
						}
						else
						{
							mobileOffsetTotal = mobileOffsetNominal;
						}
					}
					mobileOffsetTotal += deltaPosition.x;

					iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "easeType", "easeOutQuad", "time", 0.15f, "loopType", "none", "onupdate", "MobileOffsetUpdate"));
					if (sparkles)
					{
						sparkles.Play();
					}
				}
				else
				{
					// 5/1/23 - iPhone fix: particles
					ManagerEvents.ShiftParticles(deltaPosition, yNominal);
				}

				// Grows from iconScale to dragScale (1, 1). Once the scale reaches 1, CheckAttach
				// stops returning early.
				iTween.ScaleTo(this.gameObject, iTween.Hash("name", "iTweenScalingUp", "x", dragScale.x, "y", dragScale.y, "easeType", "easeOutBack", "time", 0.25f, "loopType", "none"));

				currentlyTouched = true;
				ManagerValues.branchSelected = true;
				ManagerValues.hideWand = true; // 4/17/23 - option to hide ManagerWandTail
				ManagerValues.playSoundSelect = true;
				parentConnector.SetActive(true);
				shadowsVisible = true;
			}
		}
	}

	// 5/1/23 - iPhone fix: offset mobile devices but treat it as a smooth movement rather than a jerk
	void MobileOffsetUpdate(float Percent)
	{
		mobileOffsetCurrent = mobileOffsetTotal * Percent;

		if (!currentlyDragged)
		{
			// have to use local position because of the grid that pieces fall onto
			transform.localPosition = new Vector3(iconPosition.x + mobileOffsetCurrent, touchTransformPosition.y + (deltaPosition.y) * Percent, transform.position.z);
		}
		// else dragging routine will set the position
	}

	void On_TouchUp(Gesture gesture)
	{
		// On_DragStart clears currentlyTouched, so only taps that never became drags are handled
		// here. Drags finish in On_DragEnd.
		if (currentlyTouched && !ManagerValues.gamePaused)
		{
			if (gesture.pickObject == gameObject)
			{
				index = -10; // reset
				iTween.StopByName(this.gameObject, "iTweenScalingUp");
				currentlyTouched = false;

				// return home
				if (!currentlyDragged)
				{
					// A tap that never became a drag leaves the piece enlarged with its collider off
					// (and, on mobile, at the touch offset), so the piece is sent home.
					ReturnHome(false);
				}

				// reset flags
				isCurrentPiece = shadowsVisible = false;
				ManagerValues.branchSelected = false;

				// 4/17/23 - option to hide ManagerWandTail
				ManagerValues.hideWand = false;

				// reset particles
				parentConnector.SetActive(false);
				if (!useMobile)
				{
					ManagerEvents.ReturnParticles();
				}
			}
		}
	}

	void On_DragStart(Gesture gesture)
	{
		if (isCurrentPiece && !ManagerValues.gamePaused)
		{
			if (gesture.pickObject == gameObject)
			{
				index = gesture.fingerIndex;

				collider.enabled = false;

				shadowsVisible = true;
				// The select sound plays here only if On_TouchStart did not already play it.
				if (!currentlyTouched)
				{
					ManagerValues.playSoundSelect = true;
				}
				currentlyTouched = false;
				currentlyDragged = true;
				ManagerValues.branchSelected = true;
				ManagerValues.hideWand = true; // 4/17/23 - option to hide ManagerWandTail
				ManagerValues.tutorialBranchSelected = true; // clears highlights on tutorial
				parentConnector.SetActive(true);
			}
		}
	}

	void On_Drag(Gesture gesture)
	{
		// 4/19/23 - added a check for if a player is drag + unpause at the exact same time (only test by double tapping pause button)
		if (useMobile && currentlyDragged && ManagerValues.gamePaused)
		{
			ManagerValues.hideWand = false;
			currentlyDragged = false;
			parentConnector.SetActive(false);
			ReturnHome(false);
		}
		else
		{
			if (isCurrentPiece)
			{
				if (!ManagerValues.gamePaused)
				{
					// Drags are matched by finger index rather than by the picked object, because
					// the piece's collider is off while held.
					if (gesture.fingerIndex == index)
					{
						Vector3 p = gesture.GetTouchToWordlPoint(iconPosition.z);

						// 5/1/23 - iPhone fix: change y position movement slightly so things are easier to maneuver/get into place
						if (p.y >= yNominal)
						{
							// Vertical movement is stretched the farther the finger moves from its
							// grab height. For example, with an up maximum of 1.2, yNominal 0, top
							// 300 and p.y 150, the multiplier is 1 + 0.2 * 0.5 = 1.1, so y = 165.
							// Below the grab height both terms are negative, so the fraction stays
							// positive.
							yPositionMultiplier = 1.0f + (ManagerValues.yPositionMultiplierUpMax - 1.0f) * ((p.y - yNominal) / (yScreenTop - yNominal));
						}
						else
						{
							yPositionMultiplier = 1.0f + (ManagerValues.yPositionMultiplierDownMax - 1.0f) * ((p.y - yNominal) / (yScreenBottom - yNominal));
						}

						// 5/1/23 - iPhone fix: adjusting for offset created when people pick up and put right on a location
						transform.position = new Vector3(p.x - deltaPosition.x + mobileOffsetCurrent, p.y * yPositionMultiplier, iconPosition.z);

						if (!currentlyDragged)
						{
							ManagerValues.playSoundSelect = true;
						}
						currentlyDragged = true;
						ManagerValues.branchSelected = true;
						ManagerValues.hideWand = true; // 4/17/23 - option to hide ManagerWandTail
						parentConnector.SetActive(true);
						shadowsVisible = true;
					}
				}
			}
		}
	}

	void On_DragEnd(Gesture gesture)
	{
		if (isCurrentPiece && !ManagerValues.gamePaused)
		{
			if (gesture.pickObject == gameObject)
			{
				index = -10; // reset

				ManagerValues.hideWand = false; // 4/17/23 - option to hide ManagerWandTail
				currentlyDragged = false;
				// If attaching is possible now, attach. Otherwise, a release within connectionWait
				// of the last valid frame and within connectionRange of positionPrev snaps back
				// there and attaches. Anything else fades the connector and returns home with
				// sound.
				if (canAttach)
				{
					ManagerValues.branchSelected = false;
					ManagerValues.tutorialBranchSelected = false; // clears highlights on tutorial
					Attach();	
				}
				else
				{
					// check if they attached recently
					if (connectionTimer < connectionWait)
					{
						Vector2 thisPosition = new Vector2(transform.position.x, transform.position.y);
						float distance = Vector2.Distance(thisPosition, positionPrev);
						if (distance < connectionRange)
						{
							transform.position = new Vector3(positionPrev.x, positionPrev.y, transform.position.z);
							ManagerValues.branchSelected = false;
							ManagerValues.tutorialBranchSelected = false; // clears highlights on tutorial
							Attach();	
						}
						else
						{
							parentConnector.SetActive(false);
							ReturnHome();
						}
					}
					else
					{
						parentConnector.SetActive(false);
						ReturnHome();
					}
				}
			}
		}
	}

	// 5/30/23 - for restoring piece to proper location after app goes into background
	void On_Cancel(Gesture gesture)
	{
		// Same rule as OnApplicationFocus: a cancelled gesture on a held piece makes the next
		// FixedUpdate send it home.
		if (currentlyTouched || currentlyDragged)
		{
			returnHomeOnStartup = true;
		}
	}
	#endregion
		
	
	/// <summary>
	/// Sets canAttach from the nearest connect collider under the parent connector, by tag. Tree
	/// and TreeOverlap colliders compare against their perpendicular angle. Body colliders reject
	/// near-parallel placement. End colliders reject folding back. Any accepted case is then
	/// checked against existing connections.
	/// </summary>
	public virtual void CheckAttach()
	{
		// Don't attach pieces that are just starting the slide down.
		if (transform.localScale.x < 1f) { return; }

		// local variables
		RaycastHit hit;
		Vector3 direction = new Vector3(0, 0, 1f);
		// 1 << 10 = 1024 is the mask for physics layer 10 only.
		int layerMask = 1 << 10; // check layer 10: "ConnectColliders" - this will work even while dragging this piece around b/g is in via  slider (Platform layer)

		// Casts 500 units along +z from the connector, so the first connect collider behind the
		// held piece decides the case.
		if (Physics.Raycast(parentConnector.transform.position, direction, out hit, 500f, layerMask)) 
		{
			if (hit.collider.gameObject.CompareTag("Tree"))
			{
				isEndPoint = false;
				connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
				float colliderAngle = connectionCollider.colliderPerpendicular;
				float colliderSize = connectionCollider.colliderSize;

				if (connectSize <= colliderSize)
				{
					// The difference is folded into the range 0–180. Example: perpendicular 90 and
					// connectAngle 40 give 50, below 64, so attaching is allowed. connectAngle -30
					// gives 120 and is rejected.
					float angle = Mathf.Abs(colliderAngle - connectAngle);
					if (angle > 180f)
					{
						angle = 360f - angle;
					}
					if (angle < perpendicularThreshold)
					{
						canAttach = true;
						limbLengthAttach = connectionCollider.limbLengthBonus;
						CheckExistingConnections();
					}
					else
					{
						canAttach = false;
					}
				}
				else
				{
					canAttach = false;
				}
			}
			else if (hit.collider.gameObject.CompareTag("TreeOverlap"))
			{
				isEndPoint = false;
				connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
				float colliderAngle = connectionCollider.colliderPerpendicular;
				float colliderSize = connectionCollider.colliderSize;

				if (connectSize <= colliderSize)
				{
					float angle = Mathf.Abs(colliderAngle - connectAngle);
					if (angle > 180f)
					{
						angle = 360f - angle;
					}
					if (angle < perpendicularThreshold)
					{
						canAttach = true;
						limbLengthAttach = connectionCollider.limbLengthBonus;
						CheckExistingConnections();
					}
					else
					{
						canAttach = false;
					}
				}
				else
				{
					canAttach = false;
				}

				// check underneath here
				if (!canAttach)
				{
					Vector3 parentPosition = new Vector3(parentConnector.transform.position.x, parentConnector.transform.position.y, hit.point.z + 0.1f);
					// check if this collider is on another branch
					if (Physics.Raycast(parentPosition, direction, out hit, 500f, layerMask))
					{
						if (hit.collider.gameObject.CompareTag("Tree"))
						{
							isEndPoint = false;
							connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
							colliderAngle = connectionCollider.colliderPerpendicular;
							colliderSize = connectionCollider.colliderSize;

							if (connectSize <= colliderSize)
							{
								float angle = Mathf.Abs(colliderAngle - connectAngle);
								if (angle > 180f)
								{
									angle = 360f - angle;
								}
								if (angle < perpendicularThreshold)
								{
									canAttach = true;
									limbLengthAttach = connectionCollider.limbLengthBonus;
									CheckExistingConnections();
								}
								else
								{
									canAttach = false;
								}
							}
							else
							{
								canAttach = false;
							}
						}
					}
				}
			}
			else if (hit.collider.gameObject.CompareTag("ConnectColliderBody"))
			{
				isEndPoint = false;
				connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
				int colliderAngle = connectionCollider.colliderAngle;
				float colliderSize = connectionCollider.colliderSize;

				if (connectSize <= colliderSize)
				{
					// Integer angles. Attaching needs more than 26° from both the piece direction
					// and its reverse. A body at 0 with connectAngle 10 fails. connectAngle 60
					// (reverse -120) gives 60 and 120, so it passes.
					int angle1 = Mathf.Abs(colliderAngle - connectAngle);
					int angle2 = Mathf.Abs(colliderAngle - reverseAngle);
					if (angle1 > 180)
					{
						angle1 = 360 - angle1;
					}
					if (angle2 > 180)
					{
						angle2 = 360 - angle2;
					}
					if (angle1 > connectThreshold && angle2 > connectThreshold)
					{
						canAttach = true;
						limbLengthAttach = connectionCollider.limbLengthBonus;
						CheckExistingConnections();
					}
					else
					{
						canAttach = false;
					}
				}
				else
				{
					canAttach = false;
				}
			}
			else if (hit.collider.gameObject.CompareTag("ConnectColliderEnd"))
			{
				connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
				int colliderAngle = connectionCollider.colliderAngle;
				float colliderSize = connectionCollider.colliderSize;
				// End colliders may carry an exact end point. Attach uses endPointX and endPointY
				// to place the connector there.
				isEndPoint = connectionCollider.isEndPoint;
				if (isEndPoint)
				{
					endPointX = connectionCollider.endPointX;
					endPointY = connectionCollider.endPointY;
				}

				if (connectSize <= colliderSize)
				{
					// The piece's reverse direction must differ by more than 26° from the end
					// collider's angle. An end at 0 with connectAngle 170 (reverse -10) gives 10
					// and fails.
					int angle = Mathf.Abs(colliderAngle - reverseAngle);
					if (angle > 180)
					{
						angle = 360 - angle;
					}
					if (angle > connectThreshold)
					{
						canAttach = true;
						limbLengthAttach = connectionCollider.limbLengthBonus;
						CheckExistingConnections();
					}
					else
					{
						canAttach = false;
					}
				}
				else
				{
					canAttach = false;
				}
			}
		}
		else // no raycast hit
		{
			canAttach = false;
		}

		if (canAttach)
		{
			// save off position in case people release slightly away from order to connect with it
			positionPrev = new Vector2(transform.position.x, transform.position.y);
			connectionTimer = 0f;
		}
	}

	/// <summary>
	/// Walks the recorded connection arrays, indexing connectionsY and connectionsAngle by the
	/// length of connectionsX. Any connection within range of the connector and within 26° of
	/// connectAngle vetoes the attach. Example: range 26, a connection 20 away at 35° against
	/// connectAngle 45 differs by 10, so canAttach becomes false.
	/// </summary>
	private void CheckExistingConnections()
	{
		int length = ManagerValues.connectionsX.Length;
		for (int i = 0; i < length; i++)
		{
			Vector2 p1 = new Vector2(parentConnector.transform.position.x, parentConnector.transform.position.y);
			Vector2 p2 = new Vector2(ManagerValues.connectionsX[i], ManagerValues.connectionsY[i]);
			
			float distance = Mathf.Abs(Vector2.Distance(p1, p2));
			if (distance < range)
			{
				float angle = Mathf.Abs(ManagerValues.connectionsAngle[i] - connectAngle);
				if (angle > 180f)
				{
					angle = 360f - angle;
				}
				if (angle < connectThreshold)
				{
					canAttach = false;
					break;
				}
			}
		}
	}
		
	private void UpdateIndicator()
	{
		// The shared indicator follows the connector in x and y and keeps its own z. Its fade
		// follows the canAttach just computed.
		ManagerIndicator.positioner.transform.position = new Vector3(parentConnector.transform.position.x, parentConnector.transform.position.y, ManagerIndicator.positioner.transform.position.z);
		IndicatorAlpha(false);
	}

	// 4/30/23: added a couple levels of shadows called on win for yellow pop
	private void UpdateShadows()
	{
		if (shadows)
		{
			if (shadowsVisible)
			{
				if (!finishAdjustingShadows) // normal 
				{
					// check if adjusting shadows
					if (shadowsQueueAlpha < shadowsQueueAlignmentAlpha)
					{
						shadowsQueueAlpha += 1f * Time.deltaTime;
					}
				}
				else // special finish shadow as it attaches
				{
					shadowsAlpha += 0.006f;
					if (shadowsAlpha > shadowsFinishAlpha)
					{
						shadowsAlpha = shadowsFinishAlpha;
					}
					shadowsQueueAlpha -= shadowsQueueStep;
					if (shadowsQueueAlpha <= 0f)
					{
						shadowsQueueAlpha = 0f;
						finishAdjustingShadows = false;
						doneAdjustingShadows = true;
					}
				}
			}
			else
			{
				if (shadowsQueueAlpha > 0f)
				{
					shadowsQueueAlpha -= 1f * Time.deltaTime;
				}
			}

			if (doneAdjustingShadows)
			{
				if (shadowsQueue)
				{
					shadowsQueue.SetActive(false);
				}
				if (matShadows)
				{
					shadows.renderer.material = matShadows;
				}
			}
			else
			{
				if (shadows)
				{
					Color shadowsQueueColor = shadowsQueue.renderer.material.GetColor("_TintColor");
					shadowsQueueColor.a = shadowsQueueAlpha;
					shadowsQueue.renderer.material.SetColor("_TintColor", shadowsQueueColor);

					if (finishAdjustingShadows)
					{
						Color shadowsColor = shadows.renderer.material.GetColor("_TintColor");
						shadowsColor.a = shadowsAlpha;
						shadows.renderer.material.SetColor("_TintColor", shadowsColor);
					}
				}
			}
		}
	}
		
	/// <summary>
	/// The shared indicator alpha moves 6 units per second, so a full fade takes about 1/6 s. It
	/// can end slightly beyond 0 or 1 because the bound is checked before the step. Passing true
	/// zeroes it at once.
	/// </summary>
	protected void IndicatorAlpha(bool justAttached = false)
	{
		Color currentColor = ManagerIndicator.visual.renderer.material.GetColor("_TintColor");
		if (justAttached == true)
		{
			ManagerValues.indicatorAlpha = 0f;
		}
		else
		{
			if (canAttach)
			{
				if (ManagerValues.indicatorAlpha < 1.0f)
				{
					ManagerValues.indicatorAlpha += 6.0f * Time.deltaTime;
				}
			}
			else
			{
				if (ManagerValues.indicatorAlpha > 0.0f)
				{
					ManagerValues.indicatorAlpha -= 6.0f * Time.deltaTime;
				}
			}
		}
		currentColor.a = ManagerValues.indicatorAlpha;
		ManagerIndicator.visual.renderer.material.SetColor("_TintColor", currentColor);
	}


	public virtual void Attach()
	{
		// Restores the tag that SetQuePosition or OnSlideDown replaced with "CurrentPiece".
		gameObject.tag = startTag; // 5/8/23

		done = true;
		canAttach = isCurrentPiece = false;

		finishAdjustingShadows = true;

		// Once placed, the piece leaves queue slides and handedness switches so it stays where it
		// attached.
		ManagerEvents.onSlideDown -= OnSlideDown;
		ManagerEvents.onSwitchHandedness -= SwitchHandedness;

		if (shadows)
		{
			shadows.renderer.enabled = true;
		}

		// endpoint connections don't use the child connect trigger, so re-position
		if (isEndPoint)
		{
			// Puts the connector exactly on the end point. With end point (100, 50) and connector
			// local offset (-20, 10), the piece lands at (120, 40).
			transform.position = new Vector3(endPointX - parentConnector.transform.localPosition.x, endPointY - parentConnector.transform.localPosition.y, transform.position.z);
		}

		// calculate new Z axis position - add on earlier branches to place new one
		float zAxis = -100f;
		if (branchType == "limb")
		{
			zAxis = ManagerValues.limbsZaxis;
		}
		else if (branchType == "branch02to03B")
		{
			zAxis = ManagerValues.branchesZaxis;
		}
		else if (branchType == "branch04to09")
		{
			zAxis = ManagerValues.branchesZaxis;
		}
		else if (branchType == "stick")
		{
			zAxis = ManagerValues.sticksZaxis;
		}
		else
		{
			Debug.Log("incorrect branchType value!");
		}
		zAxis += ManagerValues.placementOffset;
		
		if (matBranch)
		{
			branch.renderer.material = matBranch;
		}
		branch.transform.position = new Vector3(branch.transform.position.x, branch.transform.position.y, zAxis);

		if (shadows)
		{
			float shadowsZaxis = 300;
			if (branchType == "limb")
			{
				shadowsZaxis = ManagerValues.shadowsLimbsZaxis;
			}
			else if (branchType == "branch02to03B")
			{
				shadowsZaxis = ManagerValues.shadowsBranches02to03bZaxis;
			}
			else if (branchType == "branch04to09")
			{
				shadowsZaxis = ManagerValues.shadowsBranches04to09Zaxis;
			}
			else if (branchType == "stick")
			{
				shadowsZaxis = ManagerValues.shadowsSticksZaxis;
			}
			shadowsZaxis += ManagerValues.placementOffset;
			shadows.transform.position = new Vector3(shadows.transform.position.x, shadows.transform.position.y, shadowsZaxis);
			shadowsQueue.transform.position = new Vector3(shadowsQueue.transform.position.x, shadowsQueue.transform.position.y, (zAxis + 1f));
		}

		collider.enabled = false;
		parentConnector.SetActive(false);
		outline.SetActive(false);   
		IndicatorAlpha(true);
		MoveLightColliders();

		haveBranchesCheckShadows = true;
		ManagerValues.tutorialBranchPlaced = true;

		// remove particles
		ManagerEvents.ReturnParticles();

		// 5/3/23 - flower petals on github version
		if (treeFlowersTier1 && ManagerValues.showTreeFlowersTier1)
		{
			for (int i = 0; i < visualsTier1.Length; i++)
			{
				float petalZAxis = ManagerValues.treeFlowersZaxis + ManagerValues.placementOffset;
				visualsTier1[i].transform.position = new Vector3(visualsTier1[i].transform.position.x, visualsTier1[i].transform.position.y, petalZAxis);
				visualsTier1[i].SendMessage("StartPetals");
			}
		}
		if (treeFlowersTier2 && ManagerValues.showTreeFlowersTier2)
		{
			for (int i = 0; i < visualsTier2.Length; i++)
			{
				float petalZAxis = ManagerValues.treeFlowersZaxis + ManagerValues.placementOffset;
				visualsTier2[i].transform.position = new Vector3(visualsTier2[i].transform.position.x, visualsTier2[i].transform.position.y, petalZAxis);
				visualsTier2[i].SendMessage("StartPetals");
			}
		}

		// Example: a bonus of 0.5 gives a multiplier of 1.5. With four leaves the queue count
		// drops by 4 and rises by 6, a net gain of 2.
		if (useLeafMultiplier)
		{
			limbLengthMultiplier = 1f + limbLengthAttach;
			ManagerBranches.queLeafCount -= numLeaves;
			ManagerBranches.queLeafCount += numLeaves * limbLengthMultiplier;
		}
		else
		{
			limbLengthMultiplier = 1f;
		}


		foreach (GameObject colliderObj in connectColliders)
		{
			// increment the values on the collider
			connectionCollider = colliderObj.gameObject.GetComponent<ConnectionColliders>();
			// Bonuses add up down a run: pieces attached later onto this one inherit this piece's
			// bonus plus their own.
			connectionCollider.limbLengthBonus += limbLengthAttach;
			colliderObj.SetActive(true);
		}
		foreach (GameObject colliderObj in lightColliders)
		{
			colliderObj.SetActive(true);
		}


		// 5/25/23 - updated for realtime formula I wrote while testing was successful
		if (useLeafMultiplier)
		{
			if (glow)
			{
				float limbLengthBonusStep = ManagerValues.limbLengthBonusStep;
				// Steps count the bonus in units of limbLengthBonusStep, plus one. With a step of
				// 0.25 and a bonus of 0.5: 3 steps, duration min(0.8 + 0.9, 1.7) = 1.7, glow alpha
				// 0.4. A zero bonus gives 1 step and no glow.
				float limbLengthBonusSteps = (limbLengthBonusStep + limbLengthAttach) / limbLengthBonusStep;
				ManagerValues.numStepsJustAdded = limbLengthBonusSteps;
				float duration = 0.80f + 0.30f * limbLengthBonusSteps;
				if (duration > 1.7f)
				{
					duration = 1.7f;
				}

				float glowAlpha;
				if (limbLengthBonusSteps <= 1f)
				{
					glowAlpha = 0f;
				}
				else if (limbLengthBonusSteps <= 2f)
				{
					glowAlpha = 0.2f;
				}
				else if (limbLengthBonusSteps <= 3f)
				{
					glowAlpha = 0.4f;
				}
				else if (limbLengthBonusSteps <= 4f)
				{
					glowAlpha = 0.55f;
				}
				else
				{
					glowAlpha = 0.65f;
				}

				if (glowAlpha > 0f)
				{
					glow.SetActive(true);
					iTween.ValueTo(this.gameObject, iTween.Hash("from", glowAlpha, "to", 0, "easeType", "easeInCubic", "time", duration, "onupdate", "SetGlowAlpha", "oncomplete", "TurnOffGlow"));
				}
			}
		}


		// have the attach parent
		if (attachParent)
		{
			transform.parent = attachParent.transform;
		}
		
		// Light colliders come on at attach and are switched off one second later by this
		// coroutine.
		StartCoroutine("TurnOffLightColliders");

		if (sparkles)
		{
			if (useMobile)
			{
				sparkles.Stop();
			}
		}
	}
		
	/// <summary>
	/// Used as the iTween onupdate for the glow fade and once in Awake to clear the glow.
	/// </summary>
	protected void SetGlowAlpha(float AlphaLevel)
	{
		alphaLevel = AlphaLevel;
		Color glowColor = glow.renderer.material.GetColor("_TintColor");
		glowColor.a = AlphaLevel;
		glow.renderer.material.SetColor("_TintColor", glowColor);
	}
	private void TurnOffGlow()
	{
		glow.SetActive(false);
	}
	
	protected void MoveLightColliders()
	{
		// calc new light collider Z-axis
		foreach (GameObject colliderObj in lightColliders)
		{
			colliderObj.transform.position = new Vector3(colliderObj.transform.position.x, colliderObj.transform.position.y, ManagerValues.plantZaxis);
		}
	}


	/// <summary>
	/// Applies one alpha to the branch, outline and any shown petals. After the tree is finished or
	/// a plant died, only alphaLevel is recorded.
	/// </summary>
	private void SetGroupAlpha(float AlphaLevel)
	{
		alphaLevel = AlphaLevel;
		if (!ManagerValues.treeFinished)
		{		
			if (!ManagerValues.aPlantDied)
			{
				Color color = branch.renderer.material.GetColor("_TintColor");
				color.a = AlphaLevel;
				branch.renderer.material.SetColor("_TintColor", color);

				color = outline.renderer.material.GetColor("_TintColor");
				color.a = AlphaLevel;
				outline.renderer.material.SetColor("_TintColor", color);

				// 5/3/23 - flower petals on github version
				if (treeFlowersTier1 && ManagerValues.showTreeFlowersTier1)
				{
					for (int i = 0; i < visualsTier1.Length; i++)
					{
						color = visualsTier1[i].renderer.material.GetColor("_TintColor");
						color.a = AlphaLevel;
						visualsTier1[i].renderer.material.SetColor("_TintColor", color);
					}
				}
				if (treeFlowersTier2 && ManagerValues.showTreeFlowersTier2)
				{
					for (int i = 0; i < visualsTier2.Length; i++)
					{
						color = visualsTier2[i].renderer.material.GetColor("_TintColor");
						color.a = AlphaLevel;
						visualsTier2[i].renderer.material.SetColor("_TintColor", color);
					}
				}
			}
		}
	}

	/// <summary>
	/// Slot 1 becomes the current piece: collider on, tag swapped to "CurrentPiece" with the old
	/// tag saved, and snapped to the icon row. Slots 2–4 only get their fade, and other values just
	/// print a message.
	/// </summary>
	private void SetQuePosition(int QuePosition)
	{
		collider.enabled = false;
		quePosition = QuePosition;
		if (QuePosition == 1)
		{
			isCurrentPiece = true;
			collider.enabled = true;

			startTag = gameObject.tag; // 5/8/23
			gameObject.tag = "CurrentPiece";

			transform.position = iconPosition = new Vector3(transform.position.x, ManagerBranches.iconYScaled, ManagerBranches.createZ);
		}
		else if (QuePosition == 2)
		{
			SetGroupAlpha(que2Alpha);
		}
		else if (QuePosition == 3)
		{
			SetGroupAlpha(que3Alpha);
		} 
		else if (QuePosition == 4)
		{
			SetGroupAlpha(que4Alpha);
		}
		else
		{
			print("invalid que position!");
		}
	}
		
	// 5/1/23 - iPhone fix: adjusted to allow for fingers covering the game despite the offset
	// 5/24/23 - changed slide back duration to match distance, which is a small time penalty for distance
	private void ReturnHome(bool hasBeenDragged = true)
	{
		// play sound 
		if (hasBeenDragged && !ManagerValues.soundsMuted)
		{
			AudioController.Play("Slidewhistle");
		}

		shadowsVisible = isCurrentPiece = false;
		collider.enabled = false;

		// Return particles
		releasePosition = new Vector2(transform.localPosition.x, transform.position.y);
		ManagerEvents.ReturnParticles();
		ManagerValues.indicatorAlpha = 0f;
		canAttach = false;

		float duration;
		float distance;
		if (hasBeenDragged)
		{
			// "travel time" in seconds
			distance = Vector2.Distance(iconPosition, releasePosition);
			duration = 1.0f + (distance / Screen.width * 0.75f );
		}
		else
		{
			duration = 0.75f;
		}

		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "easeType", "easeOutCubic", "time", returnTime * duration, "onupdate", "ReturnUpdate", "oncomplete", "SetScaleable"));

	}

	/// <summary>
	/// Interpolates from the release state to home. At percentage 0 the piece sits at
	/// releasePosition with dragScale, and at 1 it sits at iconPosition with iconScale. At 0.25,
	/// three quarters of each gap remain.
	/// </summary>
	private void ReturnUpdate(float percentage)
	{
		transform.localScale = new Vector3(
			iconScale.x + ((dragScale.x - iconScale.x) * (1f-percentage)),
			iconScale.y + ((dragScale.y - iconScale.y) * (1f-percentage)),
			transform.localScale.z); 

		transform.localPosition = new Vector3(		
			iconPosition.x + ((releasePosition.x - iconPosition.x) * (1f-percentage)),
			iconPosition.y + ((releasePosition.y - iconPosition.y) * (1f-percentage)),
			transform.position.z);		
	}

	private void OnSlideDown()
	{
		// Fades to the alpha of the slot being entered: from 4 to que3Alpha, from 3 to que2Alpha,
		// and otherwise to que1Alpha.
		float animationAlpha;
		if (quePosition == 4)
		{
			animationAlpha = que3Alpha;
		}
		else if (quePosition == 3)
		{
			animationAlpha = que2Alpha;
		}
		else
		{
			animationAlpha = que1Alpha;
		}

		iTween.ValueTo(this.gameObject, iTween.Hash("from", alphaLevel, "to", animationAlpha, "easeType", "linear", "time", slideTime, "onupdate", "SetGroupAlpha"));
		
		// The piece moving from slot 2 lands exactly on the icon row and is named so touch or win
		// can stop it. Other slots just drop by one scaled gap.
		if (quePosition == 2)
		{
			iconPosition = new Vector3(iconPosition.x, iconPosition.y, ManagerBranches.createZ);
			Vector3 slotPosition = new Vector3(transform.localPosition.x, iconPosition.y, iconPosition.z);
			iTween.MoveTo(this.gameObject, iTween.Hash("name", "iTweenSlideDown", "position", slotPosition, "islocal", true, "easeType", "easeInOutQuad", "time", slideTime, "loopType", "none"));
		} else {
			iTween.MoveBy(this.gameObject, iTween.Hash("y", -ManagerBranches.createGapScaled, "easeType", "easeInOutQuad", "time", slideTime, "loopType", "none"));
		}

		quePosition--;

		// Reaching slot 1 makes the piece current and swaps its tag the same way SetQuePosition
		// does.
		if (quePosition == 1)
		{
			isCurrentPiece = true;
			collider.enabled = true;

			startTag = gameObject.tag; // 5/8/23
			gameObject.tag = "CurrentPiece";
		}

		// 5/5/23 - tutorial thing with the bird pausing too long
		birdDelay = slideTime;
	}


	private void DoneSliding()
	{

	}

	private void DoneSlidingOffscreen()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// onComplete of the return tween. Selection flags clear and the piece becomes touchable and
	/// current again.
	/// </summary>
	private void SetScaleable()
	{
		ManagerValues.branchSelected = false;
		ManagerValues.tutorialBranchSelected = false; // clears highlights on tutorial
		collider.enabled = true;
		isCurrentPiece = true;

		// 4/26/23 - stop particles player gets control back due to the looseness of the fingertip engagement
		if (sparkles)
		{
			if (useMobile)
			{
				sparkles.Stop();
			}
		}
	}


	/// <summary>
	/// Started by Attach. Waits one second, then switches every light collider off.
	/// </summary>
	protected IEnumerator TurnOffLightColliders()
	{
		yield return new WaitForSeconds(1f);
		
		for (int i = 0; i < lightColliders.Length; i++)
		{
			lightColliders[i].SetActive(false);
		}
	}

	// tutorial: return on release only after first branch is tugged on
	private void ScrollingStarted()
	{
		// Only a piece hidden for tutorial step 05 reacts. It sets tut05finished for Update to
		// slide it in, and stops listening.
		if (hiddenTut05)
		{
			tut05finished = true;
			ManagerEvents.onScrollingStarted -= ScrollingStarted;
		}
	}

	// 5/5/23 - tutorial: hide the bird at a good part of the bird animation in the tutorial
	private void BirdTouched()
	{
		// The slide-in waits out whatever remains of the current queue slide, never negative, plus
		// 1%, so it starts after the slide ends.
		hiddenTut06 = false;
		if (birdDelay < 0)
		{
			birdDelay = 0f;
		}
		float xCoord = hideOffsetX;
		if (ManagerValues.rightHanded)
		{
			xCoord *= -1f;
		}

		iTween.MoveBy(this.gameObject, iTween.Hash("x", xCoord, "easeType", "easeOutSine", "time", offscreenSlideTime, "loopType", "none", "delay", birdDelay * 1.01f));

	}

	// 5/5/23 - switch handedness slide
	protected virtual void SwitchHandedness()
	{
		// for any piece that has moved
		if (!hidden)
		{
			float xCoord = rightHandedX;
			if (!ManagerValues.rightHanded)
			{
				xCoord *= -1f;
			}

			if (hiddenTut02 || hiddenTut05 || hiddenTut06)
			{
				// issue: if hidden needs to go to opposite x-axis (resetting for tutorial part 02 < - > 05)
				float hideOffset = hideOffsetX;
				if (!ManagerValues.rightHanded)
				{
					hideOffset *= -1f;
				}
				transform.localPosition = new Vector3(xCoord + hideOffset, transform.localPosition.y, transform.localPosition.z);
			}
			else
			{
				iTween.MoveTo(this.gameObject, iTween.Hash("x", xCoord, "easeType", "easeOutSine", "time", ManagerValues.switchHandednessTime, "islocal", true, "loopType", "none"));
			}
			iconPosition = new Vector3(xCoord, iconPosition.y, iconPosition.z);
		}
	}
}
