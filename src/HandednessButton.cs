/*
 * Toggles the game between right- and left-handed layouts when this object is touched. The choice
 * is stored in ManagerValues.rightHanded and in PlayerPrefs under "RightHanded". On desktop the
 * button only swaps between its four idle and hover textures. On mobile it mirrors itself by
 * tweening its X scale through zero while its tint alpha dips. The canPress flag is cleared for
 * switchHandednessTime seconds after each press, so presses cannot overlap.
 */
using UnityEngine;
using System.Collections;

public class HandednessButton : MonoBehaviour {
	
	public Texture2D texRightHandedUP;
	public Texture2D texRightHandedHOVER;
	public Texture2D texLeftHandedUP;
	public Texture2D texLeftHandedHOVER;
	
	/// <summary>
	/// X scale captured in Start; SetScale multiplies it, so -1 gives the mirrored pose and 1 the
	/// normal one.
	/// </summary>
	float startScaleX;
	
	bool canPress = true;
	bool useMobile;
	
	void Start () {
		useMobile = ManagerValues.useMobile;
		
		startScaleX = transform.localScale.x;
		
		// Starting mirrored when left-handed keeps the pose in step with the mobile tween, which
		// runs from -1 to 1 on a switch back to right-handed.
		if (!ManagerValues.rightHanded) {
			SetScale (-1f);
		}
	}
	
	void OnMouseEnter() {
		if (!useMobile) {
			if (!ManagerValues.branchSelected) {
				if (ManagerValues.rightHanded) {
					renderer.material.mainTexture = texRightHandedHOVER;
				} else {
					renderer.material.mainTexture = texLeftHandedHOVER;
				}
			}
		}
	}
	
	void OnMouseExit() {
		if (!useMobile) {
			if (!ManagerValues.branchSelected) {
				if (ManagerValues.rightHanded) {
					renderer.material.mainTexture = texRightHandedUP;
				} else {
					renderer.material.mainTexture = texLeftHandedUP;
				}
			}
		}
	}
	
	void OnEnable () {
		EasyTouch.On_TouchStart += On_TouchStart;
	}

	/// <summary>
	/// Removing the handler again in OnDestroy does no harm, since -= with a handler that is not
	/// subscribed does nothing.
	/// </summary>
	void OnDisable () {
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void OnDestroy () {
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	
	public void On_TouchStart(Gesture gesture) {
		if (gesture.pickObject == gameObject) {
			// TimerSetTrue and TimerSetFalse also set canPress, so outside callers can lock or
			// unlock the button.
			if (canPress && ManagerValues.canSwitchHandedness) {
				StartCoroutine ("ButtonTouched");
			}
		}
	}
	
	IEnumerator ButtonTouched () {
		
		canPress = false;
		
		if (ManagerValues.rightHanded) {
			ManagerValues.rightHanded = false;
			ManagerEvents.SwitchHandedness();
			PlayerPrefs.SetInt("RightHanded", 0);
			if (!useMobile) {
				renderer.material.mainTexture = texLeftHandedHOVER;
			}
		} else {
			ManagerValues.rightHanded = true;
			ManagerEvents.SwitchHandedness();
			PlayerPrefs.SetInt("RightHanded", 1);
			if (!useMobile) {
				renderer.material.mainTexture = texRightHandedHOVER;
			}
		}
		
		if (useMobile) {
			// Animate alpha change
			float from = 1f;
			float to = -1f;
			if (ManagerValues.rightHanded) {
				from = -1f;
				to = 1f;
			}
			// Example: with switchHandednessTime = 1, the flip lasts 0.75 s. The alpha falls from
			// 0.5 to 0.1 in 0.375 s and RampAlphaUp brings it back in another 0.375 s. Presses
			// reopen at 1 s.
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", from,
				"to", to,
				"time", (ManagerValues.switchHandednessTime * 0.75f),
				"easetype", "easeOutQuad",
				"onupdate", "SetScale",
				"onupdatetarget", gameObject
			));
			
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", 0.5f,
				"to", 0.1f,
				"time", ((ManagerValues.switchHandednessTime * 0.75f) * 0.5f),
				"easetype", "easeOutCubic",
				"onupdate", "SetAlpha",
				"onupdatetarget", gameObject,
				"oncomplete", "RampAlphaUp",
				"oncompletetarget", gameObject
			));
		}
		
		yield return new WaitForSeconds (ManagerValues.switchHandednessTime);
		
		canPress = true;
	}
	
	
	public void TimerSetTrue () {
		canPress = true;
	}
	
	public void TimerSetFalse () {
		canPress = false;
	}
	
	void SetScale (float value) {
		transform.localScale = new Vector3 (startScaleX * value, transform.localScale.y, transform.localScale.z);
	}
	
	void SetAlpha (float AlphaLevel) {
		Color thisColor = renderer.material.GetColor("_TintColor");
		thisColor.a = AlphaLevel;
		renderer.material.SetColor("_TintColor", thisColor);
	}
	
	void RampAlphaUp () {
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0.1f,
			"to", 0.5f,
			"time", ((ManagerValues.switchHandednessTime * 0.75f) * 0.5f),
			"easetype", "easeInCubic",
			"onupdate", "SetAlpha",
			"onupdatetarget", gameObject
		));
	}
}
