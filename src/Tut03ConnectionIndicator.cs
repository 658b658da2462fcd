/*
 * Moves a spinning indicator through three connection points as branches are added. It fades in
 * when the branch count reaches four. At five, six and seven branches it fades out, and each
 * fade-out's completion either shifts it by a scaled offset and fades it in again or deactivates
 * it. The started and finished flag pairs make each step run once and in order, because the checks
 * for steps two and three wait for the callbacks that start them.
 */
using UnityEngine;

public class Tut03ConnectionIndicator : MonoBehaviour {
	
	bool startedStep1;
	bool finishedStep1;
	
	bool startedStep2;
	bool finishedStep2;
	
	bool startedStep3;
	bool finishedStep3;
	
	/// <summary>
	/// Offsets from the previous point in unscaled units, scaled in Start. They are added to the
	/// current position, so the third point is start + limbEndDelta + branchEndDelta.
	/// </summary>
	Vector2 limbEndDelta = new Vector2(-108.45f, 14.799999f);
	Vector2 branchEndDelta = new Vector2(-48, 23.900002f);
	
	float rotation = 10;
	float fadeTime = .5f;
	float alphaMax = .8f;
	
	// Use this for initialization
	void Start () {
		renderer.enabled = false;
		SetAlpha(0);
		
		limbEndDelta *= ManagerValues.scaleFactor;
		branchEndDelta *= ManagerValues.scaleFactor;
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(0, 0, rotation * Time.deltaTime);
		
		// The comparisons use >= so jumps in the count still progress. For example, going from 4
		// straight to 6 ends step one now, and step two's check then sees 6 once StartStep2 has
		// run.
		if (ManagerValues.numBranchesAdded >= 4) {
			
			if (!startedStep1) {
				FadeIn();
				renderer.enabled = true;
				startedStep1 = true;
			}
			
			if (!finishedStep1) {
				if (ManagerValues.numBranchesAdded >= 5) {
					FadeOut("StartStep2");
					finishedStep1 = true;
				}
			}
			
			if (startedStep2 && !finishedStep2) {
				if (ManagerValues.numBranchesAdded >= 6) {
					FadeOut("StartStep3");
					finishedStep2 = true;
				}
			}
			
			if (startedStep3 && !finishedStep3) {
				if (ManagerValues.numBranchesAdded >= 7) {
					FadeOut("TurnOff");
					finishedStep3 = true;
				}
			}
		}
	}
	
	void StartStep2() {
		// The shift happens while alpha is 0, between the fade-out and the next fade-in.
		transform.position = new Vector3(transform.position.x + limbEndDelta.x, transform.position.y + limbEndDelta.y, transform.position.z);
		
		FadeIn();
		startedStep2 = true;
	}
	
	void StartStep3() {
		ManagerValues.tutorialBranchPlaced = false;
		
		transform.position = new Vector3(transform.position.x + branchEndDelta.x, transform.position.y + branchEndDelta.y, transform.position.z);
		
		FadeIn();
		startedStep3 = true;
	}
	
	void TurnOff() {
		gameObject.SetActive(false);
	}
	
	void FadeIn() {
		iTween.ValueTo( gameObject, iTween.Hash("from",0,"to",alphaMax,"easeType","easeInQuad","time",fadeTime,"onupdate","SetAlpha"));
	}
	
	void FadeIn(string OnComplete) {
		iTween.ValueTo( gameObject, iTween.Hash("from",0,"to",alphaMax,"easeType","easeInQuad","time",fadeTime,"onupdate","SetAlpha","oncomplete",OnComplete));
	}
	
	void FadeOut(string OnComplete) {
		// OnComplete names a method on this GameObject that runs when alpha reaches 0, chaining
		// the next step.
		iTween.ValueTo( gameObject, iTween.Hash("from",alphaMax,"to",0,"easeType","easeOutQuad","time",fadeTime,"onupdate","SetAlpha","oncomplete",OnComplete));
	}
	
	void SetAlpha (float AlphaLevel) {
		Color tempAlpha = renderer.material.GetColor("_TintColor");
		tempAlpha.a = AlphaLevel;
		renderer.material.SetColor ("_TintColor", tempAlpha);
	}
}
