/*
 * Keeps a text, backdrop and picture hidden and transparent until the tree-finished event fires,
 * then activates them and fades them to 0.5 alpha after a 0.66 s delay. On wider screens it aligns
 * a positioner's x with the next tree on the first frame. If level index 3 is already completed,
 * Start unsubscribes so the message never shows.
 */
using UnityEngine;

public class Tut03LevelsUnlocked : MonoBehaviour {

	public GameObject text;
	public GameObject textBackdrop;
	public GameObject picture;

	public Transform positioner;
	public Transform nextTree;
	bool positionSet;

	void OnEnable() {
		ManagerEvents.onTreeFinished += Treefinished;
	}
	
	void OnDisable() {
		UnsubscribeEvent();
	}
	
	void OnDestroy() {
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent() {
		ManagerEvents.onTreeFinished -= Treefinished;
	}

	// Use this for initialization
	void Start () {		
		SetAlphaAll (0);
		ActiveToggleAll (false);

		// Aspect 1.6 or less (e.g. 4:3 at 1.33) skips the alignment, while 16:9 (1.78) aligns once
		// in the first Update.
		if (Camera.main.aspect <= 1.6f) {
			positionSet = true;
		}

		//We've played at least one game and aren't in tutorial
		if (ManagerLevels.completedLevels [3]) {
			// Undoes the subscription made in OnEnable, which runs before Start; re-enabling the
			// object would subscribe again.
			ManagerEvents.onTreeFinished -= Treefinished;
		}
	}

	void Update() {

		if (!positionSet) {
			positionSet = true;
			// Copies only x from the next tree and keeps the positioner's own y and z.
			positioner.transform.position = new Vector3(nextTree.transform.position.x, positioner.transform.position.y, positioner.transform.position.z);
		}
	}

	void ActiveToggleAll(bool isActive) {
		text.SetActive (isActive);
		textBackdrop.SetActive (isActive);
		picture.SetActive (isActive);
	}

	void SetAlphaAll (float Alpha) {
		Color tempAlpha = text.renderer.material.GetColor("_TintColor");
        tempAlpha.a = Alpha;
        text.renderer.material.SetColor ("_TintColor", tempAlpha);
		
		tempAlpha = textBackdrop.renderer.material.GetColor("_TintColor");
        tempAlpha.a = Alpha;
        textBackdrop.renderer.material.SetColor ("_TintColor", tempAlpha);

		tempAlpha = picture.renderer.material.GetColor("_TintColor");
		tempAlpha.a = Alpha;
		picture.renderer.material.SetColor ("_TintColor", tempAlpha);
	}

	void Treefinished() {
		// Activation comes first so the objects render, but their alpha stays 0 from Start through
		// the delay.
		ActiveToggleAll (true);
		iTween.ValueTo( gameObject, iTween.Hash("from",0,"to",0.5f,"easeType","linear","time",1f,"delay",.66f,"onupdate","SetAlphaAll"));
	}
}
