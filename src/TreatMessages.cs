/*
 * Shows tutorial messages over the level and fades each one in or out as
 * ManagerValues.numTotalAdded grows. Start shifts and scales the group for narrower screens, picks
 * the placement texture from the loaded level's name, aligns the message visuals on one x and
 * hides three of them. Every frame, Update runs a chain of checks, each starting only once the
 * previous message object has been deactivated. The chain past the placement message runs only on
 * the level that sets isFirstTreatUnlock. The bird-touched event and the slide-down event also end
 * messages early. iTween drives every fade by calling the SetAlpha methods by name.
 */
using UnityEngine;

public class TreatMessages : MonoBehaviour {
	public GameObject visualCollectAll;
	public GameObject visualPlacement;
	public GameObject visualTouchBird;
	public GameObject visualWildlifeReacts;
	public GameObject textBackdrop;
	public Texture[] texPlacement;
	/// <summary>
	/// Index into texPlacement chosen by SetTexPlacement; it stays 0 for any level name not listed
	/// there.
	/// </summary>
	private int texPlacementMember;
	/// <summary>
	/// Set only for GameLevel06. It enables the touch-bird, wildlife-reacts and collect-all
	/// messages and keeps the text backdrop when the placement message fades.
	/// </summary>
	private bool isFirstTreatUnlock=false;
	
	/// <summary>
	/// For each message, "displayed" means it has been faded in and "done" means its fade-out has
	/// started, so Update stops checking it.
	/// </summary>
	private bool displayedPlacement=false;
	private bool donePlacement=false;
	private bool displayedTouchBird=false;
	private bool doneTouchBird=false;
	private bool displayedWildlifeReacts=false;
	private bool doneWildlifeReacts=false;
	private bool displayedCollectAll=false;
	private bool doneCollectAll=false;

	/// <summary>
	/// Duration in seconds of every fade. Messages fade between alpha 0 and .5, never to full
	/// opacity.
	/// </summary>
	private float fadeTime=0.5f;
	/// <summary>
	/// Shift in x for narrow screens, multiplied by ManagerValues.scaleFactor in Start before use.
	/// </summary>
	private float aspectAdjust=-18f;
	
	/// <summary>
	/// Both handlers are removed in OnDisable and again in OnDestroy. Removing a delegate that is
	/// no longer subscribed is a no-op, so the double call is harmless.
	/// </summary>
	void OnEnable () {
		ManagerEvents.onSlideDown += SlideDown;
		ManagerEvents.onBirdTouched += BirdTouched;
	
	}
	
	void OnDisable () {
	
		UnsubscribeEvent ();
	}
	
	void OnDestroy () {
		UnsubscribeEvent ();
	}
	
	void UnsubscribeEvent () {
		ManagerEvents.onSlideDown -= SlideDown;
		ManagerEvents.onBirdTouched -= BirdTouched;
	}
	
	// Use this for initialization
	void Start () {
		// Aspects under 1.7 include 4:3 (1.33) and 16:10 (1.6). These move the whole group left by
		// 18 scaled units and shrink it to 93%, while 16:9 (1.78) is left as placed.
		if (Camera.main.aspect<1.7f) {
			aspectAdjust*=ManagerValues.scaleFactor;
			transform.SetPositionX(transform.position.x+aspectAdjust);
			transform.localScale*=.93f;
		}
	
		// The texture is set before the visuals are aligned to the placement visual's x, and alpha
		// is zeroed last.
		SetTexPlacement();
		UnifyPositionsX();
		
		InitialAlpha();
		displayedPlacement=true;
	}
	
	// Update is called once per frame
	void Update () {
		// Each later check waits for the previous visual to be deactivated, which happens in a
		// fade's oncomplete or in the bird-touched fade. The messages therefore appear one at a
		// time.
		if (!donePlacement) CheckPlacement ();
		if (isFirstTreatUnlock) {
			if (!doneTouchBird && !visualPlacement.activeSelf) CheckTouchBird ();		
			if (!doneWildlifeReacts && !visualTouchBird.activeSelf) CheckWildlifeReacts ();		
			if (!doneCollectAll && !visualWildlifeReacts.activeSelf) CheckCollectAll ();
		}
	}
	
	private void CheckPlacement () {
		if (ManagerValues.numTotalAdded>0) {
			// iTween calls the "onupdate" method by name with each tweened value from .5 to 0, and
			// after .5 s the "oncomplete" method hides the object.
			iTween.ValueTo(gameObject, iTween.Hash("from", .5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaPlacement", "oncomplete", "DeactivatePlacement"));			
			// On levels other than GameLevel06 there are no further messages, so the backdrop
			// fades as well and every message object is switched off.
			if (!isFirstTreatUnlock) iTween.ValueTo(gameObject, iTween.Hash("from", .5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaTextBackdrop", "oncomplete", "DeactivateAll"));			
			donePlacement=true;
		}
	}
	
	private void CheckTouchBird () {
		// Fires only while exactly one treat has been added. No done flag is set here; that
		// happens in BirdTouched.
		if (!displayedTouchBird && ManagerValues.numTotalAdded == 1) {
			visualTouchBird.SetActive(true);
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaTouchBird"));			
			displayedTouchBird=true;
		} 
	}
	
	private void CheckWildlifeReacts () {
		if (!displayedWildlifeReacts) {
			if (ManagerValues.numTotalAdded == 1) {
				visualWildlifeReacts.SetActive(true);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaWildlifeReacts"));			
				displayedWildlifeReacts=true;
			} 
		} else if (ManagerValues.numTotalAdded > 1) {
			iTween.ValueTo(gameObject, iTween.Hash("from", .5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaWildlifeReacts", "oncomplete", "DeactivateWildlifeReacts"));			
			doneWildlifeReacts=true;
		}
	}
	
	private void CheckCollectAll () {
		if (!displayedCollectAll) {
			// Requires exactly two treats. The text backdrop is reactivated here with whatever
			// alpha it currently has.
			if (ManagerValues.numTotalAdded == 2) {
				visualCollectAll.SetActive(true);
				textBackdrop.SetActive(true);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaCollectAll"));			
				displayedCollectAll=true;
			}
		} else if (ManagerValues.numTotalAdded > 2) {
			// The third treat ends the tutorial: the collect-all message and the backdrop fade
			// together, and DeactivateAll then switches off every visual.
			iTween.ValueTo(gameObject, iTween.Hash("from", .5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaCollectAll", "oncomplete", "DeactivateAll"));			
			iTween.ValueTo(gameObject, iTween.Hash("from", .5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaTextBackdrop"));			
			doneCollectAll=true;
		}
	}
	
	private void SetTexPlacement () {
		// The level name picks the texture index; for example, GameLevel10 gives index 5.
		string curLevel=Application.loadedLevelName;
		if (curLevel=="GameLevel06") {
			texPlacementMember=1;
			isFirstTreatUnlock=true;
		} else if (curLevel=="GameLevel07") {
			texPlacementMember=3;
		} else if (curLevel=="GameLevel10") {
			texPlacementMember=5;
		} else if (curLevel=="GameLevel13") {
			texPlacementMember=2;
		} else if (curLevel=="GameLevel18") {
			texPlacementMember=0;
		}
		// texPlacement must hold at least six textures, because index 5 is the largest chosen
		// above.
		visualPlacement.renderer.material.mainTexture=texPlacement[texPlacementMember];	
	}
	
	private void UnifyPositionsX () {
		// Each visual gets the placement visual's world x and keeps its own y and z, so the
		// messages line up after the narrow-screen shift in Start.
		visualCollectAll.transform.position=new Vector3(visualPlacement.transform.position.x, visualCollectAll.transform.position.y, visualCollectAll.transform.position.z);;
		visualTouchBird.transform.position=new Vector3(visualPlacement.transform.position.x, visualTouchBird.transform.position.y, visualTouchBird.transform.position.z);;
		visualWildlifeReacts.transform.position=new Vector3(visualPlacement.transform.position.x, visualWildlifeReacts.transform.position.y, visualWildlifeReacts.transform.position.z);
		
	}
	
	private void DeactivateCollectAll () {
		visualCollectAll.SetActive(false);
	}
	
	private void DeactivatePlacement () {
		visualPlacement.SetActive(false);
	}
	
	private void DeactivateTouchBird () {
		visualTouchBird.SetActive(false);
	}
	
	private void DeactivateWildlifeReacts () {
		visualWildlifeReacts.SetActive(false);
	}
	
	/// <summary>
	/// Used as the oncomplete of the final fades; it also switches off the backdrop.
	/// </summary>
	private void DeactivateAll () {
		visualCollectAll.SetActive(false);
		visualPlacement.SetActive(false);
		visualTouchBird.SetActive(false);
		visualWildlifeReacts.SetActive(false);
		textBackdrop.SetActive(false);
	}
	
	/// <summary>
	/// Only the three follow-up messages start invisible. The placement visual and the backdrop
	/// keep their authored alpha, because the placement message is on screen from the start.
	/// </summary>
	private void InitialAlpha () {
		Color col=visualTouchBird.renderer.material.GetColor("_TintColor");
		col.a=0;
		visualTouchBird.renderer.material.SetColor("_TintColor", col);

		col=visualWildlifeReacts.renderer.material.GetColor("_TintColor");
		col.a=0;
		visualWildlifeReacts.renderer.material.SetColor("_TintColor", col);

		col=visualCollectAll.renderer.material.GetColor("_TintColor");
		col.a=0;
		visualCollectAll.renderer.material.SetColor("_TintColor", col);
	}
	
	private void SetAlphaCollectAll (float Alpha) {	
		Color col=visualCollectAll.renderer.material.GetColor("_TintColor");
		col.a=Alpha;
		visualCollectAll.renderer.material.SetColor("_TintColor", col);
	}
	
	private void SetAlphaPlacement (float Alpha) {	
		Color col=visualPlacement.renderer.material.GetColor("_TintColor");
		col.a=Alpha;
		visualPlacement.renderer.material.SetColor("_TintColor", col);
	}
	
	private void SetAlphaTouchBird (float Alpha) {	
		Color col=visualTouchBird.renderer.material.GetColor("_TintColor");
		col.a=Alpha;
		visualTouchBird.renderer.material.SetColor("_TintColor", col);
	}
	
	private void SetAlphaWildlifeReacts (float Alpha) {	
		Color col=visualWildlifeReacts.renderer.material.GetColor("_TintColor");
		col.a=Alpha;
		visualWildlifeReacts.renderer.material.SetColor("_TintColor", col);
	}
	
	private void SetAlphaTextBackdrop (float Alpha) {	
		Color col=textBackdrop.renderer.material.GetColor("_TintColor");
		col.a=Alpha;
		textBackdrop.renderer.material.SetColor("_TintColor", col);
	}
	
	/// <summary>
	/// Handles the slide-down event. On GameLevel06 it ends the placement message early if it is
	/// still showing, which lets the touch-bird check begin.
	/// </summary>
	private void SlideDown () {
		if (isFirstTreatUnlock) {
			if (visualPlacement.activeSelf) {
				iTween.ValueTo(gameObject, iTween.Hash("from", .5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaPlacement", "oncomplete", "DeactivatePlacement"));			
				donePlacement=true;				
			}
		}
	}

	/// <summary>
	/// Runs on every bird-touched event, whether or not the message is visible. Deactivating the
	/// visual in oncomplete is what unblocks the wildlife-reacts check.
	/// </summary>
	private void BirdTouched () {
		iTween.ValueTo(gameObject, iTween.Hash("from", .5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaTouchBird", "oncomplete", "DeactivateTouchBird"));			
		doneTouchBird=true;	
	}
}
