/*
 * Pulses the ring's alpha between 0 and 0.28 while the shared tut02step01finished flag is set,
 * chaining iTween ramps through DoneRamping. Once the tutorial branch is selected during a fade
 * down, that ramp's completion deactivates the object instead of starting another.
 */
using UnityEngine;

public class Tut02SelectionRings : MonoBehaviour {
	
	float alphaLevel;
	float minAlpha;
	float rampTime = 1.33f;
	float maxAlpha = .28f;
	
	bool rampingUp = true;
	bool startRamp = true;
	bool done;
	bool pauseRamp;
	bool tut02step02finished;
	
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
	void Start () {
		SetAlpha (0);
		// Resets the shared flag; Tut02Pictures resets it too, and both only write false, so their
		// order does not matter.
		ManagerValues.tut02step01finished = false;
	}
	
	// Update is called once per frame
	void Update () {
		// If the flag clears mid-ramp, that ramp still completes and re-arms, but no new ramp
		// starts until the flag is set again.
		if (ManagerValues.tut02step01finished) {			
			RampCheck();
		}
		
		// done latches only while fading down, so the ring ends at alpha 0.
		if (ManagerValues.tutorialBranchSelected && !rampingUp) {
			done = true;
		}
	}
	
	void RampCheck() {
		
		if (startRamp) {
			
			if (rampingUp && !pauseRamp) {
				startRamp = false;
				iTween.ValueTo( gameObject, iTween.Hash("from",minAlpha,"to",maxAlpha,"easeType","easeOutQuad","time",rampTime,"onupdate","SetAlpha","onComplete","DoneRamping","onCompleteTarget",gameObject));
			} else if (!rampingUp) {				
				startRamp = false;

				iTween.ValueTo( gameObject, iTween.Hash("from",maxAlpha,"to",minAlpha,"easeType","easeInQuad","time",rampTime,"onupdate","SetAlpha","onComplete","DoneRamping","onCompleteTarget",gameObject));
			}
		}
	}
	
	void SetAlpha (float AlphaLevel) {
		alphaLevel = AlphaLevel;
		
		Color tempAlpha = renderer.material.GetColor("_TintColor");
        tempAlpha.a = alphaLevel;
        renderer.material.SetColor ("_TintColor", tempAlpha);

	}
	
	void DoneRamping() {
		if (!done) {
			rampingUp = !rampingUp;
			startRamp = true;
		} else {
			gameObject.SetActive(false);
		}
	}
	
	void OnSlideDown() {
		tut02step02finished = true;
	}
}
