/*
 * Fades a plant's sun icon in and out, and picks its texture from how close the shade is to the
 * limit. Update runs one state per frame, in this order: hide once when the tree is finished, fade
 * in, pulse, or wait then fade out. ShowIcon and UpdateIcon start a fade-in. Alpha rises to 0.5,
 * holds for initialWait, then fades out. From 80 percent of the limit the icon pulses until reset.
 * GameOver freezes the icon black.
 */
using UnityEngine;

public class SunIconAppearance : MonoBehaviour 
{
	/// <summary>
	/// The wait and fade-in times are shortened to 1.75 s and 0.25 s after the first cycle.
	/// </summary>
	float initialWait = 2f;
	float fadeInTime = 0.5f;
	float fadeOutTime = 2f;
	float undulateTime = 1.2f;
	
	bool iconVisible = false;
	bool iconStart;
	bool iconReturn;
	bool timeToFade;
	bool undulate;
	bool undulatingUp;
	bool plantAlive;
	bool done;
	
	float timer;
	float iconAlpha;
	float shadowLimit;
	float shadowAverage;
	
	bool showTut02;
	
	public Texture fullBright;
	public Texture tenPercent;
	public Texture twentyPercent;
	public Texture thirtyPercent;
	public Texture fortyPercent;
	public Texture fiftyPercent;
	public Texture sixtyPercent;
	public Texture seventyPercent;
	public Texture eightyPercent;
	public Texture ninetyPercent;
	public Texture ninetyFivePercent;
	public Texture fullBlack;

	void Start () 
	{	
		shadowLimit = ManagerValues.shadowLimit;
		timer = 0f;
		iconStart = plantAlive = true;
		iconReturn = timeToFade = undulate = undulatingUp = done = false;
		if(ManagerValues.showTut02)
			showTut02 = true;
	}
	
	void Update () 
	{		
		if(plantAlive)
		{ 
			// done makes this hiding step run only once.
			if(ManagerValues.treeFinished && !done)	// scaling for first tree finished
			{
				done = true;
				undulate = false;
				Color tempMat1;
				tempMat1 = renderer.material.GetColor("_TintColor");
				tempMat1.a = 0f;
				renderer.material.SetColor("_TintColor", tempMat1);
			}
			else if(iconReturn)
				FadingIn();
			else if(undulate)
			{
				// The pulse stops and the icon hides once a plant dies or the tree is finished.
				if(!ManagerValues.aPlantDied && !ManagerValues.treeFinished)
					Undulating();
				else
				{
					undulate = false;
					Color tempMat2;
					tempMat2 = renderer.material.GetColor("_TintColor");
					tempMat2.a = 0f;
					renderer.material.SetColor("_TintColor", tempMat2);
				}
			}
			else
			{
				if(iconStart)
					WaitingToFade();
				if(timeToFade)
					FadingOut();
			}
		}
	}
	
	public void ShowIcon()
	{
		// Ignored while pulsing or already fading in. A call during the wait or fade-out restarts
		// from a fade-in.
		if(!undulate && !iconReturn)
		{
			iconReturn = true;
			timeToFade = false;
			timer = 0f;
		}
		
		if(showTut02)
			ManagerValues.tut02step01finished = true;
	}

	public void UpdateIcon(float ShadowAverage = 0f)
	{
		// A zero argument keeps the stored average, so UpdateShadowLimit can call this again with
		// the same value.
		if(ShadowAverage > 0f)
			shadowAverage = ShadowAverage;
		
		timeToFade = false;
		if(!undulate)
		{
			iconReturn = true;
			timer = 0f;
		}
		undulate = false;
		
		// Texture in 10 percent bands of average over limit. For example, 0.45 over 0.6 is 0.75,
		// which gives seventyPercent; 0.85 or more starts the pulse.
		if(shadowAverage == 0f)
			renderer.material.mainTexture = fullBright;
		else if(shadowAverage/shadowLimit < 0.1)
			renderer.material.mainTexture = tenPercent;
		else if(shadowAverage/shadowLimit < 0.2)
			renderer.material.mainTexture = twentyPercent;
		else if(shadowAverage/shadowLimit < 0.3)
			renderer.material.mainTexture = thirtyPercent;
		else if(shadowAverage/shadowLimit < 0.4)
			renderer.material.mainTexture = fortyPercent;
		else if(shadowAverage/shadowLimit < 0.5)
			renderer.material.mainTexture = fiftyPercent;
		else if(shadowAverage/shadowLimit < 0.6)
			renderer.material.mainTexture = sixtyPercent;
		else if(shadowAverage/shadowLimit < 0.7)
			renderer.material.mainTexture = seventyPercent;
		else if(shadowAverage/shadowLimit < 0.8)
			renderer.material.mainTexture = eightyPercent;
		else if(shadowAverage/shadowLimit < 0.9)
		{
			renderer.material.mainTexture = ninetyPercent;
			undulate = true;
		}
		else
		{
			renderer.material.mainTexture = ninetyFivePercent;
			undulate = true;
		}
	}
	
	void MushroomActivated()
	{
		shadowAverage = 0f;
		undulate = false;
	}
	
	/// <summary>
	/// Recomputes the texture band against the raised limit.
	/// </summary>
	void UpdateShadowLimit(float newLimit)
	{
		shadowLimit = newLimit;
		UpdateIcon(shadowAverage);
	}
	
	void WaitingToFade()
	{
		// waiting a bit first, then fading out
		timer += Time.deltaTime;
		// Once the wait passes, fading out begins.
		if(timer > initialWait)
		{
			timeToFade = true;
			iconStart = false;
			timer = 0f;
			initialWait = 1.75f;
		}
	}
	
	void FadingIn()
	{
		// first, fading in
		timer += Time.deltaTime;
		
		// When complete, alpha is set to exactly 0.5 and the wait before fading out begins.
		if(timer > fadeInTime)
		{
			Color tempMat;
			tempMat = renderer.material.GetColor("_TintColor");
			tempMat.a = 0.5f;
			renderer.material.SetColor("_TintColor", tempMat);
			iconStart = true;
			iconReturn = false;
			timer = 0f;
			fadeInTime = 0.25f;
		}
		else
		{
			float progress = timer/fadeInTime;	// progress of timer into fade
			Color tempMat;
			tempMat = renderer.material.GetColor("_TintColor");
			tempMat.a = 0.5f * progress;
			renderer.material.SetColor("_TintColor", tempMat);
		}
	}
	
	void FadingOut()
	{
		// then, fading out
		timer += Time.deltaTime;
		if(timer > fadeOutTime)
		{
			timer = 0f;
			Color tempMat;
			tempMat = renderer.material.GetColor("_TintColor");
			tempMat.a = 0f;
			renderer.material.SetColor("_TintColor", tempMat);
			timeToFade = false;
			
			if(ManagerValues.treeFinished)
				done = true;
		}
		else
		{
			float progress = timer/fadeOutTime;	// progress of timer into fade
			Color tempMat;
			tempMat = renderer.material.GetColor("_TintColor");
			// Alpha follows 0.5 minus progress but is never raised. Over the 2 s fade it reaches 0
			// at 1 s.
			if(tempMat.a > 0.5f - progress)
				tempMat.a = 0.5f - progress;
			renderer.material.SetColor("_TintColor", tempMat);
		}
	}
	
	/// <summary>
	/// Alpha pulses between 0.5 and 0.2, taking undulateTime (1.2 s) for each direction.
	/// </summary>
	void Undulating()
	{
		timer += Time.deltaTime;
		if(undulatingUp)
		{
			if(timer > undulateTime)
			{
				timer = 0f;
				undulatingUp = false;
			}
			else
			{
				float progress = timer/undulateTime;	// progress of timer into fade
				Color tempMat;
				tempMat = renderer.material.GetColor("_TintColor");
				tempMat.a = 0.2f + 0.3f * progress;
				renderer.material.SetColor("_TintColor", tempMat);
			}
		}
		else
		{
			if(timer > undulateTime)
			{
				timer = 0f;
				undulatingUp = true;
			}
			else
			{
				float progress = timer/undulateTime;	// progress of timer into fade
				Color tempMat;
				tempMat = renderer.material.GetColor("_TintColor");
				tempMat.a = 0.5f - 0.3f * progress;
				renderer.material.SetColor("_TintColor", tempMat);
			}
		}
	}
	
	public void GameOver()
	{
		// With plantAlive false, Update does nothing further, so the black icon stays at alpha
		// 0.5.
		plantAlive = false;
		undulate = false;
		renderer.material.mainTexture = fullBlack;
		Color tempMat;
		tempMat = renderer.material.GetColor("_TintColor");
		tempMat.a = 0.5f;
		renderer.material.SetColor("_TintColor", tempMat);
	}
}
