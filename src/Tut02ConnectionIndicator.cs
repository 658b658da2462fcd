/*
 * Spins an indicator continuously and fades it in to 0.8 alpha the first time the tutorial branch
 * is selected. Once the shared tut02step03finished flag is set, it fades it out and deactivates
 * it. Each flag is acted on once, guarded by its own bool.
 */
using UnityEngine;

public class Tut02ConnectionIndicator : MonoBehaviour {
	
	bool startedStep1;
	bool finishedStep1;
	
	float rotation = 10;
	float fadeTime = .5f;
	float alphaMax = .8f;

	// Use this for initialization
	void Start () {
		// Resets the shared flag so a leftover true value cannot trigger the fade-out at once.
		ManagerValues.tut02step03finished = false;

		renderer.enabled = false;
		SetAlpha(0);
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 10 degrees per second about z, independent of frame rate.
		transform.Rotate(0, 0, rotation * Time.deltaTime);
		
		if (!startedStep1) {
			if (ManagerValues.tutorialBranchSelected) {
				FadeIn();
				renderer.enabled = true;
				startedStep1 = true;
			}
		}
		
		if (!finishedStep1) {
			if (ManagerValues.tut02step03finished) {
				FadeOut();
				finishedStep1 = true;
			}
		}
		
	}
	
	void TurnOff() {
		gameObject.SetActive(false);
	}
	
	void FadeIn() {
		iTween.ValueTo( gameObject, iTween.Hash("from",0,"to",alphaMax,"easeType","easeInQuad","time",fadeTime,"onupdate","SetAlpha"));
	}
	
	void FadeOut() {
		// TurnOff runs when alpha reaches 0 and deactivates the object.
		iTween.ValueTo( gameObject, iTween.Hash("from",alphaMax,"to",0,"easeType","easeOutQuad","time",fadeTime,"onupdate","SetAlpha","oncomplete","TurnOff"));
	}
	
	void SetAlpha (float AlphaLevel) {
		Color tempAlpha = renderer.material.GetColor("_TintColor");
        tempAlpha.a = AlphaLevel;
        renderer.material.SetColor ("_TintColor", tempAlpha);
	}
}
