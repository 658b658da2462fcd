/*
 * Moves a wand sprite with the mouse, swaps its texture at random about every 0.03 s, and sets a
 * particle system's emission rate from pointer speed. Mouse pixels are recentred on the screen
 * middle. Between the onShiftParticles and onReturnParticles events they are also scaled
 * vertically about a nominal y while the particles slide sideways through iTween. The hideWand and
 * zoomInDoor flags fade the tint alpha between 0.5 and 0, and once a plant has died the object
 * deactivates itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MouseWand : MonoBehaviour
{


	public Texture[] wandStates;
	public ParticleSystem particles;

	float halfWidth;
	float halfHeight;

	int statePrev;

	float offsetX;
	float offsetY;

	bool fading;
	bool visible;

	bool timeToSwitch;

	float emissionRateMin;
	float emissionRateMax;
	float unitsRateMax;

	Vector3 posParticlesDefault;
	Vector3 posParticlesDelta;
	Vector3 posParticlesDeltaPrev;
	
	Vector2 mousePositionPrev;

	float yPositionMultiplier;
	float yNominal;
	float yScreenTop;
	float yScreenBottom;

	bool adjustWandAndParticles;

	float originalScreenHeight;
	float scaleFactor;



	void OnEnable()
	{
		ManagerEvents.onShiftParticles += ShiftParticles;
		ManagerEvents.onReturnParticles += ReturnParticles;
	}
	
	
	void OnDisable()
	{
		ManagerEvents.onShiftParticles -= ShiftParticles;
		ManagerEvents.onReturnParticles -= ReturnParticles;
	}
	

	void OnDestroy()
	{
		ManagerEvents.onShiftParticles -= ShiftParticles;
		ManagerEvents.onReturnParticles -= ReturnParticles;
	}



	void Awake()
	{
		originalScreenHeight = 600f;
		// Offsets and emission figures are set for a 600 px tall screen and scaled by height, so
		// at 1200 px each doubles.
		scaleFactor = Screen.height / originalScreenHeight;

		offsetX = 16f;
		offsetY = 35f;

		emissionRateMin = 10f;
		emissionRateMax = 360f;
		unitsRateMax = 7000f;


		offsetX *= scaleFactor;
		offsetY *= scaleFactor;
		
		emissionRateMin *= scaleFactor;
		emissionRateMax *= scaleFactor;
		unitsRateMax *= scaleFactor;
	}



	// Use this for initialization
	void Start ()
	{
		visible = true;
		timeToSwitch = true;
		// The system cursor is hidden. The half sizes turn pixel coordinates into ones centred on
		// the screen middle.
		Screen.showCursor = false;
		halfWidth = Screen.width * 0.5f;
		halfHeight = Screen.height * 0.5f;

		statePrev = wandStates.Length - 1;

		posParticlesDefault = particles.transform.localPosition;

		mousePositionPrev = Input.mousePosition;

		yScreenTop = Screen.height * 0.5f;
		yScreenBottom = -yScreenTop;
	}
	

	void Update ()
	{
		if(!ManagerValues.aPlantDied)
		{
			Vector2 mousePosition = new Vector2(Input.mousePosition.x - halfWidth, Input.mousePosition.y - halfHeight);

			if(adjustWandAndParticles)
			{
				if(mousePosition.y >= yNominal)
				{
					// The multiplier is linear in the distance from yNominal: 1 at yNominal and
					// yPositionMultiplierUpMax at the top edge. With yNominal 0, a 600 px screen
					// and an up maximum of 1.2, y = 150 gives 1 + 0.2 × 150 / 300 = 1.1.
					yPositionMultiplier = 1 + ((ManagerValues.yPositionMultiplierUpMax - 1) * (mousePosition.y - yNominal) / (yScreenTop - yNominal));
				}
				else
				{
					yPositionMultiplier = 1 + ((ManagerValues.yPositionMultiplierDownMax - 1) * (mousePosition.y - yNominal) / (yScreenBottom - yNominal));
				}
			}
			else
			{
				yPositionMultiplier = 1f;
			}

			transform.position = new Vector3(mousePosition.x + Camera.main.transform.position.x + offsetX, (mousePosition.y - offsetY) * yPositionMultiplier, transform.position.z);


			float distance = Vector2.Distance(mousePosition, mousePositionPrev);
			// Pointer speed in pixels per second, divided by unitsRateMax. At scale 1, 3500 px/s
			// gives 0.5 and an emission of 10 + 350 × 0.5 = 185. A still pointer gives 10, and
			// anything above 7000 px/s is capped at 360.
			float rate = distance / Time.deltaTime / unitsRateMax;
			particles.emissionRate = ((emissionRateMax - emissionRateMin) * rate) + emissionRateMin;
			
			if(particles.emissionRate > emissionRateMax)
			{
				particles.emissionRate = emissionRateMax;
			}

			mousePositionPrev = mousePosition;

			// The flag is cleared before the coroutine starts, so only one SwitchGraphic runs at a
			// time; the coroutine sets the flag back after its delay.
			if(timeToSwitch)
			{
				timeToSwitch = false;
				StartCoroutine("SwitchGraphic");
			}
		
			// zoomInDoor keeps the wand from fading in and fades it out once, as hideWand does.
			if((!fading && visible && ManagerValues.hideWand) || ManagerValues.zoomInDoor)
			{
				if(ManagerValues.zoomInDoor)
				{
					particles.Stop();
				}

				if(!fading && visible)
				{
					fading = true;
					// The oncomplete callbacks clear fading, so no other fade can start until this
					// one ends.
					iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "easeInOutCubic", "time", 0.4f, "onupdate", "SetAlpha", "oncomplete", "TurnedOff"));
				}
			}
			else if(!fading && !visible && !ManagerValues.hideWand)
			{
				fading = true;
				// TurnedOff disabled the renderer, so it is re-enabled before fading in from 0.
				renderer.enabled = true;
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "easeInOutCubic", "time", 0.5f, "onupdate", "SetAlpha", "oncomplete", "TurnedOn"));
			}

		}
		else
		{
			gameObject.SetActive(false);
		}
		
	}



	void SetAlpha(float AlphaLevel)
	{
		Color newAlphaColor = renderer.material.GetColor("_TintColor");
		newAlphaColor.a = AlphaLevel;
		renderer.material.SetColor("_TintColor", newAlphaColor);
	}



	void TurnedOn()
	{
		fading = false;
		visible = true;
	}



	void TurnedOff()
	{
		fading = false;
		renderer.enabled = false;
		visible = false;
	}



	
	/// <summary>
	/// Picks a random index different from the previous one. Random.Range with ints excludes the
	/// upper bound, and the loop needs at least two textures to find a different index.
	/// </summary>
	IEnumerator SwitchGraphic()
	{
		int length = wandStates.Length;
		
		int state = statePrev;
		
		while(state == statePrev)
		{
			state = UnityEngine.Random.Range(0, length);
			
			if(state > length)
			{
				state = length;
			}
		}
		
		renderer.material.mainTexture = wandStates[state];


		statePrev = state;


		yield return new WaitForSeconds(0.03f);

		timeToSwitch = true;
	}



	/// <summary>
	/// Handles onShiftParticles by storing the nominal y that Update uses. It starts a 0.33 s slide
	/// toward the given x offset only when the offset differs from the last one, so repeated events
	/// with the same offset don't restart the slide.
	/// </summary>
	void ShiftParticles(Vector3 DeltaPosition, float yNom)
	{
		yNominal = yNom;

		posParticlesDelta = new Vector3(DeltaPosition.x, DeltaPosition.y, posParticlesDefault.z);

		if(posParticlesDelta != posParticlesDeltaPrev)
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.33f, "easetype", "easeOutQuad", "onupdate", "ParticlePositioner"));
		}

		posParticlesDeltaPrev = posParticlesDelta;
		
		adjustWandAndParticles = true;
	}



	void ReturnParticles()
	{
		// Slides the offset back from full to none, after which ParticlePositionReset restores the
		// default local position.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.2f, "easetype", "easeOutQuad", "onupdate", "ParticlePositioner", "oncomplete", "ParticlePositionReset"));

		adjustWandAndParticles = false;
	}



	void ParticlePositioner(float percentage)
	{
		Vector2 mousePosition = new Vector2(Input.mousePosition.x - halfWidth, Input.mousePosition.y - halfHeight);

		// The particles are placed at the pointer plus a percentage of the x offset. At percentage
		// 0.5 and an offset of 40 they sit 20 px right of the pointer.
		particles.transform.position = new Vector3(mousePosition.x + Camera.main.transform.position.x + (posParticlesDelta.x * percentage), mousePosition.y, transform.position.z);
	}



	void ParticlePositionReset()
	{
		particles.transform.localPosition = new Vector3(posParticlesDefault.x, posParticlesDefault.y, posParticlesDefault.z);
		// Clearing the stored offset lets the next ShiftParticles with the same offset slide
		// again.
		posParticlesDeltaPrev = new Vector3(0, 0, 0);
	}

}
