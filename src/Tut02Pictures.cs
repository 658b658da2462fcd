/*
 * Steps a tutorial picture and caption through instruction textures. The first advance waits for
 * the shared tut02step01finished flag, and later advances follow slide-down events counted by
 * OnSlideDown. The caption fades out and back in at every step. The picture fades out only while
 * branchCounter is 0 or on the last caption, and fades in only when branchCounter is exactly 1.
 * NewInstruction swaps textures between the fades and deactivates both objects after the last
 * caption.
 */
using UnityEngine;

public class Tut02Pictures : MonoBehaviour {

	public GameObject text;
	public GameObject textBackdrop;
	public Texture[] instructions;
	public Texture[] instructionsText;
	public Texture[] instructionsMobile;
	public Texture[] instructionsTextMobile;
	
	bool fadeOutNow;
	bool fadeBackNow;
	
	/// <summary>
	/// Starts false so the backdrop stays untouched until the final caption fades out.
	/// </summary>
	bool fadeBackdrop;
	float fadeoutTime = .5f;
	float fadeinTime = 1f;
	
	bool tut02Step01finished;
	bool tut02Step02Start;
	bool tut02Step02finished;
	
	bool done;
	int currentMember;
	
	/// <summary>
	/// branchCounter counts slide-down events; useBranchCounter is a one-shot request that
	/// OnSlideDown sets and InstructionCheck consumes.
	/// </summary>
	int branchCounter;
	bool useBranchCounter;
	
	void OnEnable() {
		ManagerEvents.onSlideDown += OnSlideDown;
	}
	
	void OnDisable() {
		UnsubscribeEvent();
	}
	
	void OnDestroy() {
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent() {
		ManagerEvents.onSlideDown -= OnSlideDown;
	}

	// Use this for initialization
	public void Start () {
		// Resets the shared flag so a leftover true value cannot trigger the first advance.
		ManagerValues.tut02step01finished = false;
		
		// Desktop textures are shown first and replaced below when running on mobile; each mobile
		// array must be at least as long as its desktop array.
		renderer.material.mainTexture = instructions[0];
		text.renderer.material.mainTexture = instructionsText[0];
		
		//Change textures if using mobile
		if (ManagerValues.useMobile) {

			for (int i=0; i < instructions.Length; i++) {
				instructions[i] = instructionsMobile[i];
				if (i == 0) {
					renderer.material.mainTexture = instructionsMobile[i];
				}
			}
			for (int i=0; i < instructionsText.Length; i++) {
				instructionsText[i] = instructionsTextMobile[i];
				if (i == 0) {
					text.renderer.material.mainTexture = instructionsText[i];
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (!done) {

			//check for instructions
			InstructionCheck ();
			
			if (fadeOutNow) {
				FadeOut();
			}
			
			if (fadeBackNow) {
				FadeBackIn ();
			}			
		}
	}
	
	void InstructionCheck() {

		if (!tut02Step01finished) {
			if (ManagerValues.tut02step01finished) {
				fadeOutNow = true;
				tut02Step01finished = true;
			}
		} else if (useBranchCounter) {
			fadeOutNow = true;
			useBranchCounter = false;
		}
	}
	
	void FadeOut() {
		fadeOutNow = false;
		
		if (currentMember == instructionsText.Length - 1) {//remove backgrund when done
			fadeBackdrop = true;
		}
		
		// The caption fade drives NewInstruction.
		iTween.ValueTo( gameObject, iTween.Hash("from",.5f,"to",0,"easeType","linear","time",fadeoutTime,"onupdate","SetAlphaText","onComplete","NewInstruction","onCompleteTarget",gameObject));

		// For example, on the first step branchCounter is 0, so the picture fades too; with three
		// captions it fades again when currentMember is 2.
		if (branchCounter == 0 || currentMember >= instructionsText.Length - 1) {
			iTween.ValueTo( gameObject, iTween.Hash("from",.5f,"to",0,"easeType","linear","time",fadeoutTime,"onupdate","SetAlphaPic"));
		}
	}
	
	void NewInstruction() {
		fadeBackNow = true;
		
		currentMember += 1;
		
		if (currentMember < instructionsText.Length) {
			text.renderer.material.mainTexture = instructionsText[currentMember];
			// When captions outnumber pictures, the picture keeps its previous texture.
			if (currentMember < instructions.Length) {
				renderer.material.mainTexture = instructions[currentMember];
			}
		} else {
			fadeBackNow = false;
			done = true;
			gameObject.SetActive(false);
			text.SetActive(false);
		}
	
	}
	
	void FadeBackIn() {
		
		fadeBackNow = false;
		
		iTween.ValueTo( gameObject, iTween.Hash("from",0,"to",.5f,"easeType","linear","time",fadeinTime,"onupdate","SetAlphaText"));

		if (branchCounter == 1) {
			// The picture fades in over fadeoutTime (0.5 s) while the caption takes fadeinTime (1
			// s).
			iTween.ValueTo( gameObject, iTween.Hash("from",0,"to",.5f,"easeType","linear","time",fadeoutTime,"onupdate","SetAlphaPic"));
		}
	}
	
	void SetAlphaText (float AlphaLevel) {		
		Color tempAlpha = text.renderer.material.GetColor("_TintColor");
        tempAlpha.a = AlphaLevel;
        text.renderer.material.SetColor ("_TintColor", tempAlpha);
		
		if (fadeBackdrop) {
			tempAlpha = textBackdrop.renderer.material.GetColor("_TintColor");
	        tempAlpha.a = AlphaLevel;
	        textBackdrop.renderer.material.SetColor ("_TintColor", tempAlpha);
		}
	}
	
	
	/// <summary>
	/// iTween onupdate target that sets only the picture's _TintColor alpha.
	/// </summary>
	void SetAlphaPic (float AlphaLevel) {
		Color tempAlpha = renderer.material.GetColor("_TintColor");
        tempAlpha.a = AlphaLevel;
        renderer.material.SetColor ("_TintColor", tempAlpha);
	}
	
	void OnSlideDown() {
		branchCounter ++;
		useBranchCounter = true;
	}
}
