/*
 * Shows a petal icon for whichever level ManagerValues.previewLevel names. It re-reads that value
 * every frame, so it follows level-button presses. The renderer is hidden for levels without
 * petals; otherwise it shows onePetal or twoPetals.
 */
using UnityEngine;

public class LevelPetalDisplay : MonoBehaviour {

	public Texture onePetal;
	public Texture twoPetals;
	
	// Update is called once per frame
	void Update () {
		// Hidden: levels 1 to 6, 8, 9, 11, 13, 15, 17, 20, 23, 28 and 33. One petal: 7, 10, 12,
		// 14, 16, 18, 21, 24, 26 and 30. Two petals: 19, 22, 25, 27, 29, 31, 32 and 34.
		switch (ManagerValues.previewLevel) {
			case "GameLevel01":
				renderer.enabled = false;
				break;
			case "GameLevel02":
				renderer.enabled = false;
				break;
			case "GameLevel03":
				renderer.enabled = false;
				break;
			case "GameLevel04":
				renderer.enabled = false;
				break;
			case "GameLevel05":
				renderer.enabled = false;
				break;
			case "GameLevel06":
				renderer.enabled = false;
				break;
			case "GameLevel07":
				// Each visible case enables the renderer again, because a hidden level shown
				// earlier may have turned it off.
				renderer.enabled = true;
				renderer.material.mainTexture = onePetal;
				break;
			case "GameLevel08":
				renderer.enabled = false;
				break;
			case "GameLevel09":
				renderer.enabled = false;
				break;
			case "GameLevel10":
				renderer.enabled = true;
				renderer.material.mainTexture = onePetal;
				break;
			case "GameLevel11":
				renderer.enabled = false;
				break;
			case "GameLevel12":
				renderer.enabled = true;
				renderer.material.mainTexture = onePetal;
				break;
			case "GameLevel13":
				renderer.enabled = false;
				break;
			case "GameLevel14":
				renderer.enabled = true;
				renderer.material.mainTexture = onePetal;
				break;
			case "GameLevel15":
				renderer.enabled = false;
				break;
			case "GameLevel16":
				renderer.enabled = true;
				renderer.material.mainTexture = onePetal;
				break;
			case "GameLevel17":
				renderer.enabled = false;
				break;
			case "GameLevel18":
				renderer.enabled = true;
				renderer.material.mainTexture = onePetal;
				break;
			case "GameLevel19":
				renderer.enabled = true;
				renderer.material.mainTexture = twoPetals;
				break;
			case "GameLevel20":
				renderer.enabled = false;
				break;
			case "GameLevel21":
				renderer.enabled = true;
				renderer.material.mainTexture = onePetal;
				break;
			case "GameLevel22":
				renderer.enabled = true;
				renderer.material.mainTexture = twoPetals;
				break;
			case "GameLevel23":
				renderer.enabled = false;
				break;
			case "GameLevel24":
				renderer.enabled = true;
				renderer.material.mainTexture = onePetal;
				break;
			case "GameLevel25":
				renderer.enabled = true;
				renderer.material.mainTexture = twoPetals;
				break;
			case "GameLevel26":
				renderer.enabled = true;
				renderer.material.mainTexture = onePetal;
				break;
			case "GameLevel27":
				renderer.enabled = true;
				renderer.material.mainTexture = twoPetals;
				break;
			case "GameLevel28":
				renderer.enabled = false;
				break;
			case "GameLevel29":
				renderer.enabled = true;
				renderer.material.mainTexture = twoPetals;
				break;
			case "GameLevel30":
				renderer.enabled = true;
				renderer.material.mainTexture = onePetal;
				break;
			case "GameLevel31":
				renderer.enabled = true;
				renderer.material.mainTexture = twoPetals;
				break;
			case "GameLevel32":
				renderer.enabled = true;
				renderer.material.mainTexture = twoPetals;
				break;
			case "GameLevel33":
				renderer.enabled = false;
				break;
			case "GameLevel34":
				renderer.enabled = true;
				renderer.material.mainTexture = twoPetals;
				break;
			// Any other value leaves the renderer as it was and logs on every frame that the value
			// persists. This includes the "none" that LevelPreview writes.
			default:
				Debug.Log ("Error with petal display setup!");
				break;		
		}
	}
}
