/*
 * Steps a tutorial picture and its caption through a series of textures, fading each pair out and
 * the next in with iTween. Nothing is polled until the scrolling-started event fires.
 * ScrollingStarted then fades the first pair in and enables the per-frame checks of shared
 * ManagerValues flags. The first check waits for a tutorial branch to be selected, and later
 * checks wait for each branch placement. Each hit starts FadeOut, whose completion calls
 * NewInstruction to swap textures and request FadeBackIn on the next Update; after the last
 * caption both objects are deactivated.
 */
using UnityEngine;

public class Tut01Pictures : MonoBehaviour {

	public GameObject text;
	public GameObject textBackdrop;
	public GameObject ground;
	public Texture[] instructionsPics;
	public Texture[] instructionsText;
	public Texture[] instructionsPicsMobile;
	public Texture[] instructionsTextMobile;

	/// <summary>
	/// One-frame requests set by the checks or by tween callbacks and cleared by the method they
	/// trigger, so each fade starts exactly once.
	/// </summary>
	bool fadeOutNow;
	bool fadeBackNow;

	/// <summary>
	/// Starts true so the backdrop fades in with the first caption. FadeBackdropFalse then clears
	/// it, leaving the backdrop at its alpha until the last caption fades out.
	/// </summary>
	bool fadeBackdrop = true;
	float fadeoutTime = 0.5f;
	float fadeinTime = 0.5f;

	/// <summary>
	/// Offsets for the second and third placements in unscaled units; Start multiplies them by
	/// scaleFactor once.
	/// </summary>
	float xPosition2 = 117;
	float yPosition2 = -150;

	float xPosition3 = 216;

	bool mouseInstructionDone;

	bool done;
	int currentMember;
	/// <summary>
	/// Counts fade-ins. At 0 placement is unchanged; at 1 the picture moves to the second spot
	/// under ground; at 2 only x moves to the third spot; from 3 on it stays put.
	/// </summary>
	int positionCounter;
	float scaleFactor;
	bool tut05finished;
	bool tut01started;

	void OnEnable() {
		ManagerEvents.onScrollingStarted += ScrollingStarted;
	}

	void OnDisable() {
		UnsubscribeEvent();
	}

	void OnDestroy() {
		UnsubscribeEvent();
	}

	protected void UnsubscribeEvent() {
		ManagerEvents.onScrollingStarted -= ScrollingStarted;
	}

	// Use this for initialization
	public void Start () {
		// Horizontal position is half the screen width minus the scaled icon inset; vertical is
		// 23% of the screen height below the origin, e.g. -184 on an 800-pixel-high screen.
		transform.position = new Vector3(ManagerValues.screenWidthHalf - ManagerBranches.iconXinsetScaled, -Screen.height * 0.23f, transform.position.z);

		scaleFactor = ManagerValues.scaleFactor;
		xPosition2 *= scaleFactor;
		yPosition2 *= scaleFactor;
		xPosition3 *= scaleFactor;

		//Change textures if using mobile
		if (ManagerValues.useMobile) {
			// Mobile textures overwrite the desktop ones index by index, so each mobile array must
			// be at least as long as its desktop array; element 0 is shown at once.
			for (int i=0; i < instructionsPics.Length; i++) {
				instructionsPics[i] = instructionsPicsMobile[i];
				if (i == 0) {
					renderer.material.mainTexture = instructionsPics[i];
				}
			}
			for (int i=0; i < instructionsText.Length; i++) {
				instructionsText[i] = instructionsTextMobile[i];
				if (i == 0) {
					text.renderer.material.mainTexture = instructionsText[i];
				}
			}
		}

		// Starts fully transparent; the fade-in waits for the scrolling event.
		SetAlpha (0);
	}

	// Update is called once per frame
	void Update () {
		if (tut05finished) {
			if (!done) {

				//check for instructions
				if (!mouseInstructionDone) {//tutorialBranch w/o mouse
					// The selection check succeeds once, after which only branch placements
					// advance the captions.
					MouseInstructionCheck ();
				} else {
					InstructionCheck ();
				}

				if (fadeOutNow) {
					FadeOut ();
				}

				if (fadeBackNow) {
					FadeBackIn ();
				}

			}
		}
	}
	
	void MouseInstructionCheck() {
		if (ManagerValues.tutorialBranchSelected) {
			fadeOutNow = true;
			mouseInstructionDone = true;
		}
	}
	
	void InstructionCheck() {
		if (ManagerValues.tutorialBranchPlaced) {
			fadeOutNow = true;
			// Clearing the shared flag consumes the placement, so one placement advances exactly
			// one caption; Tut01TreeText also clears this flag when it reads it.
			ManagerValues.tutorialBranchPlaced = false;
		}
	}
	
	void FadeOut() {
		fadeOutNow = false;
		
		// While the final caption fades out, the backdrop is included again so it disappears with
		// it.
		if (currentMember == instructionsText.Length - 1) {//remove backgrund when done
			fadeBackdrop = true;
		}
		
		// Alpha runs from 0.5 to 0 through SetAlpha, and NewInstruction is called at the end.
		iTween.ValueTo( gameObject, iTween.Hash("from",.5f,"to",0,"easeType","linear","time",fadeoutTime,"onupdate","SetAlpha","onComplete","NewInstruction","onCompleteTarget",gameObject));
	}
	
	void NewInstruction() {
		fadeBackNow = true;
		
		// With three captions, successive fade-outs move currentMember to 1, then 2, then 3, and 3
		// ends the sequence.
		currentMember += 1;
		
		if (currentMember < instructionsText.Length) {
			text.renderer.material.mainTexture = instructionsText[currentMember];
			
			if (currentMember < instructionsPics.Length) {
				renderer.material.mainTexture = instructionsPics[currentMember];
			} else {
				renderer.enabled = false;
			}

		} else {
			// done stops all polling in Update, and both the picture and the caption object are
			// deactivated.
			fadeBackNow = false;
			done = true;
			gameObject.SetActive(false);
			text.SetActive(false);
		}
	
	}
	
	void FadeBackIn() {	
		fadeBackNow = false;

		if (positionCounter == 0) {
			tut01started = true;
			positionCounter = 1;
		} else if (positionCounter == 1) {
			transform.SetPositionX (xPosition2);
			transform.SetPositionY (yPosition2);
			transform.parent = ground.transform;
			positionCounter = 2;
		} else if (positionCounter == 2) {
			transform.SetPositionX (xPosition3);
			positionCounter = 3;
		}
		
		// Fades back to 0.5. On completion the backdrop stops following later caption fades.
		iTween.ValueTo( gameObject, iTween.Hash("from",0,"to",.5f,"easeType","linear","time",fadeinTime,"onupdate","SetAlpha","oncomplete","FadeBackdropFalse"));
	}
	
	/// <summary>
	/// iTween onupdate target: writes the alpha into _TintColor of the picture and caption
	/// materials, and into the backdrop only while fadeBackdrop is set.
	/// </summary>
	void SetAlpha (float AlphaLevel) {		
		Color tempAlpha = renderer.material.GetColor("_TintColor");
        tempAlpha.a = AlphaLevel;
        renderer.material.SetColor ("_TintColor", tempAlpha);
		
		tempAlpha = text.renderer.material.GetColor("_TintColor");
        tempAlpha.a = AlphaLevel;
        text.renderer.material.SetColor ("_TintColor", tempAlpha);
		
		if (fadeBackdrop) {
			tempAlpha = textBackdrop.renderer.material.GetColor("_TintColor");
	        tempAlpha.a = AlphaLevel;
	        textBackdrop.renderer.material.SetColor ("_TintColor", tempAlpha);
		}
	}
	
	void FadeBackdropFalse() {
		fadeBackdrop = false;
	}

	/// <summary>
	/// A one-shot handler that unsubscribes after the first event; its FadeBackIn call runs with
	/// positionCounter 0, so the first caption appears in place.
	/// </summary>
	void ScrollingStarted() {
		tut05finished = true;
		FadeBackIn ();
		ManagerEvents.onScrollingStarted -= ScrollingStarted;
	}
}
