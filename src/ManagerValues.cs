/*
 * Keeps per-level settings and game state in static fields, so any script can read or change them
 * without holding a reference. Awake copies the inspector settings into statics and resets the
 * per-level state, because statics outlive scene loads. The static BranchPlaced, TreatPlaced,
 * ButterflyPerchAdded and DeadPlant add entries to parallel arrays that grow by one per call, and
 * they raise flags. FixedUpdate acts on those flags: a raised checkShadows leads to one
 * ManagerEvents.CheckShadows call, and otherwise leafCount is tested against leavesRequired to
 * fire ManagerEvents.TreeFinished. Pressing F9 saves a PNG screenshot.
 */
using UnityEngine;
using System;
using System.Collections;

public class ManagerValues : MonoBehaviour 
{
	#region Variables
	//PUBLIC
	public int leavesRequiredToWin;
	/// <summary>
	/// Inspector-only values; Awake copies them into the static showTreeFlowersTier1/2 and
	/// treeFlowersColorGlobal, which are the ones the rest of the code can read.
	/// </summary>
	public bool useTreeFlowersTier1, useTreeFlowersTier2;
	public string treeFlowersColor;
	//TUTS
	public bool showTutorial01;
	/// <summary>
	/// Static mirror of showTutorial01, set in Awake. BranchPlaced checks it to complete tutorial
	/// step one.
	/// </summary>
	public static bool showTut01;
	public bool showTutorial02;
	public static bool showTut02;
	public bool showTutorial03;
	public static bool showTut03;
	public bool showTutorial04;
	public static bool showTut04;
	public bool showTutorial05;
	public static bool showTut05;
	public bool showTutorial06;
	public static bool showTut06;
	//LAST LEVEL
	public bool isLastLevel = false;
	public static bool isLastLevelGlobal = false;
	//KEY TOUCHED
	public static bool keyTouched = false;
	//PUBLIC

	//LEAVES
	public static int leavesRequired;
	
	//TREEFLOWERS
	public static float numStepsJustAdded = 0;
	public static bool showTreeFlowersTier1, showTreeFlowersTier2;
	public static string treeFlowersColorGlobal;
	
	public enum PetalColor 
	{
		pink01, purple01, red01, blue02, pink02, purple02, red02
	}
	public PetalColor petalColor;

	//LIMBS
	public static float[] connectionsX, connectionsY, connectionsAngle;
	/// <summary>
	/// Shared length of connectionsX, connectionsY and connectionsAngle. Awake sets it to 0, and
	/// each BranchPlaced call adds one and writes the new last slot.
	/// </summary>
	private static int connectionsArrayLength;
	public static float[] connectionsTreatsX, connectionsTreatsY;
	/// <summary>
	/// Shared length of connectionsTreatsX and connectionsTreatsY. Only the TreatPlaced overload
	/// that takes coordinates grows it.
	/// </summary>
	private static int connectionsTreatsArrayLength;
	//LIMB INDICATOR
	public static float indicatorAlpha;
	public static float shadowLimit = 4.8f;
	//DEPTH POSITIONING
	public static float branchZaxis, limbLengthBonusStep = 0.5f;
	/// <summary>
	/// Fixed depths that MoveToTreeZaxis and MoveToPlantZaxis apply to their objects in Start.
	/// </summary>
	public static int treeZaxis = 10, plantZaxis = 400;
	/// <summary>
	/// Each branch or treat placement subtracts this from branchZaxis, so every placed piece gets a
	/// lower depth than the one before. For example, three placements take it from 0 to -1.5.
	/// </summary>
	private static float decrementZaxis = 0.5f;
	public static float limbsZaxis = -100f, branchesZaxis = -120f, sticksZaxis = -140f;
	public static float shadowsLimbsZaxis = 280f, shadowsBranches02to03bZaxis = 260f, shadowsBranches04to09Zaxis = 240f, shadowsSticksZaxis = 220f;
	public static float treeFlowersZaxis = -200f, petalsZaxis = -220f, treatsZaxis = -250f;
	//PLACEMENT OFFSETS
	public static float placementOffset;
	public static float placementTreatOffset;
	/// <summary>
	/// BranchPlaced adds -0.01 to placementOffset per branch, and the coordinate TreatPlaced adds
	/// -0.5 to placementTreatOffset per treat. Awake sets both back to 0.
	/// </summary>
	public static float decrementPlacementOffset = -0.01f;
	public static float decrementPlacementTreatOffset = -0.5f;
	//PROGRESSION
	public static float leafCount;
	/// <summary>
	/// Set by FixedUpdate in the same step that fires ManagerEvents.TreeFinished.
	/// </summary>
	public static bool treeFinished;
	public static bool branchSelected;
	public static bool hideWand; 
	public static bool zoomInDoor;
	/// <summary>
	/// Written by BranchPlaced on every call, and by TreatPlaced only when CheckShadows is true.
	/// FixedUpdate passes the x value to ManagerEvents.CheckShadows.
	/// </summary>
	public static float mostRecentAttachX, mostRecentAttachY;
	/// <summary>
	/// One-shot request flag. FixedUpdate clears it right after the shadow check, so each placement
	/// leads to at most one check.
	/// </summary>
	public static bool checkShadows;
	/// <summary>
	/// While set, FixedUpdate skips the win test. DeadPlant sets it, and only Awake clears it.
	/// </summary>
	public static bool aPlantDied;
	public static bool popPlant;
	public static bool showFailButtons;
	public static bool viewTreeAgain;
	public static bool viewingTree;
	public static float timeToDoor = 3.5f;
	public static float sceneChangeDelay = 1f;
	//SOUNDS
	public static bool playSoundSelect;
	public static bool playSoundAttach;
	public static bool playSoundReturn;
	//MUTING STATUS
	public static bool gameMuted;
	public static bool soundsMuted;
	public static bool musicMuted;
	//GAME PAUSE
	public static bool gamePaused;
	//ZOOMING IN AND OUT WITH DUST
	public static float zoomX, zoomY;
	//LEVEL STATUS
	public static string currentLevel;
	public static string previewLevel;
	public static bool deadPlantRetryFade;
	public static bool comingFromLevels;

	//BUTTERFLIES
	public static float[] butterflyPerchesX, butterflyPerchesY;
	/// <summary>
	/// Grown together with the perch position arrays in ButterflyPerchAdded. Array.Resize creates
	/// the array if it is still null.
	/// </summary>
	public static bool[] perchAvailable;
	/// <summary>
	/// Shared length of butterflyPerchesX, butterflyPerchesY and perchAvailable.
	/// </summary>
	public static int butterflyPerchesArrayLength;
	
	//TUTORIAL CONTROL
	//level 01
	public static bool tut01step01finished, tut01step02finished, tut01step03finished;
	public static bool tutorialBranchSelected, tutorialBranchPlaced;
	//level 02
	public static bool tut02step01finished;
	public static bool tut02step02finished;
	public static bool tut02step03finished;
	//level 03
	public static bool tut03step01finished, tut03step02finished, tut03step03finished;
	
	//TREE FLOWER PLACING ASSIST
	public static int numBranchesAdded = 0, numTreatsAdded = 0, numTotalAdded = 0;
	public static int groundIndex;
	
	//TREE FLOWER SCALING
	public static float treeFlowerVisualScale = 0.3f; //Tweakable
	//PETAL SCALING
	public static float petalVisualScale = 0.175f; //Tweakable
	
	//YPOS MULTS
	public static float yPositionMultiplierUpMax = 1.375f; //Tweakable
	public static float yPositionMultiplierDownMax = 1.2f; //Tweakable
	
	//HANDEDNESS
	public static bool rightHanded;
	public static float switchHandednessTime = 0.75f; //Tweakable times
	public static bool canSwitchHandedness = true;
	
	//SCALING
	public static float scaleFactor;
	/// <summary>
	/// Current aspect ratio divided by 1.6. A value below 1 means the screen is narrower than
	/// 1.6:1, and Awake then widens screenWidthHalf.
	/// </summary>
	public static float scaleHeight;
	public static float screenWidthHalf;
	public static float screenHeightHalf;
	/// <summary>
	/// Reference height for scaleFactor. A 900-pixel-tall screen gives 900 / 600 = 1.5.
	/// </summary>
	private float originalScreenHeight = 600.0f;
	
	//SCREENSHOTS
	private bool alreadySaved;
	/// <summary>
	/// Added to each screenshot file name, so several shots taken within the same minute do not
	/// overwrite each other. It counts only within this component instance.
	/// </summary>
	private int count;
	
	//GENERAL SETUP
	public enum BuildType
	{
		None, Standalone, Web, Android, IPhone
	};
	public static BuildType build;
	public static bool useMobile;
	
	#endregion
	
	#region Actions
	
	/// <summary>
	/// Every static that carries per-level state must be reset here. Otherwise values from the
	/// previous scene would carry into the new one.
	/// </summary>
	private void Awake()
	{
		//Set the current game mode platform
		build = BuildType.Android;
		// build is set to Android just above, so this branch runs and useMobile becomes true.
		// Nothing in this method sets it back to false.
		if (build == BuildType.Android || build == BuildType.IPhone)
		{
			useMobile = true;
		}
		//Set level settings (make them work between scenes)
		leavesRequired = leavesRequiredToWin;
		showTreeFlowersTier1 = useTreeFlowersTier1;
		showTreeFlowersTier2 = useTreeFlowersTier2;
		treeFlowersColorGlobal = treeFlowersColor;
		//Reset the connections data
		leafCount = 0.0f;
		// Zero-length arrays instead of null give readers an empty list and let BranchPlaced and
		// TreatPlaced grow them from nothing.
		connectionsArrayLength = 0;
		connectionsX = new float[connectionsArrayLength];
		connectionsY = new float[connectionsArrayLength];
		connectionsAngle = new float[connectionsArrayLength];
		connectionsTreatsArrayLength = 0;
		connectionsTreatsX = new float[connectionsTreatsArrayLength];
		connectionsTreatsY = new float[connectionsTreatsArrayLength];
		indicatorAlpha = 0.0f;
		branchZaxis = 0.0f;
		placementOffset = 0.0f;
		placementTreatOffset = 0.0f;
		groundIndex = -1;
		//Reset the progression status
		hideWand = showFailButtons = popPlant = aPlantDied = checkShadows = branchSelected = treeFinished = false;
		zoomInDoor = viewingTree = viewTreeAgain = false;
		deadPlantRetryFade = playSoundReturn = playSoundAttach = playSoundSelect = false;
		// Screen.height is an int, but dividing by the float field makes this a float division.
		scaleFactor = Screen.height / originalScreenHeight;
		butterflyPerchesArrayLength = 0;
		butterflyPerchesX = new float[butterflyPerchesArrayLength];
		butterflyPerchesY = new float[butterflyPerchesArrayLength];
		//Shows which tutorials should show for the current level
		showTut01 = showTutorial01;
		showTut02 = showTutorial02;
		showTut03 = showTutorial03;
		showTut04 = showTutorial04;
		showTut05 = showTutorial05;
		showTut06 = showTutorial06;
		isLastLevelGlobal = isLastLevel;
		tut02step02finished = tut02step01finished = tut01step01finished = false;
		tut03step03finished = tut03step02finished = tut03step01finished = false;
		numBranchesAdded = 0;
		numTreatsAdded = 0;
		numTotalAdded = 0;
		//Sets the current levelName based on the loadedLevel property
		if (currentLevel == null)
		{
			// The name is only filled while null. A level name assigned before this Awake runs is
			// kept, and once set it is not refreshed by later scene loads.
			currentLevel = Application.loadedLevelName;
		}
		//Set the handedness
		if (PlayerPrefs.HasKey("RightHanded"))
		{
			// The preference is stored as an int: 1 means right-handed and any other stored value
			// means left-handed. When no value is stored, the fallback below picks right-handed.
			rightHanded = PlayerPrefs.GetInt("RightHanded") == 1;
		}
		else
		{
			rightHanded = true;
		}
		//Set scaling values
		float desiredRatio = 1.6f;
		// The float cast avoids integer division. At 1280x720 the ratio is 1.778 and scaleHeight
		// is 1.111. At 1024x768 the ratio is 1.333 and scaleHeight is 0.833, so screenWidthHalf
		// becomes 512 / 0.833 = 614.4.
		float currentRatio = (float)Screen.width / Screen.height;
		scaleHeight = currentRatio / desiredRatio;
		screenWidthHalf = Screen.width * 0.5f;
		screenHeightHalf = Screen.height * 0.5f;
		if (scaleHeight < 1f)
		{
			screenWidthHalf /= scaleHeight;
		}
	}
	
	private void Update()
	{
		//Take screenshot
		if(Input.GetKeyDown("f9"))
		{
			// Run as a coroutine because the capture has to wait until the frame has finished
			// rendering.
			StartCoroutine(ScreenshotEncode());
		}
	}
	
	/// <summary>
	/// In any physics step, a pending shadow check takes priority. The win test only runs in a
	/// later step without one, and never while a plant is dead.
	/// </summary>
	private void FixedUpdate()
	{
		if (checkShadows)
		{
			ManagerEvents.CheckShadows(mostRecentAttachX);
			// Cleared after the call, so the next step can run the win test.
			checkShadows = false;
		}
		else if (!aPlantDied)
		{
			// For example, with leavesRequired at 10, four branches of 2 leaves each at multiplier
			// 1.25 add 10.0 and finish the tree.
			if (leafCount >= leavesRequired)
			{
				treeFinished = true; 
				// Resetting leafCount stops the same total from firing TreeFinished again on the
				// next step.
				leafCount = 0.0f;
				ManagerEvents.TreeFinished();
			}
		}
	}
	
	//STATIC ACTION FUNCTIONS

	public static void BranchPlaced(float NewX, float NewY, float NewAngle, int NumLeaves, float LimbLengthMultiplier, float AttachX, float AttachY)
	{
		// Remembered so the next FixedUpdate can pass the attach x to the shadow check.
		mostRecentAttachX = AttachX;
		mostRecentAttachY = AttachY;
		
		// Leaves are weighted by limb length. For example, 3 leaves at multiplier 1.5 add 4.5.
		leafCount += NumLeaves * LimbLengthMultiplier;
		playSoundAttach = true;
		// Array.Resize copies each array into a new one of the new length, so the three arrays
		// stay the same length and keep the same index for each branch.
		connectionsArrayLength++;
		Array.Resize(ref connectionsX, connectionsArrayLength);
		Array.Resize(ref connectionsY, connectionsArrayLength);
		Array.Resize(ref connectionsAngle, connectionsArrayLength);
		connectionsX[connectionsArrayLength-1] = NewX;
		connectionsY[connectionsArrayLength-1] = NewY;
		connectionsAngle[connectionsArrayLength-1] = NewAngle;
		branchZaxis -= decrementZaxis;
		placementOffset += decrementPlacementOffset;
		checkShadows = true;

		// During tutorial one, the first branch placed completes step one.
		if (showTut01 && !tut01step01finished)
		{
			tut01step01finished = true;
		}
		numBranchesAdded++; numTotalAdded++;
	}

	/// <summary>
	/// Shadows are checked once, on the next FixedUpdate through the checkShadows flag, as for a
	/// branch: the plants and the mushroom add up what each check finds.
	/// </summary>
	public static void TreatPlaced(float NewX, float NewY, float AttachX, bool CheckShadows = false)
	{
		// The branch and treat placements share one depth counter.
		playSoundAttach = true;
		branchZaxis -= decrementZaxis;
		placementTreatOffset += decrementPlacementTreatOffset;

		// Without the flag, no shadow check is queued and mostRecentAttachX keeps its earlier
		// value.
		if (CheckShadows)
		{
			checkShadows = true;
			mostRecentAttachX = AttachX;
		}
		
		// Only this overload records a treat position.
		connectionsTreatsArrayLength++;
		Array.Resize(ref connectionsTreatsX, connectionsTreatsArrayLength);
		Array.Resize(ref connectionsTreatsY, connectionsTreatsArrayLength);
		connectionsTreatsX[connectionsTreatsArrayLength-1] = NewX;
		connectionsTreatsY[connectionsTreatsArrayLength-1] = NewY;
		numTreatsAdded++; numTotalAdded++;
	}

	/// <summary>
	/// Records no position and queues no shadow check. It only requests the attach sound, lowers
	/// branchZaxis and counts the treat.
	/// </summary>
	public static void TreatPlaced()
	{
		playSoundAttach = true;
		branchZaxis -= decrementZaxis;
		numTreatsAdded++; numTotalAdded++;
	}

	/// <summary>
	/// A new perch is added at the end of the three arrays and is marked available.
	/// </summary>
	public static void ButterflyPerchAdded(float NewX, float NewY)
	{
		butterflyPerchesArrayLength++;
		Array.Resize(ref butterflyPerchesX, butterflyPerchesArrayLength);
		Array.Resize(ref butterflyPerchesY, butterflyPerchesArrayLength);
		Array.Resize(ref perchAvailable, butterflyPerchesArrayLength);
		butterflyPerchesX[butterflyPerchesArrayLength-1] = NewX;
		butterflyPerchesY[butterflyPerchesArrayLength-1] = NewY;
		perchAvailable[butterflyPerchesArrayLength-1] = true;
	}

	/// <summary>
	/// The zoom target is stored for other scripts to read. aPlantDied blocks the win test in
	/// FixedUpdate until the next Awake.
	/// </summary>
	public static void DeadPlant(float ZoomX, float ZoomY)
	{
		aPlantDied = true;
		zoomX = ZoomX;
		zoomY = ZoomY;
	}

	//PRIVATES

	private IEnumerator ScreenshotEncode()
	{
		// wait for graphics to render
		yield return new WaitForEndOfFrame();
		
		// create a texture to pass to encoding
		Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		
		// put buffer into texture
		texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		// Apply is needed after ReadPixels to commit the captured pixels to the texture.
		texture.Apply();
		
		// split the process up--ReadPixels() and the GetPixels() call inside of the encoder are both pretty heavy
		yield return 0;
		
		// Encoding waits until the frame after the capture, so the two costly steps fall in
		// separate frames.
		byte[] bytes = texture.EncodeToPNG();
		
		//Get current time
		string date = System.DateTime.Now.ToString("MM.dd.yyyy");
		// "hh" is a 12-hour clock, so morning and evening shots in the same minute get the same
		// time text. Only count tells them apart.
		string time = System.DateTime.Now.ToString("hh.mm");

		// save our image
		System.IO.File.WriteAllBytes(Application.dataPath + "/../LTBL_Screenshot_" + date + "-" + time + "_" + count +".png", bytes);
		// Incremented only after a successful write.
		count++;
		
		// Tell unity to delete the texture, by default it seems to keep hold of it and memory crashes will occur after too many screenshots.
		DestroyObject( texture );
	}
	#endregion
}
