/*
 * Pulses the selection ring's alpha between 0 and 0.28 with chained iTween ramps once scrolling
 * has started. Each ramp's completion (DoneRamping) flips the direction and re-arms RampCheck.
 * After the shared tut01step01finished flag is set, the ring deactivates at the end of its next
 * fade down.
 */
using UnityEngine;

public class Tut01SelectionRings : MonoBehaviour {
	
	float alphaLevel;
	float minAlpha;
	float rampTime = 1.33f;
	float maxAlpha = .28f;
	
	bool rampingUp = true;
	bool startRamp = true;

	bool done;
	bool pauseRamp;
	bool tut05finished;

	void OnEnable() {
		ManagerEvents.onScrollingStarted += ScrollingStarted;
	}
	
	void OnDisable() {
		UnsubscribeEvent();
	}
	
	void OnDestroy() {
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent() {
		ManagerEvents.onScrollingStarted -= ScrollingStarted;
	}
	
	void Start () {
		// Resets the shared step flag so a stale true value cannot end the pulse early.
		ManagerValues.tut01step01finished = false;
		SetAlpha(0);
	}
	
	// Update is called once per frame
	void Update () {
		if (tut05finished) {
			// done latches only while the ring is fading down, so the ring vanishes at alpha 0
			// rather than mid-glow.
			if (ManagerValues.tut01step01finished && !rampingUp) {
				done = true;
			}
			
			RampCheck();

			
			// While the branch is held selected, no new up-ramp begins, so the ring rests at
			// minimum; a running down-ramp still completes.
			if (ManagerValues.tutorialBranchSelected) {
				pauseRamp = true;
			} else {
				pauseRamp = false;
			}
		}
	}
	
	void RampCheck() {
		
		if (startRamp) {
			
			// startRamp is cleared only when a ramp actually starts, so a paused up-ramp is
			// retried every frame.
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

	void ScrollingStarted() {
		tut05finished = true;
		ManagerEvents.onScrollingStarted -= ScrollingStarted;
	}
}
