/*
 * Shows the treat unlocked on a level. Start picks a treat texture and caption from the loaded
 * level name, hides every part and subscribes to ManagerEvents.onTreeFinished. The first such
 * event arms a countdown in Update, and after lobWait seconds LobTreat throws the treat toward
 * target with parallel iTween animations: a bob up and back down, a move along the path, a shrink
 * from a large scale and a fade-in of the text. iTween calls LobDown, TextAlpha and
 * SetEasyTouchLayer on this object by name, so those names must stay as they are.
 */
using UnityEngine;

public class TreatUnlock : MonoBehaviour {
	
	public float lobWait = 2.0f;
	/// <summary>
	/// Height of the upward bob before scaling; Start multiplies it by ManagerValues.scaleFactor.
	/// </summary>
	float lobHeight = 60.0f;
	float lobTime = 0.9f;
	
	/// <summary>
	/// Seconds since LobTreat last reset it; LobDown reads it so the downward bob takes only what
	/// is left of lobTime.
	/// </summary>
	float lobTimePassed;

	float rotationBack = 10.0f;
	float rotationFront = -20.0f;
	float aspectAdjust = -60.0f;
	bool rotateGlow;
	
	int treatNumber;
	
	public GameObject visualPath;
	public GameObject visualBob;
	public GameObject visual;
		
	public Transform target;
	
	public GameObject textCongratulations;
	public GameObject textMessage;
	public GameObject textBackdrop;
	
	public GameObject glowHolder;
	public GameObject glowBack;
	public GameObject glowFront;
	
	public Material matThinBorder;
	
	public Texture[] treatTex;
	public Texture[] textTex;

	Vector3 visualStartScale;
	Vector3 glowHolderStartScale;
	
	Vector3 targetLocal;
	
	int layerEasytouch;
	
	float lobStartCounter;
	bool lobStartSoon;
	
	void OnDestroy() {
		ManagerEvents.onTreeFinished -= TreeFinished;
	}
	
	void Start() {

		// On screens narrower than about 16:9 the target moves left by 60 units times the scale
		// factor, for example 120 at a scale factor of 2.
		if(Camera.main.aspect<1.7f) {
			aspectAdjust *= ManagerValues.scaleFactor;
			target.SetPositionX(target.transform.position.x + aspectAdjust);
		}
		
		string CurrentLevel = Application.loadedLevelName;
				
		if(CurrentLevel == "GameLevel05") {
			treatNumber = 11;
		}
		else if(CurrentLevel == "GameLevel06") {
			treatNumber = 2;
		}
		else if(CurrentLevel == "GameLevel08") {
			treatNumber = 7;
		}
		else if(CurrentLevel == "GameLevel09") {
			treatNumber = 10;
		}
		else if(CurrentLevel == "GameLevel11") {
			treatNumber = 3;
		}
		else if(CurrentLevel == "GameLevel12") {
			treatNumber = 8;
		}		
		else if(CurrentLevel == "GameLevel14") {
			treatNumber = 1;
		}
		else if(CurrentLevel == "GameLevel15") {
			treatNumber = 5;
		}
		else if(CurrentLevel == "GameLevel17") {
			treatNumber = 0;
		}
		else if(CurrentLevel == "GameLevel18") {
			treatNumber = 6;
		}
		else if(CurrentLevel == "GameLevel21") {
			treatNumber = 9;
		}
		else if(CurrentLevel == "GameLevel23") {
			treatNumber = 4;
		}
		
		visual.renderer.material.mainTexture = treatTex[treatNumber];
		textMessage.renderer.material.mainTexture = textTex[treatNumber];
		
		// These four treats get the thin-border material and a backdrop halved in width.
		if(treatNumber == 11) {
			textBackdrop.renderer.material = matThinBorder;
			textBackdrop.transform.localScale = new Vector3(textBackdrop.transform.localScale.x * 0.5f, textBackdrop.transform.localScale.y, textBackdrop.transform.localScale.z);
		}
		else if(treatNumber == 8) {
			textBackdrop.renderer.material = matThinBorder;
			textBackdrop.transform.localScale = new Vector3(textBackdrop.transform.localScale.x * 0.5f, textBackdrop.transform.localScale.y, textBackdrop.transform.localScale.z);
		}
		else if(treatNumber == 1) {
			textBackdrop.renderer.material = matThinBorder;
			textBackdrop.transform.localScale = new Vector3(textBackdrop.transform.localScale.x * 0.5f, textBackdrop.transform.localScale.y, textBackdrop.transform.localScale.z);
		}
		else if(treatNumber == 0) {
			textBackdrop.renderer.material = matThinBorder;
			textBackdrop.transform.localScale = new Vector3(textBackdrop.transform.localScale.x * 0.5f, textBackdrop.transform.localScale.y, textBackdrop.transform.localScale.z);
		}
		
		lobHeight = lobHeight * ManagerValues.scaleFactor;
		// Start scales for iTween.ScaleFrom: the treat begins at 20 and the glow at 0.2, and each
		// eases to the scale set in the scene.
		visualStartScale = new Vector3(20.0f, 20.0f, 20.0f);
		glowHolderStartScale = new Vector3(0.2f, 0.2f, 0.2f);
		visual.renderer.enabled = false;
		glowBack.renderer.enabled = false;
		glowFront.renderer.enabled = false;
		textCongratulations.renderer.enabled = false;
		textMessage.renderer.enabled = false;
		textBackdrop.renderer.enabled = false;
		
		// Text starts fully transparent, so the later fade begins from nothing.
		TextAlpha(0.0f);
		
		ManagerEvents.onTreeFinished += TreeFinished;
		
		layerEasytouch = LayerMask.NameToLayer("EasyTouch");
	}
	
	void TreeFinished() {
		// Unsubscribes on the first call, so a repeated event cannot start a second lob; the
		// countdown itself runs in Update.
		ManagerEvents.onTreeFinished -= TreeFinished;

		lobStartSoon = true;
	}
	
	void Update() {
		// Counts up every frame, but only its value since LobTreat resets it matters, and LobDown
		// is what reads it.
		lobTimePassed += Time.deltaTime;

		if(rotateGlow) {
			glowBack.transform.Rotate(0, 0, rotationBack * Time.deltaTime);
			glowFront.transform.Rotate(0, 0, rotationFront * Time.deltaTime);
		}

		if(lobStartSoon) {
			lobStartCounter += Time.deltaTime;

			if(lobStartCounter > lobWait) {
				lobStartSoon = false;
				LobTreat();
			}
		}
	}
		
	void LobTreat() {

		rotateGlow = true;

		visual.renderer.enabled = true;
		glowBack.renderer.enabled = true;
		glowFront.renderer.enabled = true;
		textCongratulations.renderer.enabled = true;
		textMessage.renderer.enabled = true;
		textBackdrop.renderer.enabled = true;

		lobTimePassed = 0.0f;

		// Upward half of the bob takes half of lobTime, and its completion calls LobDown, which
		// covers the remaining time: 0.9 - 0.45 = 0.45 seconds down.
		iTween.MoveBy(visualBob, iTween.Hash("y", lobHeight, 
		                                    "time", lobTime * 0.5f, 
		                                    "easeType", "easeOutSine",
		                                    "oncomplete", "LobDown",
		                                    "oncompletetarget", gameObject));		

		// Subtracts the camera's x from the path object's x before the local-space MoveTo below
		// starts.
		visualPath.transform.SetPositionX(visualPath.transform.position.x - Camera.main.transform.position.x);
		
		// Copies the target's local position at lob time, so the move heads to a fixed point.
		targetLocal = new Vector3(target.localPosition.x, target.localPosition.y, target.localPosition.z);
		
		iTween.MoveTo(visualPath, iTween.Hash("position", targetLocal,
		                                      "islocal", true,
		                                      "time", lobTime, 
		                                      "easeType", "linear"));
		
		// The treat stays on the default layer during the flight; SetEasyTouchLayer moves it to
		// the EasyTouch layer when the shrink completes.
		visual.layer = 0;
		
		iTween.ScaleFrom(visual, iTween.Hash("scale", visualStartScale,
		                                     "time", lobTime, 
		                                     "easeType", "linear",
		                                    "oncomplete", "SetEasyTouchLayer",
		                                    "oncompletetarget", gameObject));
		
		iTween.ScaleFrom(glowHolder, iTween.Hash("scale", glowHolderStartScale,
		                                          "time", lobTime,
		                                          "easeType", "linear"));

		// Fades the text to half alpha, starting halfway through the lob and lasting lobTime; with
		// lobTime 0.9 the fade ends 1.35 seconds after the lob begins.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, 
		                                       "to", 0.5f,
		                                       "easeType", "linear",
		                                       "delay", lobTime * 0.5f,
		                                       "time", lobTime, 
		                                       "onupdate", "TextAlpha"));
	}
	
	void LobDown() {
		iTween.MoveBy(visualBob, iTween.Hash("y", -lobHeight, 
		                                    "time", lobTime - lobTimePassed, 
		                                    "easeType", "easeInSine"));
	}
	
	/// <summary>
	/// Changes only the alpha of _TintColor on the three text materials and keeps their colours.
	/// Start calls it once, then the ValueTo calls it on every update.
	/// </summary>
	void TextAlpha(float AlphaLevel) {
		Color tempColor;
		tempColor = textCongratulations.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel;
		textCongratulations.renderer.material.SetColor("_TintColor", tempColor);
		tempColor = textMessage.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel;
		textMessage.renderer.material.SetColor("_TintColor", tempColor);
		tempColor = textBackdrop.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel;
		textBackdrop.renderer.material.SetColor("_TintColor", tempColor);
	}
	
	void SetEasyTouchLayer() {
		visual.layer = layerEasytouch;
	}
}
