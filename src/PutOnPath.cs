/*
 * Moves this object along a path with sparkles when the tree is finished, a single time only.
 * Start parks it at the path start and parents a scaled sparkle copy to it.
 */
using UnityEngine;

public class PutOnPath : MonoBehaviour 
{
	float travelTime = 4f;

	public ParticleSystem sparklesSource;
	public Transform[] path;
	ParticleSystem sparkles;
	float percentage;
	float timer;
	float scaleFactor;
	bool particlesStarted;
	bool particlesStopped;
	
	void OnEnable()
	{
		ManagerEvents.onTreeFinished += StartParticles;
	}

	void OnDisable()
	{
		ManagerEvents.onTreeFinished -= StartParticles;
	}

	void Start () 
	{
		scaleFactor = ManagerValues.scaleFactor;
		
		// Parks the object at the path start until the event arrives.
		iTween.PutOnPath(gameObject, path, 0f);
		
		sparkles = Instantiate( sparklesSource, transform.position, Quaternion.identity ) as ParticleSystem;
		sparkles.name = "sparkles";
		sparkles.transform.parent = gameObject.transform;
		
		sparkles.transform.localScale *= scaleFactor;
		sparkles.startSize *= scaleFactor;
		sparkles.gravityModifier *= scaleFactor;
	}
	
	void Update () 
	{
		if(particlesStarted)
		{
			timer += Time.deltaTime;
			
			if(timer < travelTime)
			{
				// Progress is linear over travelTime; for example, at 1 s the object is a quarter
				// of the way along.
				percentage = timer/travelTime;
				iTween.PutOnPath(gameObject, path, percentage);
				
				if(!sparkles.isPlaying)
					sparkles.Play();
			}
			else
			{
				// particlesStopped is set when the sparkles stop, so a repeated onTreeFinished
				// cannot restart the run.
				if(sparkles.isPlaying)
				{
					sparkles.Stop();
					particlesStopped = true;
				}
				
			}
		}
	}
	
	void StartParticles()
	{
		if(!particlesStarted && !particlesStopped)	// these are all in the method b/c one will run while paused, dont' want it to reset to true after second is done
			particlesStarted = true;
	}
	
	void OnDrawGizmos()
	{
		// Shows the path in the editor's Scene view.
		iTween.DrawPath(path);
	}
}
