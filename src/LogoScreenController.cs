/*
 * Plays a timed logo intro in which one text object starts fading in at 0.3 s and a second at 2.6
 * s. At 6.6 s all three objects fade from alpha 0.5 to 0 over 3 s, then they are deactivated. Each
 * step is a one-shot check in Update that adds Time.deltaTime to its own timer and, once the wait
 * is reached, starts an iTween value tween. That tween's onupdate callback sets the _TintColor
 * alpha of one object. Only the background tween carries the oncomplete that deactivates
 * everything, at about 9.6 s.
 */
using UnityEngine;

public class LogoScreenController : MonoBehaviour
{


	public GameObject background;
	public GameObject textOblavik;
	public GameObject textPresents;
	
	float bpAppearWait = 0.3f;
	float bpFadeInDuration = 3.2f;
	float presentsAppearWait = 2.6f;
	float presentsFadeInDuration = 2f;
	float fadeOutWait = 6.6f;
	float fadeOutDuration = 3f;

	float bpAppearTimer;
	bool bpAppearDone;
	float presentsAppearTimer;
	bool presentsAppearDone;
	float fadeOutTimer;
	bool fadeOutDone;
	float buttonsTimer;
	float buttonsWait;



	// Use this for initialization
	void Start ()
	{
		// Alpha is zeroed before deactivation so each text starts invisible when its appear check
		// reactivates it.
		SetBpAlpha(0);
		textOblavik.SetActive(false);

		SetPresentsAlpha(0);
		textPresents.SetActive(false);

		// 6.6 + 3 × 0.5 = 8.1 s, halfway through the fade-out.
		buttonsWait = fadeOutWait + fadeOutDuration * 0.5f;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		BpAppearCheck();
		PresentsAppearCheck();
		FadeOutCheck();
		ButtonCheck();

		
	}

	void BpAppearCheck()
	{
		if(!bpAppearDone)
		{
			bpAppearTimer += Time.deltaTime;

			if(bpAppearTimer >= bpAppearWait)
			{
				// The text is reactivated so it renders while its alpha rises. This fade-in ends
				// at 0.3 + 3.2 = 3.5 s, well before the fade-out starts from 0.5 at 6.6 s.
				textOblavik.SetActive(true);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "easeOutQuad", "time", bpFadeInDuration, "onupdate", "SetBpAlpha"));
				bpAppearDone = true;
			}
		}
	}


	void PresentsAppearCheck()
	{
		if(!presentsAppearDone)
		{
			presentsAppearTimer += Time.deltaTime;
			
			if(presentsAppearTimer >= presentsAppearWait)
			{
				textPresents.SetActive(true);
				// This ends at 2.6 + 2 = 4.6 s, so both texts sit at 0.5 when the fade-out tweens
				// begin from that value.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "easeOutQuad", "time", presentsFadeInDuration, "onupdate", "SetPresentsAlpha"));
				presentsAppearDone = true;
			}
		}
	}


	void SetBpAlpha(float AlphaLevel)
	{
		Color newAlphaColor = textOblavik.renderer.material.GetColor("_TintColor");
		newAlphaColor.a = AlphaLevel;
		textOblavik.renderer.material.SetColor("_TintColor", newAlphaColor);
	}


	void SetPresentsAlpha(float AlphaLevel)
	{
		Color newAlphaColor = textPresents.renderer.material.GetColor("_TintColor");
		newAlphaColor.a = AlphaLevel;
		textPresents.renderer.material.SetColor("_TintColor", newAlphaColor);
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
				// The three tweens share duration and easing so the objects fade in step, and only
				// the last one calls TurnOff.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "easeOutQuad", "time", fadeOutDuration, "onupdate", "SetBpAlpha"));
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "easeOutQuad", "time", fadeOutDuration, "onupdate", "SetPresentsAlpha"));
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "easeOutQuad", "time", fadeOutDuration, "onupdate", "SetBackgroundAlpha", "oncomplete", "TurnOff"));
				fadeOutDone = true;
			}
		}
	}



	void TurnOff()
	{
		background.SetActive(false);
		textOblavik.SetActive(false);
		textPresents.SetActive(false);
	}



	void ButtonCheck()
	{
		buttonsTimer += Time.deltaTime;
		
		if(buttonsTimer >= buttonsWait)
		{
			// This is set again every frame after the wait, since the timer keeps running.
			background.collider.enabled = false;
		}
	}

}
