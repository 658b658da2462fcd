/*
 * Slides a tutorial picture back and forth until scrolling starts, then fades it, its text and its
 * backdrop out. Start picks the narrow-screen layout, scales the slide distance and begins a
 * ping-pong iTween move named iTweenSlide. The first onScrollingStarted event runs a one-second
 * fade from .5 to 0 through SetAlpha; its completion calls TurnOff, which stops the slide by that
 * name and deactivates the picture and text.
 */
using UnityEngine;

public class Tut05Picture : MonoBehaviour {

	public GameObject text;
	public GameObject textBackdrop;
	
	bool triggered;
	float picShortX = 233;
	float textShortX = 180;
	float slideRange = 130f;
	float slideRangeShort = 90f;
	float slideTime = 2f;
	float fadeTime = 1f;
	
	void OnEnable() {
		ManagerEvents.onScrollingStarted += ScrollingStarted;
	}
	
	void OnDisable () {
		UnsubscribeEvent();
  }
  
  void OnDestroy() {
		UnsubscribeEvent();
  }
  
	void UnsubscribeEvent() {
			ManagerEvents.onScrollingStarted -= ScrollingStarted;
  }
	
	void Start () {
		if(Camera.main.aspect < 1.7f) {
	    transform.localPosition = new Vector3(picShortX, transform.localPosition.y, transform.localPosition.z);
	    // Narrow screens slide 90 units instead of 130 before scaling, e.g. a scaleFactor of 1.5
	    // gives 135.
	    slideRange = slideRangeShort;
	    text.transform.localPosition = new Vector3(textShortX, text.transform.localPosition.y, text.transform.localPosition.z);
	  }
		slideRange *= ManagerValues.scaleFactor;
		Slide();
	}

	void Slide() {
	  iTween.MoveBy(gameObject, iTween.Hash("name", "iTweenSlide", "x", -slideRange, "time", slideTime, "easetype", "EaseInOutSine", "looptype", "pingPong"));
	}
  
	void ScrollingStarted () {
		// triggered keeps repeated events from restarting the fade.
		if(!triggered) {
		  iTween.ValueTo(gameObject, iTween.Hash("from", .5f,"to", 0,"time", fadeTime,"easetype", "linear", "onupdate","SetAlpha" , "oncomplete" ,"TurnOff", "oncompletetarget", gameObject));  
		  triggered = true;
    }
	}
	
	void TurnOff() {
		iTween.StopByName(gameObject, "iTweenSlide");
		text.SetActive(false);
		gameObject.SetActive(false);
	}

	void SetAlpha(float AlphaLevel) {
	  Color oldColor = renderer.material.GetColor("_TintColor");
    oldColor.a = AlphaLevel;
    renderer.material.SetColor("_TintColor", oldColor);
    
    oldColor = text.renderer.material.GetColor("_TintColor");
    oldColor.a = AlphaLevel;
    text.renderer.material.SetColor("_TintColor", oldColor);
    
    oldColor = textBackdrop.renderer.material.GetColor("_TintColor");
    oldColor.a = AlphaLevel;
    textBackdrop.renderer.material.SetColor("_TintColor", oldColor);
  }
}
