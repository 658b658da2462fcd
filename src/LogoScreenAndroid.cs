/*
 * Fades a logo screen out on a timer. Update adds Time.deltaTime to a timer, and once fadeOutWait
 * seconds have passed it starts two iTween value tweens. These drive the _TintColor alpha of the
 * text and the background from 0.5 to 0, and the background tween's completion deactivates both
 * objects. Separately, the background's collider is switched off halfway through the fade.
 */
using UnityEngine;

public class LogoScreenAndroid : MonoBehaviour
{


	public GameObject background;
	public GameObject textOblavik;

	float fadeOutWait = 2f;
	float fadeOutDuration = 3f;

	float fadeOutTimer;
	bool fadeOutDone;
	float buttonsTimer;
	float buttonsWait;



	// Use this for initialization
	void Start ()
	{
		// Halfway into the fade-out: 2 + 3 × 0.5 = 3.5 seconds after Start.
		buttonsWait = fadeOutWait + fadeOutDuration * 0.5f;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		FadeOutCheck();
		ButtonCheck();


	}




	void SetBpAlpha(float AlphaLevel)
	{
		Color newAlphaColor = textOblavik.renderer.material.GetColor("_TintColor");
		newAlphaColor.a = AlphaLevel;
		textOblavik.renderer.material.SetColor("_TintColor", newAlphaColor);
	}



	void SetBackgroundAlpha(float AlphaLevel)
	{
		Color newAlphaColor = background.renderer.material.GetColor("_TintColor");
		newAlphaColor.a = AlphaLevel;
		background.renderer.material.SetColor("_TintColor", newAlphaColor);
	}


	void FadeOutCheck()
	{
		if(!fadeOutDone)
		{
			fadeOutTimer += Time.deltaTime;

			if(fadeOutTimer >= fadeOutWait)
			{
				// iTween calls the onupdate and oncomplete methods by name on this GameObject, so
				// renaming SetBpAlpha, SetBackgroundAlpha or TurnOff stops the fade from reaching
				// them.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "easeOutQuad", "time", fadeOutDuration, "onupdate", "SetBpAlpha"));
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "easeOutQuad", "time", fadeOutDuration, "onupdate", "SetBackgroundAlpha", "oncomplete", "TurnOff"));
				fadeOutDone = true;
			}
		}
	}



	void TurnOff()
	{
		background.SetActive(false);
		textOblavik.SetActive(false);
	}



	void ButtonCheck()
	{
		buttonsTimer += Time.deltaTime;
		
		if(buttonsTimer >= buttonsWait)
		{
			// This runs every frame once the wait has passed, because the timer keeps growing, so
			// the collider stays disabled.
			background.collider.enabled = false;
		}
	}

}
