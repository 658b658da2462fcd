/*
 * Waits for ManagerValues.zoomInDoor, then fades the _TintColor alpha linearly from its current
 * value to zero over fadeTime seconds and deactivates the object.
 */
using UnityEngine;

// Fade Out the Last Level Door graphic

public class LastLevelZoomFade : MonoBehaviour {
	
	bool zoomStarted;
	float fadeTime = 1.25f;
	
	// Update is called once per frame
	void Update () {
		// zoomStarted latches after the first tween, so the fade starts only once even though
		// Update keeps polling.
		if (!zoomStarted) {
			if (ManagerValues.zoomInDoor) {
				Color thisColor = renderer.material.GetColor("_TintColor");
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", thisColor.a,
					"to", 0,
					"easeType", "linear",
					"time", fadeTime,
					"onupdate", "AlphaUpdate",
					"oncomplete", "TurnOff"
				));
				zoomStarted = true;
			}
		}
	}
	
	void AlphaUpdate (float AlphaLevel) {
		Color thisColor = renderer.material.GetColor("_TintColor");
		thisColor.a = AlphaLevel;
		renderer.material.SetColor("_TintColor", thisColor);
	}
	
	void TurnOff () {
		gameObject.SetActive (false);
	}
}
