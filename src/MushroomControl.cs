/*
 * Grows a mushroom in steps as shadow builds up over it. While the component is enabled,
 * Raycasting listens to ManagerEvents.onCheckShadows. It casts rays straight down across the box
 * collider and counts hits on layer 9. The running count is divided by the number of samples, and
 * the result is compared with evenly spaced thresholds. Passing a threshold enlarges the collider
 * and sets runRaycastAgain, so Update repeats the scan over the wider area next frame; ScaleUp
 * runs once no re-scan is pending. Reaching shadowFinish lights the glow, fades it, reports
 * ManagerEvents.MushroomActivated and stops listening.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class MushroomControl : MonoBehaviour 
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
	/// Average hits per sample needed to finish. With numSteps at 4, the thresholds are 0.6875,
	/// 1.375, 2.0625 and 2.75.
	/// </summary>
	private float shadowFinish = 2.75f;
	private bool finishedGrowing;
	private float numSteps = 4.0f;
	private float maxScale = 1.0f;
	private float minScale = 0.5f;
	private bool needToScale;
	/// <summary>
	/// Set when a threshold is passed. Update then calls Raycasting again on the next frame, using
	/// the enlarged collider.
	/// </summary>
	private bool runRaycastAgain;
	
	//Raycasting
	private int shadowCounter, shadowCounterPrev;
	/// <summary>
	/// Attach x from the latest shadow event, kept so that re-scans from Update use the same point.
	/// </summary>
	private float attachX;
	/// <summary>
	/// shadowPrev holds the previous scan's average. A scan only counts as a change when its
	/// average differs from that value.
	/// </summary>
	private float shadowAverage, shadowPrev;
	/// <summary>
	/// Collider world size taken before Start shrinks it. Every later resize scales from these
	/// values.
	/// </summary>
	private float startSizeColliderX, startSizeColliderY;
	private float scaleStep, nextScaleStep, shadowStep, nextShadowStep;

	//Alpha
	private float glowAlphaMax = 0.18f;
	private float glowFadeTime = 3.75f;
	/// <summary>
	/// Original tint alpha of each glow, captured in Start. FadeRays uses it as the end value.
	/// </summary>
	private float glowBackfaceAlphaNom, glowFrontfaceAlphaNom;
	
	//SCALING
	private float originalScreenHeight = 600.0f;

	//EVENTS
	
	void OnEnable ()
	{
		// Only enabled mushrooms react to shadow checks.
		ManagerEvents.onCheckShadows += Raycasting;
	}

	void OnDisable ()
	{
		ManagerEvents.onCheckShadows -= Raycasting;
	}

	//UPDATES

	void Start ()
	{
		//Scale the minScale
		float scaleFactor = Screen.height / originalScreenHeight;
		// For example, a 1200-pixel-tall screen gives a range of 1.0 to 2.0, with scaleStep at
		// 0.25.
		minScale *= scaleFactor;
		maxScale *= scaleFactor;
		// The range uses ManagerValues.scaleFactor, so ManagerValues.Awake must already have run.
		attachRange *= ManagerValues.scaleFactor;

		// Stored before the collider is resized below.
		startSizeColliderX = collider.bounds.size.x;
		startSizeColliderY = collider.bounds.size.y;
		ScaleMaster.transform.localScale = new Vector3(minScale, minScale, transform.localScale.z);
		// If the world scale equals localScale.x, this multiplies the box's size by minScale, so
		// the scanned area matches the shrunken mushroom.
		BoxCollider boxColl = (BoxCollider)collider;
		boxColl.size = 
			new Vector3(
				collider.bounds.size.x * (minScale/transform.localScale.x), 
				collider.bounds.size.y * (minScale/transform.localScale.x), 
				collider.bounds.size.z);
		// At scale factor 1, scaling goes 0.5, 0.625, 0.75, 0.875 and then 1.0.
		scaleStep = (maxScale - minScale)/numSteps;
		nextScaleStep = minScale;
		shadowStep = shadowFinish/numSteps;
		nextShadowStep = shadowStep;

		glow.SetActive(false);

		//Glows
		Color tempColor = glowBackface.renderer.material.GetColor("_TintColor");
		// Each glow's material is set to the bright alpha now. FadeRays later brings it back to
		// the stored value.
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
		// Runs the follow-up scan that a passed threshold asked for.
		if (runRaycastAgain)
		{
			Raycasting(attachX);
		}
		// Growth waits until no re-scan is pending, so the tween targets the final step reached.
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

		// Only shadows placed within attachRange along x affect this mushroom.
		float attachDistance = Mathf.Abs(transform.position.x - attachX);
		// Records whether this call is an Update re-scan before the flag is cleared.
		bool isReRun = runRaycastAgain;
		runRaycastAgain = false;
		if (!finishedGrowing && (attachDistance < attachRange))
		{
			// Saved so the count can be restored if this scan passes a threshold and must be
			// repeated.
			shadowCounterPrev = shadowCounter;

			Ray ray;
			RaycastHit hit;
			float minX = collider.bounds.min.x;
			float maxX = collider.bounds.max.x;

			// One column every rayStep world units across the collider's current width.
			for (float i = minX; i < maxX; i += rayStep)
			{
				// Each column starts at y = Screen.height and looks down over twice that distance.
				Vector3 origin = new Vector3(i, Screen.height, transform.position.z);
				ray = new Ray(origin, -Vector3.up);

				float length = Screen.height *  2;
				// Only colliders on layer 9 are counted.
				int layerMask = 1 << 9;
				bool doLoop = true;

				while (doLoop)
				{
					if (Physics.Raycast(ray, out hit, length, layerMask))
					{
						// Restarting 0.1 below each hit lets the same column count more layer-9
						// colliders further down. The loop ends when a ray hits nothing.
						ray = new Ray(new Vector3(i, hit.point.y - 0.1f, transform.position.z), -Vector3.up);
						shadowCounter++;
					}
					else
					{
						doLoop = false;
					}
				}
			}

			// For example, a width of 40 with rayStep 2 gives 20 samples. A running count of 30
			// then averages 1.5.
			float sampleCount = (maxX - minX) / rayStep;
			shadowAverage = shadowCounter / sampleCount;

			// shadowCounter is not reset between shadow events, so the average is cumulative.
			if (shadowPrev != shadowAverage)
			{
				// Only one threshold is passed per call. A larger jump is handled over the
				// following re-scans.
				if (shadowAverage > nextShadowStep)
				{
					nextShadowStep += shadowStep;

					//Scaling
					nextScaleStep += scaleStep;
					BoxCollider boxColl = (BoxCollider)collider;
					boxColl.size = 
						new Vector3(
						startSizeColliderX * (nextScaleStep/transform.localScale.x), 
						startSizeColliderY * (nextScaleStep/transform.localScale.x), 
						collider.bounds.size.z);
					runRaycastAgain = true;
					needToScale = true;
					// This scan's hits are removed again, so the re-scan over the wider collider
					// does not count them twice.
					shadowCounter = shadowCounterPrev;

					if (shadowAverage >= shadowFinish)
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
						runRaycastAgain = false;
						// Pins the final tween at maxScale.
						nextScaleStep = maxScale;
						ManagerEvents.MushroomActivated(transform.position.x);
						// Unsubscribing ends all further shadow checks. The later removal in
						// OnDisable is then a no-op.
						ManagerEvents.onCheckShadows -= Raycasting;
					}
				}
				else if (isReRun)
				{
					// A re-scan that passes no new threshold ends quietly, with no sparkle or
					// chime.
					runRaycastAgain = false;
				}
				else
				{
					//Particle
					shadowSparkle.Play();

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
					}
				}
			}
			// Stored even when nothing changed, so the next call compares against this scan.
			shadowPrev = shadowAverage;
		}

		// When a threshold was passed without a pending re-scan (including the finishing step),
		// growth happens right away with chimes. Otherwise Update handles it after the re-scan.
		if (needToScale && !runRaycastAgain)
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
			// Tweens only x and y of ScaleMaster to nextScaleStep over 0.25 seconds. z is left
			// unchanged.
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
		// iTween calls GlowBackfaceAlpha and GlowFrontfaceAlpha by name on each update, moving
		// both glows from 0.18 back to their original alpha over 3.75 seconds.
		iTween.ValueTo(gameObject, iTween.Hash("from",glowAlphaMax,"to",glowBackfaceAlphaNom,"easeType","easeInOutCubic","time",glowFadeTime,"onupdate","GlowBackfaceAlpha"));
		iTween.ValueTo(gameObject, iTween.Hash("from",glowAlphaMax,"to",glowFrontfaceAlphaNom,"easeType","easeInOutCubic","time",glowFadeTime,"onupdate","GlowFrontfaceAlpha"));
	}
	
	/// <summary>
	/// Changes only the alpha of the tint, keeping its color.
	/// </summary>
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
