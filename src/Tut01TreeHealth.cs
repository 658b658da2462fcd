/*
 * Shows a tree-health fill and ring once four branches have been added, and pulses their alpha
 * between 0 and 0.4 with chained iTween ramps. A fifth branch stops the running tween and plays
 * one last fade down. A finished tree marks the icon done, so the pulse ends when the current ramp
 * completes.
 */
using UnityEngine;

public class Tut01TreeHealth : MonoBehaviour {

	public GameObject fill;
	public GameObject ring;
	float alphaLevel;
	float minAlpha;
	float rampTime = 1;
	float maxAlpha = .4f;
	
	bool rampingUp = true;
	bool startRamp = true;

	bool iconDone;
	int numBranchesStart = 4;
	bool isActive;

	// Use this for initialization
	void Start () {
		SetAlpha(0);
		fill.SetActive(false);
		ring.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (!isActive) {
			// Equality means activation needs the count to be exactly four on some frame.
			if (ManagerValues.numBranchesAdded == numBranchesStart) {
				fill.SetActive(true);
				ring.SetActive(true);
				isActive = true;
			}
		}

		if (isActive) {
			if (!iconDone) {
				if (numBranchesStart < ManagerValues.numBranchesAdded) {
					// Stopping the tween cancels a ramp in progress, and the forced fade-down then
					// restarts from maxAlpha.
					iTween.Stop(gameObject);
					rampingUp = false;
					startRamp = true;
					iconDone = true;
				}
			}
			
			RampCheck();
			
			// Stops re-arming without cancelling, so the icon keeps whatever alpha the current
			// ramp ends at, 0.4 if it was ramping up.
			if (ManagerValues.treeFinished) {
				iconDone = true;
			}
		}
		
		
	}
	
	void RampCheck() {
		if (startRamp) {
			if (rampingUp) {
				iTween.ValueTo( gameObject, iTween.Hash("from",minAlpha,"to",maxAlpha,"easeType","easeOutQuad","time",rampTime,"onupdate","SetAlpha","onComplete","DoneRamping","onCompleteTarget",gameObject));
			} else {
				iTween.ValueTo( gameObject, iTween.Hash("from",maxAlpha,"to",minAlpha,"easeType","easeInQuad","time",rampTime,"onupdate","SetAlpha","onComplete","DoneRamping","onCompleteTarget",gameObject));
			}
			
			// Cleared for both directions so only one tween is started per completion.
			startRamp = false;
		}
	}
	
	void SetAlpha (float AlphaLevel) {		
		Color tempAlpha = fill.renderer.material.GetColor("_TintColor");
        tempAlpha.a = AlphaLevel;
        fill.renderer.material.SetColor ("_TintColor", tempAlpha);
		
		tempAlpha = ring.renderer.material.GetColor("_TintColor");
        tempAlpha.a = AlphaLevel;
        ring.renderer.material.SetColor ("_TintColor", tempAlpha);
	}
	
	void DoneRamping() {
		// Once iconDone is set, no further ramp is queued.
		if (!iconDone) {
			rampingUp = !rampingUp;
			startRamp = true;
		}
	}
	
	void TurnOff() {
		gameObject.SetActive(false);
	}
	
}
