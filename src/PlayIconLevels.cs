/*
 * A play button on the level screen that stays hidden while ManagerValues.previewLevel is "none"
 * and fades in once it changes. A touch fades the screen and loads ManagerValues.currentLevel,
 * flagging that play came from the level screen.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]

public class PlayIconLevels : MonoBehaviour {
	public GameObject fadePlane;
	public AudioClip beep;
	public Texture upTexture;
	public Texture hoverTexture;
	
	bool useMobile;
	bool isVisible;
	bool initialStateChecked;
	
	void Start()
	{
		useMobile = ManagerValues.useMobile;
	}
	
	void Update()
	{
		// previewLevel is read on the first Update, not in Start, and that first value decides
		// whether the button starts hidden.
		if(!initialStateChecked)
		{
			initialStateChecked = true;
			if(ManagerValues.previewLevel=="none")
			{
				renderer.enabled = isVisible = false;
				collider.enabled = false;
				SetAlpha(0);	
			}
			else 
				isVisible = true;
		}
		
		// Polled every frame but reveals at most once, since isVisible stays true afterwards; the
		// tint alpha fades from 0 to 0.5 in 0.25 s.
		if(!isVisible && ManagerValues.previewLevel!="none")
		{
			renderer.enabled = isVisible = true;
			collider.enabled = true;
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "time", 0.25f, "onupdate", "SetAlpha"));
		}
	}
	
	void OnMouseEnter()
	{
		if(!useMobile)
			renderer.material.mainTexture = hoverTexture;
	}
		
	void OnMouseExit()
	{
		if(!useMobile)
			renderer.material.mainTexture = upTexture;
	}
	
	void OnEnable()
	{
		EasyTouch.On_TouchStart += On_TouchStart;
	}
	
	void OnDisable()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void OnDestroy()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	public void On_TouchStart(Gesture gesture)
	{
		if(gesture.pickObject == gameObject)
		{
			StartCoroutine("ButtonTouched");
		}
	}
	
	IEnumerator ButtonTouched()
	{
		if(beep && !ManagerValues.soundsMuted)
			audio.PlayOneShot(beep);
		fadePlane.SendMessage("FadingIn");
		renderer.material.mainTexture = hoverTexture;
		yield return new WaitForSeconds(ManagerValues.sceneChangeDelay);
		// Loads whatever currentLevel holds when the wait ends, rather than a level stored on this
		// button.
		Application.LoadLevel(ManagerValues.currentLevel);
		
		ManagerValues.comingFromLevels = true;
		ManagerValues.gamePaused = false;
		ManagerValues.tutorialBranchPlaced = false;
		ManagerValues.tutorialBranchSelected = false;
	}
	
	void SetAlpha(float Alpha)
	{
    	Color finalColor = renderer.material.GetColor("_TintColor");;
      	finalColor.a = Alpha;
      	renderer.material.SetColor("_TintColor", finalColor);
	}
}
