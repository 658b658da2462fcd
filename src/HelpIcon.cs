/*
 * Opens the help screen: Start shows only the icon group, and a touch on this object activates
 * helpGroup while hiding the icon and settings groups.
 */
using UnityEngine;

public class HelpIcon : MonoBehaviour {

	// The groups that include the Help screen and the Help Icon
	public GameObject helpGroup;
	public GameObject iconGroup;
	public GameObject settingsGroup;
	
	public Texture upTexture;
	public Texture hoverTexture;
	
	bool useMobile;
	
	void Start () {
		helpGroup.SetActive(false);
		iconGroup.SetActive (true);
		useMobile = ManagerValues.useMobile;
	}
	
	void OnMouseEnter() {
		if (!useMobile) {
			renderer.material.mainTexture = hoverTexture;
		}
	}
	
	void OnMouseExit() {
		if (!useMobile) {
			renderer.material.mainTexture = upTexture;
		}
	}
	
	/// <summary>
	/// The subscription follows the enabled state, so while this object is disabled it ignores
	/// touches.
	/// </summary>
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
			// Resets to the idle texture so the hover look does not linger on the icon once it is
			// shown again.
			renderer.material.mainTexture = upTexture;
		}
		
		// Switch group visibility
		helpGroup.SetActive (true);
		iconGroup.SetActive (false);
		settingsGroup.SetActive (false);
	}
}
