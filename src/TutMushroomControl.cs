/*
 * Tutorial mushroom that grows in two steps from shadow. Like the regular mushroom, Raycasting
 * listens to ManagerEvents.onCheckShadows and counts layer-9 ray hits across the box collider into
 * a running count. Here any change in the average, up or down, counts as a step; there are no
 * thresholds. The first change grows the mushroom one step. The second change finishes it: the
 * glow is lit and faded, ManagerEvents.MushroomActivated is reported and the handler unsubscribes.
 * Growth effects and ScaleUp run inside Raycasting itself, right after the scan.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class TutMushroomControl : MonoBehaviour 
{
	//PUBLIC
	public GameObject ScaleMaster;
	public GameObject mushroom;
	public GameObject glow;
	public GameObject glowBackface, glowFrontface;
	public ParticleSystem shadowSparkle;
	public ParticleSystem scaleSparkle, finishedSparkle;
	public AudioClip soundGrow;
	//REGULAR
	private int rayStep = 2; //Set how quickly raycasting happens

	//Scaling
	private float attachRange = 200f;
	/// <summary>
	/// Two steps: at scale factor 1, the scale goes from 0.75 to 0.875 and then to 1.0.
	/// </summary>
	private float numSteps = 2.0f;
	private float maxScale = 1.0f;
	private float minScale = 0.75f;
	private bool finishedGrowing;
	private bool needToScale;
	private bool runRaycastAgain;

	//Raycasting
	private int shadowCounter;
	private float attachX;
	private float shadowAverage, shadowPrev;
	private float startSizeColliderX, startSizeColliderY;
	private float scaleStep, nextScaleStep;
	/// <summary>
	/// Set by the first change, so the second change takes the finishing branch.
	/// </summary>
	private bool scaledOnceAlready;

	//Alpha
	private float glowAlphaMax = 0.18f;
	private float glowFadeTime = 3.75f;
	private float glowBackfaceAlphaNom, glowFrontfaceAlphaNom;
	
	//EVENTS
	
	void OnEnable ()
	{
		ManagerEvents.onCheckShadows += Raycasting;
	}
	
	void OnDisable ()
	{
		ManagerEvents.onCheckShadows -= Raycasting;
	}
	
	//UPDATES	
	void Start ()
	{
		//Scale the scale number
		minScale *= ManagerValues.scaleFactor;
		// Uses ManagerValues.scaleFactor, so ManagerValues.Awake must already have run.
		maxScale *= ManagerValues.scaleFactor;

		//Set up the scaling
		scaleStep = (maxScale - minScale)/numSteps;
		// Starts at minScale and grows by one scaleStep for each change.
		nextScaleStep = minScale;
		
		glow.SetActive(false);
		attachRange *= ManagerValues.scaleFactor;

		//Scale the mushroom, and the raycasting box collider
		startSizeColliderX = collider.bounds.size.x;
		// Taken before the collider is shrunk below, so later resizes scale from the full size.
		startSizeColliderY = collider.bounds.size.y;
		ScaleMaster.transform.localScale = new Vector3(minScale, minScale, transform.localScale.z);
		BoxCollider boxColl = (BoxCollider)collider;
		boxColl.size = 
			new Vector3(
				collider.bounds.size.x * (minScale/transform.localScale.x), 
				collider.bounds.size.y * (minScale/transform.localScale.x), 
				collider.bounds.size.z);

		//Glows
		Color tempColor = glowBackface.renderer.material.GetColor("_TintColor");
		glowBackfaceAlphaNom = tempColor.a;
		tempColor.a = glowAlphaMax;
		glowBackface.renderer.material.SetColor("_TintColor", tempColor);

		tempColor = glowFrontface.renderer.material.GetColor("_TintColor");
		glowFrontfaceAlphaNom = tempColor.a;
		tempColor.a = glowAlphaMax;
		glowFrontface.renderer.material.SetColor("_TintColor", tempColor);
	}
	
	void Update ()
	{	
		// Nothing in this class sets runRaycastAgain to true, so this call and the block below
		// only run if that changes.
		if (runRaycastAgain)
		{
			Raycasting(attachX);
		}
		if (needToScale && !runRaycastAgain)
		{
			//Particle
			scaleSparkle.Play();
			
			//Sound
			if (soundGrow && !ManagerValues.soundsMuted)
			{
				audio.PlayOneShot(soundGrow, 0.67f);
			}
			
			ScaleUp();
			needToScale = false;
		}
	}
	
	//SCALING
	void Raycasting (float AttachX)
	{
		attachX = AttachX;
		
		float attachDistance = Mathf.Abs(transform.position.x - attachX);
		// Only shadows placed within attachRange along x affect this mushroom.
		runRaycastAgain = false;
		// Once finished, or when the shadow is out of range, only the needToScale block below can
		// still run.
		if (!finishedGrowing && (attachDistance < attachRange))
		{
			Ray ray;
			RaycastHit hit;
			float minX = collider.bounds.min.x;
			float maxX = collider.bounds.max.x;
			
			for (float i = minX; i < maxX; i += rayStep)
			{
				Vector3 origin = new Vector3(i, Screen.height, transform.position.z);
				ray = new Ray(origin, -Vector3.up);
				
				float length = Screen.height *  2;
				int layerMask = 1 << 9;
				bool doLoop = true;
				
				while (doLoop)
				{
					if (Physics.Raycast(ray, out hit, length, layerMask))
					{
						// Restarting 0.1 below each hit lets one column count several stacked
						// layer-9 colliders.
						ray = new Ray(new Vector3(i, hit.point.y - 0.1f, transform.position.z), -Vector3.up);
						shadowCounter++;
					}
					else
					{
						doLoop = false;
					}
				}
			}
			
			float sampleCount = (maxX - minX) / rayStep;
			// shadowCounter is never reset, so the average is cumulative over all scans. Because
			// sampleCount uses the current collider width, enlarging the collider alone changes
			// the average.
			shadowAverage = shadowCounter / sampleCount;

			// Any difference counts, whether up or down.
			if (shadowPrev != shadowAverage)
			{
				//Scaling
				needToScale = true;
				// The collider grows with the new step, so later scans cover the larger mushroom.
				nextScaleStep += scaleStep;
				
				BoxCollider boxColl = (BoxCollider)collider;
				boxColl.size = 
					new Vector3(
					startSizeColliderX * (nextScaleStep/transform.localScale.x), 
					startSizeColliderY * (nextScaleStep/transform.localScale.x), 
					collider.bounds.size.z);
				
				// The second change finishes the mushroom.
				if (scaledOnceAlready)
				{
					//Particle
					finishedSparkle.Play();
					
					finishedGrowing = true;
					glow.SetActive(true);
					
					//Fade rays
					FadeRays();
					
					//Sound
					if (!ManagerValues.soundsMuted)
					{
						AudioController.Play("MushroomGlow");
					}
					
					//Wrap up
					nextScaleStep = maxScale;
					// Reports where along x the mushroom activated.
					ManagerEvents.MushroomActivated(transform.position.x);
					// Stops all further shadow checks. The removal in OnDisable is then a no-op.
					ManagerEvents.onCheckShadows -= Raycasting;
				}
				else
				{
					// The first change only grows the mushroom one step.
					scaledOnceAlready = true;
				}
			}
			// Stored even when unchanged, so the next scan compares against it.
			shadowPrev = shadowAverage;
		}
		
		// Growth runs right away, including on the finishing change, where nextScaleStep has
		// already been pinned to maxScale.
		if (needToScale)
		{
			//Particle
			scaleSparkle.Play();
			
			//Sound
			if (!ManagerValues.soundsMuted)
			{
				if (finishedGrowing)
				{
					AudioController.Play("MushroomChimes", 0.5f, 0f, 0f);
				}
				else
				{
					AudioController.Play("MushroomChimes");
				}
				if (soundGrow)
				{
					audio.PlayOneShot(soundGrow, 0.67f);
				}
			}
			
			ScaleUp();
			needToScale = false;
		}
	}
	
	//iTween HELPERS
	void ScaleUp ()
	{
		// Tweens ScaleMaster's x and y to nextScaleStep over 0.25 seconds. z is left unchanged.
		iTween.ScaleTo
			(ScaleMaster, 
			 iTween.Hash
			("x", nextScaleStep, 
			 "y", nextScaleStep, 
			 "easeType", "easeOutBack", 
			 "time", 0.25f, 
			 "loopType", "none"));
	}
	
	void FadeRays()
	{
		// iTween calls the alpha methods below by name, fading both glows from 0.18 back to their
		// original alpha over 3.75 seconds.
		iTween.ValueTo(gameObject, iTween.Hash("from",glowAlphaMax,"to",glowBackfaceAlphaNom,"easeType","easeInOutCubic","time",glowFadeTime,"onupdate","GlowBackfaceAlpha"));
		iTween.ValueTo(gameObject, iTween.Hash("from",glowAlphaMax,"to",glowFrontfaceAlphaNom,"easeType","easeInOutCubic","time",glowFadeTime,"onupdate","GlowFrontfaceAlpha"));
	}
	
	void GlowBackfaceAlpha (float AlphaLevel)
	{
		Color tempColor = glowBackface.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel;
		glowBackface.renderer.material.SetColor("_TintColor", tempColor);
	}
	void GlowFrontfaceAlpha (float AlphaLevel)
	{
		Color tempColor = glowFrontface.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel;
		glowFrontface.renderer.material.SetColor("_TintColor", tempColor);
	}
}
