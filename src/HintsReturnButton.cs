/*
 * Closes the help screen by reversing HelpIcon: a touch on this object hides helpGroup and
 * reactivates iconGroup. Hover textures appear only on desktop, and not while
 * ManagerValues.branchSelected is set.
 */
using UnityEngine;

public class HintsReturnButton : MonoBehaviour {

	// The groups that include the Help screen and the Help Icon
	public GameObject helpGroup;
	public GameObject iconGroup;
	
	public Texture upTexture;
	public Texture hoverTexture;
	
	bool useMobile;

	// Use this for initialization
	void Start () {
		useMobile = ManagerValues.useMobile;
	}
	
	void OnMouseEnter() {
		if (!useMobile) {
			if (!ManagerValues.branchSelected) {
				renderer.material.mainTexture = hoverTexture;
			}
		}
	}
	
	void OnMouseExit() {
		if (!useMobile) {
			if (!ManagerValues.branchSelected) {
				renderer.material.mainTexture = upTexture;
			}
		}
	}
	
	void OnEnable () {
		EasyTouch.On_TouchStart += On_TouchStart;
	}

	void OnDisable () {
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void OnDestroy () {
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	
	public void On_TouchStart(Gesture gesture) {
		if (gesture.pickObject == gameObject) {
			ButtonTouched ();
		}
	}
	
	void ButtonTouched () {
		if (!useMobile) {
			// The idle texture is restored before the groups switch, so the button is not left
			// showing its hover look.
			renderer.material.mainTexture = upTexture;
		}
		
		// Switch group visibility
		helpGroup.SetActive (false);
		iconGroup.SetActive (true);
	}
}
