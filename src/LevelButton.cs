/*
 * A level-select button that makes its level, levelToLoad, both the preview and the current level
 * when touched. Buttons coordinate only through ManagerValues.currentLevel. Each selected button
 * checks it every frame and drops back to its completed or idle texture once another button has
 * taken it. The starting state is worked out on the first Update. It uses
 * ManagerValues.previewLevel and ManagerLevels.completedLevels, indexed by the number parsed out
 * of the level name.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {

	public string levelToLoad;
	
	public Texture upTexture;
	public Texture hoverTexture;
	public Texture downTexture;
	public Texture completedTexture;
	
	/// <summary>
	/// Index into ManagerLevels.completedLevels, from 1 to 34, derived from levelToLoad by
	/// SetLevelNumber.
	/// </summary>
	int levelNumber;
	bool previouslyCompleted;
	bool currentlySelected;
	bool initialStateChecked;
	
	bool useMobile;
	
	void OnEnable () {
		EasyTouch.On_TouchStart += On_TouchStart;
	}

	void OnDisable () {
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void OnDestroy () {
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (!initialStateChecked) {
			InitialStateChecker ();
		}
		
		if (currentlySelected) {
			// Another button's ButtonTouched has overwritten currentLevel, so this one deselects.
			if (ManagerValues.currentLevel != levelToLoad) {
				if (previouslyCompleted) {
					renderer.material.mainTexture = completedTexture;
				} else {
					renderer.material.mainTexture = upTexture;
				}
				currentlySelected = false;
			}
		}
	}
	
	public void On_TouchStart(Gesture gesture) {
		if (gesture.pickObject == gameObject) {
			ButtonTouched ();
		}
	}
	
	void ButtonTouched () {
		// A second touch on the button that is already selected does nothing, so the sound and the
		// tutorial reset fire once per selection.
		if (!currentlySelected) {
			currentlySelected = true;
			// Writing previewLevel makes LevelPreview swap its image and LevelPetalDisplay its
			// petal icon.
			ManagerValues.previewLevel = levelToLoad;
			ManagerValues.currentLevel = levelToLoad;
			renderer.material.mainTexture = downTexture;
			if (ManagerValues.soundsMuted == false) {
				AudioController.Play ("LevelButtonPress");
			}
			
			// related to Tutorial Level 1
			ManagerValues.tutorialBranchPlaced = false;
			ManagerValues.tutorialBranchSelected = false;
		}
	}
	
	void MouseEnter () {
		if (!useMobile && !currentlySelected) {
			renderer.material.mainTexture = hoverTexture;
		}
	}
	
	void MouseExit () {
		if (!useMobile) {
			if (currentlySelected) {
				renderer.material.mainTexture = downTexture;
			} else {
				renderer.material.mainTexture = previouslyCompleted ? completedTexture : upTexture;
			}
		}
	}

	void SetLevelNumber () {
		levelNumber = 0;	// Will cause an error
		// Example: "GameLevel07" gives 7; a name outside GameLevel01 to GameLevel34 keeps 0 and
		// logs.
		switch (levelToLoad) {
			case "GameLevel01":
				levelNumber = 1;
				break;
			case "GameLevel02":
				levelNumber = 2;
				break;
			case "GameLevel03":
				levelNumber = 3;
				break;
			case "GameLevel04":
				levelNumber = 4;
				break;
			case "GameLevel05":
				levelNumber = 5;
				break;
			case "GameLevel06":
				levelNumber = 6;
				break;
			case "GameLevel07":
				levelNumber = 7;
				break;
			case "GameLevel08":
				levelNumber = 8;
				break;
			case "GameLevel09":
				levelNumber = 9;
				break;
			case "GameLevel10":
				levelNumber = 10;
				break;
			case "GameLevel11":
				levelNumber = 11;
				break;
			case "GameLevel12":
				levelNumber = 12;
				break;
			case "GameLevel13":
				levelNumber = 13;
				break;
			case "GameLevel14":
				levelNumber = 14;
				break;
			case "GameLevel15":
				levelNumber = 15;
				break;
			case "GameLevel16":
				levelNumber = 16;
				break;
			case "GameLevel17":
				levelNumber = 17;
				break;
			case "GameLevel18":
				levelNumber = 18;
				break;
			case "GameLevel19":
				levelNumber = 19;
				break;
			case "GameLevel20":
				levelNumber = 20;
				break;
			case "GameLevel21":
				levelNumber = 21;
				break;
			case "GameLevel22":
				levelNumber = 22;
				break;
			case "GameLevel23":
				levelNumber = 23;
				break;
			case "GameLevel24":
				levelNumber = 24;
				break;
			case "GameLevel25":
				levelNumber = 25;
				break;
			case "GameLevel26":
				levelNumber = 26;
				break;
			case "GameLevel27":
				levelNumber = 27;
				break;
			case "GameLevel28":
				levelNumber = 28;
				break;
			case "GameLevel29":
				levelNumber = 29;
				break;
			case "GameLevel30":
				levelNumber = 30;
				break;
			case "GameLevel31":
				levelNumber = 31;
				break;
			case "GameLevel32":
				levelNumber = 32;
				break;
			case "GameLevel33":
				levelNumber = 33;
				break;
			case "GameLevel34":
				levelNumber = 34;
				break;
			default:
				Debug.Log ("Error with current level number assignment!");
				break;
		}
	}
	
	void InitialStateChecker () {
		
		// Check if it should be set as preview level
		if (levelToLoad == ManagerValues.previewLevel) {
			currentlySelected = true;
			renderer.material.mainTexture = downTexture;
		} else {
			currentlySelected = false;
			renderer.material.mainTexture = upTexture;
		}
		
		// Set an associated number for this level
		SetLevelNumber ();
		
		// Check if has previously been completed
		if (ManagerLevels.completedLevels[levelNumber] == true) {
			previouslyCompleted = true;
			if (!currentlySelected) {
				renderer.material.mainTexture = completedTexture;
			}
		}
		
		// Check if is mobile
		useMobile = ManagerValues.useMobile;
		
		// Set last so the whole check runs once, on the first frame.
		initialStateChecked = true;
	}
}
