/*
 * Shows a sequence of tree-health captions on a backdrop once four branches are added, adjusting
 * position and scale for narrower aspect ratios. Each frame it consumes the shared
 * tutorialBranchPlaced flag to fade the current caption out. NewText then swaps in the next
 * texture and requests a fade-in. After the last caption the object deactivates. The backdrop
 * follows the caption's alpha only during the first fade-in and the final fade-out.
 */
using UnityEngine;

public class Tut01TreeText : MonoBehaviour {

	public GameObject textBackdrop;
	public Texture[] healthText;
	public Texture[] healthTextMobile;
	
	bool isActive;

	bool fadeOutTextNow;
	int currentMember;

	/// <summary>
	/// Horizontal nudge in unscaled units, applied only on screens narrower than 1.7.
	/// </summary>
	float aspectAdjust = -10;
	float maxAlphaText = .5f;
	/// <summary>
	/// Starts true so the first caption fades in on the first active frame.
	/// </summary>
	bool fadeInTextNow = true;

	bool fadeBackdrop = true;
	float fadeoutTime = .5f;
	float fadeinTime = .5f;
	
	// Use this for initialization
	void Start () {
		SetAlphaText(0);
		
		renderer.enabled = false;
		textBackdrop.renderer.enabled = false;
		
		// For example, a 4:3 screen (1.33) shifts left by 10 times scaleFactor and shrinks to 93%,
		// while 16:9 (1.78) is left unchanged.
		if (Camera.main.aspect < 1.7f) {
			aspectAdjust *= ManagerValues.scaleFactor;
			transform.SetPositionX(transform.position.x + aspectAdjust);
			transform.localScale *= .93f;
		}
		
		if (ManagerValues.useMobile) {
			for (int i=0; i < healthText.Length; i++) {
				// Each mobile array must be at least as long as its desktop array; element 0 is
				// shown at once.
				healthText[i] = healthTextMobile[i];
				if (i == 0) {
					renderer.material.mainTexture = healthText[i];
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!isActive) {
			if (ManagerValues.numBranchesAdded == 4) {
				// If the latest attach point is above 40 scaled units, the caption moves down to
				// -106 scaled units.
				if (ManagerValues.mostRecentAttachY > 40 * ManagerValues.scaleFactor) {
					//You've filled title str, move down to offset for aspect ratio changes in iPad
					transform.SetPositionY(-106 * ManagerValues.scaleFactor);
				}
				renderer.enabled = true;
				textBackdrop.renderer.enabled = true;
				isActive = true;
			}
		}
		
		if (isActive) {
			TextCheck();
			
			// A pending fade-out takes precedence, and a fade-in request waits for a later frame.
			if (fadeOutTextNow) {
				FadeOutText();
			} else if (fadeInTextNow) {
				FadeInText();
			}
		}
	}
	
	void TextCheck() {
		if (ManagerValues.tutorialBranchPlaced) {
			fadeOutTextNow = true;
			// Consuming the flag makes each placement advance one caption.
			ManagerValues.tutorialBranchPlaced = false;
		}
	}
	
	void FadeOutText() {
		fadeOutTextNow = false;
		
		// While the final caption fades out, the backdrop is included again so it disappears with
		// it.
		if (currentMember == healthText.Length - 1) {//remove backgrund when done
			fadeBackdrop = true;
		}

		iTween.ValueTo( gameObject, iTween.Hash("from",maxAlphaText,"to",0,"easeType","linear","time",fadeoutTime,"onupdate","SetAlphaText","onComplete","NewText","onCompleteTarget",gameObject));
	}
	
	void NewText() {
		fadeInTextNow = true;
		
		currentMember += 1;
		
		if (currentMember < healthText.Length) {
			renderer.material.mainTexture = healthText[currentMember];
		} else {
			fadeInTextNow = false;
			gameObject.SetActive(false);
		}
	}
	
	void FadeInText() {
		fadeInTextNow = false;
		// At the end of the fade-in the backdrop stops following the caption, holding it at 0.5
		// between captions.
		iTween.ValueTo( gameObject, iTween.Hash("from",0,"to",maxAlphaText,"easeType","linear","time",fadeinTime,"onupdate","SetAlphaText","oncomplete","SetFadeBackdropFalse","oncomplettarget",gameObject));
	}
	
	void SetAlphaText (float AlphaLevel) {		
		Color tempAlpha = renderer.material.GetColor("_TintColor");
        tempAlpha.a = AlphaLevel;
        renderer.material.SetColor ("_TintColor", tempAlpha);
		
		if (fadeBackdrop) {
			tempAlpha = textBackdrop.renderer.material.GetColor("_TintColor");
	        tempAlpha.a = AlphaLevel;
	        textBackdrop.renderer.material.SetColor ("_TintColor", tempAlpha);
		}
	}
	
	void SetFadeBackdropFalse() {
		fadeBackdrop = false;
	}
	
}
