/*
 * Decides whether a plant dies from shade. On each onCheckShadows event near this plant,
 * Raycasting fires downward rays across the shadow collider and counts layer-9 hits above it. The
 * ratio of hits to ray columns is then compared with shadowLimit. Below the limit, the ratio goes
 * to the icon and the flower shakes. At or above it, the plant is reported dead and the icon gets
 * GameOver. A nearby onMushroomActivated event clears the count, raises the limit and skips the
 * next shadow check. Once popPlant is set, a dead plant shakes and pops.
 */
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class PlantControl : MonoBehaviour 
{
	int rayStep = 2;
	bool popFinished = false;
	bool resetShadowAwareness;
	bool mushroomJustActivatedNearby;
	bool dead = false;
	int shadowCounter = 0;
	float shadowAverage = 0f;
	float shadowLimit;
	float shadowPrev = 0f;
	float attachRange = 250f;
	float popWait = 2f;			// how long plant shakes before blooming up
	float popRangeTotal;		// how much the plant moves around during cry wait
	float popRangeCurrent;		
	float popRangeStart = 0f;
	float popRangeEnd = 2f;
	float popStep;				// time each frame shakes out
	float startX;
	float startY;
	float scaleFactor;
	float popTimer = 0;
	float mushroomRange = 115f;
	float mushroomLightAddition;
	
	public GameObject icon;
	public GameObject iconCollision;
	public GameObject flower;
	public GameObject cameraTarget;
	public ParticleSystem popParticles;
	public ParticleSystem mushroomParticles;
	public AudioClip soundPop;
	public Collider shadowCollision;
	public GameObject butterflyColliderMaster;
	
	void OnEnable()
	{
		ManagerEvents.onCheckShadows += Raycasting;
		ManagerEvents.onMushroomActivated += MushroomActivated;
	}

	void OnDisable()
	{
		ManagerEvents.onCheckShadows -= Raycasting;
		ManagerEvents.onMushroomActivated -= MushroomActivated;
	}

	
	void Awake()
	{
		butterflyColliderMaster.SetActive(true);
	}
	
	void Start () 
	{
		shadowLimit = ManagerValues.shadowLimit;
		popRangeCurrent = popRangeStart;
		popRangeTotal = popRangeEnd - popRangeStart;
		startX = flower.transform.position.x;
		startY = flower.transform.position.y;
		scaleFactor = ManagerValues.scaleFactor;
		// Ranges and particle values are scaled by ManagerValues.scaleFactor to match screen size.
		attachRange *= scaleFactor;
		mushroomRange *= scaleFactor;
		popParticles.startSpeed  *= scaleFactor;
		popParticles.gravityModifier *= scaleFactor;
		mushroomParticles.startSize *= scaleFactor;
		mushroomParticles.gravityModifier *= scaleFactor;
	}
	
	void Update () 
	{			

		// After any plant dies, the dead one pops once ManagerValues.popPlant is set. Every other
		// plant enables its icon collider only while the tree is being viewed.
		if(ManagerValues.aPlantDied)
		{
			if(dead)
			{
				if(ManagerValues.popPlant && !popFinished)
				{
					mushroomParticles.Stop();
					PopPlant();
				}
			}
			else
			{
				if(ManagerValues.viewingTree)
					iconCollision.SetActive(true);
				else
					iconCollision.SetActive(false);
			}
		}
	}
	
	void FixedUpdate()
	{		
		// The flag set by MushroomActivated lasts at most two FixedUpdate steps unless Raycasting
		// clears it first.
		if(resetShadowAwareness)
		{
			mushroomJustActivatedNearby = false;
			resetShadowAwareness = false;
		}
		
		if(mushroomJustActivatedNearby)
			resetShadowAwareness = true;
	}
	
	void Raycasting(float AttachX)
	{
		if(!mushroomJustActivatedNearby)
		{
			// Only plants within attachRange horizontally of AttachX recount their shade.
			float distCheck = Mathf.Abs(transform.position.x - AttachX);
			
			if(distCheck < attachRange)
			{
				float bottomX = shadowCollision.bounds.min.x;
				float topX = shadowCollision.bounds.max.x;
				float yLevel = shadowCollision.transform.position.y;
				// One ray column every rayStep units across the shadow collider's x extent. Each
				// ray starts at Screen.height and is cast down 2 × Screen.height on layer 9 only.
				for(float i = bottomX; i < topX; i += rayStep)
				{
					RaycastHit shadowPoint;
					Vector3 rayStart = new Vector3(i, Screen.height, transform.position.z);
					float cast = Screen.height * 2;
					int layerMask = 1 << 9;	// bit-shift
					bool stayPut = true;
					do
					{
						if(Physics.Raycast(rayStart, -Vector3.up, out shadowPoint, cast, layerMask))
						{
							// Recasts from 0.1 below each hit, so every stacked layer-9 surface
							// above yLevel in a column adds one. A column ends at the first hit
							// below yLevel or when nothing is hit.
							rayStart = new Vector3(i, shadowPoint.point.y-0.1f, transform.position.z);
								
							if(shadowPoint.point.y < yLevel)
								stayPut = false;
							else
								shadowCounter++;
						}
						else
							stayPut = false;
						
						// Casting stops as soon as ManagerValues.aPlantDied is set.
						if(ManagerValues.aPlantDied)
							break;
					} while (stayPut == true);
					
					if(ManagerValues.aPlantDied)
						break;
				}

				float totalChecks = (topX - bottomX) / rayStep;
				// shadowCounter is not reset here; it accumulates over calls until
				// MushroomActivated zeroes it. For example, a width of 100 gives 50 columns, and
				// 30 hits give 0.6. Stacked layers can push the ratio above 1.
				shadowAverage = shadowCounter/totalChecks;

				if(shadowAverage >= shadowLimit)
				{
					ManagerValues.DeadPlant(cameraTarget.transform.position.x, cameraTarget.transform.position.y);
					dead = true;
					icon.SendMessage("GameOver");
				}
				else if(shadowPrev != shadowAverage)
				{
					icon.SendMessage("UpdateIcon", shadowAverage);									
					ManagerEvents.PlantShaking(transform.position.x, transform.position.y);
					mushroomParticles.Stop();

					float shakeMult;
					// The change is clamped to 0.15 to 0.5, and decreases also clamp to 0.15, then
					// divided by 0.5. A rise of 0.1 gives a multiplier of 0.3, so the shake
					// amplitude is 1.2 × localScale.x.
					float shakeDiff = shadowAverage - shadowPrev;
					if(shakeDiff > 0.5f)
						shakeDiff = 0.5f;
					else if(shakeDiff < 0.15f)
						shakeDiff = 0.15f;
					shakeMult =  shakeDiff/0.5f;
					iTween.ShakePosition(flower, iTween.Hash("x", 4f * transform.localScale.x * shakeMult, "time", 0.75f, "loopType", "none"));
				}

				shadowPrev = shadowAverage;
			}
		}
		// Clears the flag here as well, so only one check right after a nearby mushroom is
		// skipped.
		mushroomJustActivatedNearby = false;
	}
	
	void MushroomActivated(float MushroomX)
	{
		float distCheckLeft, distCheckRight;
		
		Vector3 boundsMin = shadowCollision.bounds.min;
		distCheckLeft = Mathf.Abs(boundsMin.x - MushroomX);
		
		Vector3 boundsMax = shadowCollision.bounds.max;
		distCheckRight = Mathf.Abs(boundsMax.x - MushroomX);
		
		// The mushroom counts as nearby when it is within mushroomRange of either x edge of the
		// shadow collider.
		if(distCheckLeft <= mushroomRange || distCheckRight <= mushroomRange)
		{
			shadowCounter = 0;
			shadowAverage = shadowPrev = 0f;
			
			shadowLimit += mushroomLightAddition;
			icon.SendMessage("MushroomActivated");
			icon.SendMessage("UpdateShadowLimit", shadowLimit);
			
			mushroomParticles.Play();
			mushroomJustActivatedNearby = true;
			
		}
	}
	
	/// <summary>
	/// Runs each frame once ManagerValues.popPlant is set. For popWait seconds it jitters the
	/// flower around its start position, then pops it and hides the icon and flower.
	/// </summary>
	void PopPlant()
	{
		iconCollision.SetActive(false);
		popTimer += Time.deltaTime;
		
		if(popTimer < popWait)
		{
			float xDir = Random.value;
			float yDir = Random.value;
			// Jitter range grows linearly from 0 to popRangeTotal (2) over popWait. At 1 s the
			// offset is anywhere in -1 to 1 on each axis.
			popRangeCurrent = (popRangeTotal/popWait) * popTimer;
			xDir = (xDir * 2) - 1;
			yDir = (yDir * 2) - 1;
			xDir *= popRangeCurrent;
			yDir *= popRangeCurrent;
			flower.transform.position = new Vector3(startX + xDir, startY + yDir, flower.transform.position.z);
		}
		else
		{
			if(soundPop != null && !ManagerValues.soundsMuted)
				audio.PlayOneShot(soundPop);
			
			if(popParticles != null)
			{
				popParticles.transform.position = new Vector3(flower.transform.position.x, flower.transform.position.y, popParticles.transform.position.z);
				popParticles.Play();
			}
			
			// popFinished stops Update from calling this again.
			popFinished = true;
			ManagerValues.showFailButtons = true;
			icon.SetActive(false);
			flower.SetActive(false);
		}
	}
}
