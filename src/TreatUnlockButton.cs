/*
 * Button that leads from the current level to the next one. Start looks up the next level name and
 * disables the sphere collider, and Update enables the collider once ManagerValues.treeFinished is
 * set. A touch start that picks this object runs ButtonTouched once. That coroutine plays a beep
 * unless sounds are muted, tells fadePlane to fade, waits ManagerValues.sceneChangeDelay seconds,
 * then loads the level and resets some ManagerValues flags.
 */
using UnityEngine;
using System.Collections;

public class TreatUnlockButton : MonoBehaviour {
	
	public GameObject fadePlane;
	
	public AudioClip beep;
	
	string levelToLoad;
	bool alreadyPressed;
	
	SphereCollider sphereCol;
	
	void OnEnable() {
		// The subscription follows enabling, and OnDisable and OnDestroy both remove it, so a
		// disabled button receives no touches.
		EasyTouch.On_TouchStart += On_TouchStart;
	}
		
	void OnDisable() {
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
		
	void OnDestroy() {
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void Start() {
		string CurrentLevel = Application.loadedLevelName;

		if(CurrentLevel == "GameLevel05") {
			levelToLoad = "GameLevel06";
		}
		else if(CurrentLevel == "GameLevel06") {
			levelToLoad = "GameLevel07";
		}		
		else if(CurrentLevel == "GameLevel08") {
			levelToLoad = "GameLevel09";
		}		
		else if(CurrentLevel == "GameLevel09") {
			levelToLoad = "GameLevel10";
		}
		else if(CurrentLevel == "GameLevel11") {
			levelToLoad = "GameLevel12";
		}
		else if(CurrentLevel == "GameLevel12") {
			levelToLoad = "GameLevel13";
		}
		else if(CurrentLevel == "GameLevel14") {
			levelToLoad = "GameLevel15";
		}
		else if(CurrentLevel == "GameLevel15") {
			levelToLoad = "GameLevel16";
		}
		else if(CurrentLevel == "GameLevel17") {
			levelToLoad = "GameLevel18";
		}
		else if(CurrentLevel == "GameLevel18") {
			levelToLoad = "GameLevel19";
		}		
		else if(CurrentLevel == "GameLevel19") {
			levelToLoad = "GameLevel20";
		}
		else if(CurrentLevel == "GameLevel20") {
			levelToLoad = "GameLevel21";
		}
		else if(CurrentLevel == "GameLevel21") {
			levelToLoad = "GameLevel22";
		}
		else if(CurrentLevel == "GameLevel22") {
			levelToLoad = "GameLevel23";
		}
		else if(CurrentLevel == "GameLevel23") {
			levelToLoad = "GameLevel24";
		}
		else if(CurrentLevel == "GameLevel24") {
			levelToLoad = "GameLevel25";
		}
		
		// The collider stays off until the tree is finished, so the button cannot be picked before
		// then; without a collider this gating is skipped.
		sphereCol = (SphereCollider)GetComponent(typeof (SphereCollider));
		if(sphereCol!=null) {
			sphereCol.enabled=false;
		}
	}
	
	void Update() {
		if(sphereCol!=null && ManagerValues.treeFinished) {
			sphereCol.enabled = true;
		}
	}

	public void On_TouchStart(Gesture gesture) {

		// alreadyPressed lets only the first qualifying touch act; later touches, even on this
		// object, do nothing.
		if(!alreadyPressed && gesture.pickObject == gameObject) {
			alreadyPressed = true;
			StartCoroutine("ButtonTouched");
		}
	}

	IEnumerator ButtonTouched() {
		
		if(beep && !ManagerValues.soundsMuted) {
  			audio.PlayOneShot(beep);
		}
		fadePlane.SendMessage("FadingIn");
		
		yield return new WaitForSeconds(ManagerValues.sceneChangeDelay); 

		Application.LoadLevel(levelToLoad);
		// Records the new level and clears the tutorial selection and pause flags for the level
		// being loaded.
		ManagerValues.currentLevel = levelToLoad;

		ManagerValues.tutorialBranchPlaced = false;
		ManagerValues.tutorialBranchSelected = false;
		ManagerValues.gamePaused = false;
	}
}
