/*
 * Drives the level-select screen: shows a preview image for ManagerValues.previewLevel and hides
 * level buttons that are not yet available. Start runs four steps in a fixed order. It migrates an
 * older PlayerPrefs save into ManagerLevels.completedLevels, then derives the starting preview and
 * current level from those flags. It then draws the preview and deactivates buttons based on it.
 * Afterwards Update redraws only when previewLevel differs from previewLevelPrev, which holds the
 * last value drawn.
 */
using UnityEngine;

public class LevelPreview : MonoBehaviour {

	public Texture[] previewImages;
	public GameObject[] levelButtons;
	
	string previewLevelPrev;
	
	void Start () {
		// Migration must come first: CheckCurrentLevelNumber reads the flags it rewrites, and
		// TurnOffButtons reads the previewLevel that step picks.
		CheckPlayerPrefs ();
		CheckCurrentLevelNumber ();
		PreviewUpdate ();
		TurnOffButtons ();
	}
	
	void Update () {
		if (previewLevelPrev != ManagerValues.previewLevel) {
			PreviewUpdate ();
		}
	}
	
	void CheckCurrentLevelNumber () {
		string highestAvailableLevel = "GameLevel01";
		int highestCompletedLevelInt = 0;
		
		// Scans down from 34 and stops at the first completed index, giving the highest one. Index
		// 0 is never checked, so with nothing completed the result stays 0.
		for (int i = 34; i > 0; i--) {
			if (ManagerLevels.completedLevels[i] == true) {
				highestCompletedLevelInt = i;
				break;
			}
		}
		
		
		// If all individual levels are completed, then...
		if (highestCompletedLevelInt >= 3) {	// all levels completed
			highestAvailableLevel = "GameLevel34";
			ManagerValues.previewLevel = "none";	// means don't select any button
		} else {
			// Example: with levels 1 and 2 completed the result is 2, so GameLevel03 becomes both
			// the preview and the current level.
			switch (highestCompletedLevelInt) {
				case 0:
					highestAvailableLevel = "GameLevel01";
					break;
				case 1:
					highestAvailableLevel = "GameLevel02";
					break;
				case 2:
					highestAvailableLevel = "GameLevel03";
					break;
				default:
					highestAvailableLevel = "GameLevel01";
					Debug.Log ("Error with highest level available setup!");
					break;
			}
			ManagerValues.previewLevel = highestAvailableLevel;
			}
		
		// currentLevel is set to GameLevel34 even when previewLevel is "none". PreviewUpdate
		// overwrites previewLevelPrev again right after this in Start.
		previewLevelPrev = ManagerValues.currentLevel = highestAvailableLevel;
	}
	
	
	void PreviewUpdate () {
		renderer.enabled = true;
		
		// "none" maps to previewImages[0] and "GameLevelNN" to previewImages[NN], so the array
		// needs 35 entries.
		switch (ManagerValues.previewLevel) {
			case "none":
				renderer.material.mainTexture = previewImages[0];
				break;
			case "GameLevel01":
				renderer.material.mainTexture = previewImages[1];
				break;
			case "GameLevel02":
				renderer.material.mainTexture = previewImages[2];
				break;
			case "GameLevel03":
				renderer.material.mainTexture = previewImages[3];
				break;
			case "GameLevel04":
				renderer.material.mainTexture = previewImages[4];
				break;
			case "GameLevel05":
				renderer.material.mainTexture = previewImages[5];
				break;
			case "GameLevel06":
				renderer.material.mainTexture = previewImages[6];
				break;
			case "GameLevel07":
				renderer.material.mainTexture = previewImages[7];
				break;
			case "GameLevel08":
				renderer.material.mainTexture = previewImages[8];
				break;
			case "GameLevel09":
				renderer.material.mainTexture = previewImages[9];
				break;
			case "GameLevel10":
				renderer.material.mainTexture = previewImages[10];
				break;
			case "GameLevel11":
				renderer.material.mainTexture = previewImages[11];
				break;
			case "GameLevel12":
				renderer.material.mainTexture = previewImages[12];
				break;
			case "GameLevel13":
				renderer.material.mainTexture = previewImages[13];
				break;
			case "GameLevel14":
				renderer.material.mainTexture = previewImages[14];
				break;
			case "GameLevel15":
				renderer.material.mainTexture = previewImages[15];
				break;
			case "GameLevel16":
				renderer.material.mainTexture = previewImages[16];
				break;
			case "GameLevel17":
				renderer.material.mainTexture = previewImages[17];
				break;
			case "GameLevel18":
				renderer.material.mainTexture = previewImages[18];
				break;
			case "GameLevel19":
				renderer.material.mainTexture = previewImages[19];
				break;
			case "GameLevel20":
				renderer.material.mainTexture = previewImages[20];
				break;
			case "GameLevel21":
				renderer.material.mainTexture = previewImages[21];
				break;
			case "GameLevel22":
				renderer.material.mainTexture = previewImages[22];
				break;
			case "GameLevel23":
				renderer.material.mainTexture = previewImages[23];
				break;
			case "GameLevel24":
				renderer.material.mainTexture = previewImages[24];
				break;
			case "GameLevel25":
				renderer.material.mainTexture = previewImages[25];
				break;
			case "GameLevel26":
				renderer.material.mainTexture = previewImages[26];
				break;
			case "GameLevel27":
				renderer.material.mainTexture = previewImages[27];
				break;
			case "GameLevel28":
				renderer.material.mainTexture = previewImages[28];
				break;
			case "GameLevel29":
				renderer.material.mainTexture = previewImages[29];
				break;
			case "GameLevel30":
				renderer.material.mainTexture = previewImages[30];
				break;
			case "GameLevel31":
				renderer.material.mainTexture = previewImages[31];
				break;
			case "GameLevel32":
				renderer.material.mainTexture = previewImages[32];
				break;
			case "GameLevel33":
				renderer.material.mainTexture = previewImages[33];
				break;
			case "GameLevel34":
				renderer.material.mainTexture = previewImages[34];
				break;
			default:
				Debug.Log ("Error with preview image setup!");
				break;
		}
		// Recorded even for an unmatched name, so an unknown previewLevel logs once rather than on
		// every frame.
		previewLevelPrev = ManagerValues.previewLevel;
	}
	
	void TurnOffButtons () {
		// Buttons from index startFalse onward are deactivated. For example, a preview of
		// GameLevel02 keeps indices 0 and 1 and hides 2 and up. Any other preview, "none"
		// included, hides only index 34 and beyond.
		int startFalse = 1;
		
		switch (ManagerValues.previewLevel) {
			case "GameLevel01":
				startFalse = 1;
				break;
			case "GameLevel02":
				startFalse = 2;
				break;
			case "GameLevel03":
				startFalse = 3;
				break;
			default:
				startFalse = 34;
				break;
		}
		
		for (int i = startFalse; i < levelButtons.Length; i++) {
			// Unassigned slots are skipped.
			if (levelButtons[i]) {
				levelButtons[i].SetActive (false);
			}
		}
	}
	
	void CheckPlayerPrefs () {
		if (PlayerPrefs.HasKey("highestLevelCompleted")) {
			Debug.Log ("PlayerPrefs found for highestLevelCompleted");

			// If a player has the old PlayerPrefs settings, update completedLevels[] to bring those levels up to snuff.
			string highestLevelInString = PlayerPrefs.GetString("highestLevelCompleted");
			// startFalse becomes one past the stored level, so "GameLevel05" gives 6; an
			// unrecognized string keeps 1.
			int startFalse = 1;
			
			if (highestLevelInString == "GameLevel01") {
				startFalse = 2;
			} else if (highestLevelInString == "GameLevel02") {
				startFalse = 3;
			} else if (highestLevelInString == "GameLevel03") {
				startFalse = 4;
			} else if (highestLevelInString == "GameLevel04") {
				startFalse = 5;
			} else if (highestLevelInString == "GameLevel05") {
				startFalse = 6;
			} else if (highestLevelInString == "GameLevel06") {
				startFalse = 7;
			} else if (highestLevelInString == "GameLevel07") {
				startFalse = 8;
			} else if (highestLevelInString == "GameLevel08") {
				startFalse = 9;
			} else if (highestLevelInString == "GameLevel09") {
				startFalse = 10;
			} else if (highestLevelInString == "GameLevel10") {
				startFalse = 11;
			} else if (highestLevelInString == "GameLevel11") {
				startFalse = 12;
			} else if (highestLevelInString == "GameLevel12") {
				startFalse = 13;
			} else if (highestLevelInString == "GameLevel13") {
				startFalse = 14;
			} else if (highestLevelInString == "GameLevel14") {
				startFalse = 15;
			} else if (highestLevelInString == "GameLevel15") {
				startFalse = 16;
			} else if (highestLevelInString == "GameLevel16") {
				startFalse = 17;
			} else if (highestLevelInString == "GameLevel17") {
				startFalse = 18;
			} else if (highestLevelInString == "GameLevel18") {
				startFalse = 19;
			} else if (highestLevelInString == "GameLevel19") {
				startFalse = 20;
			} else if (highestLevelInString == "GameLevel20") {
				startFalse = 21;
			} else if (highestLevelInString == "GameLevel21") {
				startFalse = 22;
			} else if (highestLevelInString == "GameLevel22") {
				startFalse = 23;
			} else if (highestLevelInString == "GameLevel23") {
				startFalse = 24;
			} else if (highestLevelInString == "GameLevel24") {
				startFalse = 25;
			} else if (highestLevelInString == "GameLevel25") {
				startFalse = 26;
			} else if (highestLevelInString == "GameLevel26") {
				startFalse = 27;
			} else if (highestLevelInString == "GameLevel27") {
				startFalse = 28;
			} else if (highestLevelInString == "GameLevel28") {
				startFalse = 29;
			} else if (highestLevelInString == "GameLevel29") {
				startFalse = 30;
			} else if (highestLevelInString == "GameLevel30") {
				startFalse = 31;
			} else if (highestLevelInString == "GameLevel31") {
				startFalse = 32;
			} else if (highestLevelInString == "GameLevel32") {
				startFalse = 33;
			} else if (highestLevelInString == "GameLevel33") {
				startFalse = 34;
			} else if (highestLevelInString == "GameLevel34") {
				startFalse = 35;
			}
			Debug.Log ("startFalse = " + startFalse);
			
			// Indices 1 to startFalse-1 become completed and the rest up to 34 do not; index 0 is
			// untouched. For example, "GameLevel05" marks levels 1 to 5 done and 6 to 34 undone,
			// and an unrecognized string clears all of 1 to 34.
			for (int i = 1; i < startFalse; i++) {
				ManagerLevels.completedLevels[i] = true;
			}
			for (int i = startFalse; i < 35; i++) {
				ManagerLevels.completedLevels[i] = false;
			}
			
			// The key is deleted only after the new flags are saved, so later runs of Start find
			// no key and skip the migration.
			ManagerLevels.Save ();
			
			// Remove the old PlayerPrefs key now that new PlayerPrefs exist
			PlayerPrefs.DeleteKey("highestLevelCompleted");
		}
	}
}
