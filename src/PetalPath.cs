/*
 * Floats a petal down a randomised curved path, then fades it out and destroys it. Awake scales
 * the distances to screen height and hides the petal. Start randomises spin and ground level,
 * builds the path and fades the petal in. Update moves it along the path until it drops to
 * groundY. After lifetime seconds it fades to zero, and the fade's completion calls DestroyMe.
 */
using UnityEngine;

public class PetalPath : MonoBehaviour 
{
	int pointCount = 5;
	float pathLength = 800f;
	float pointDeviation = 100f;
	float pathTime = 19f;
	float pathRotation = -90f;
	float pathRotationDeviation = 45f;
	float petalRotation = 30f;
	float petalRotationDeviation = 15f;
	float lifetime = 180f;
	float groundY = -275f;
	float groundDeviation = 8f;
	bool floating = true;
	float originalScreenHeight = 600f;

	public GameObject visual;
	bool raisedToHigh;
	bool droppedToLow;
	float timer;
	Vector3[] path;
	Vector3 rootPosition;
	bool fadingOut;
	
	void Awake()
	{
		// With both tree flower tiers shown, petals live 66 percent as long: 180 s becomes 118.8
		// s.
		if(ManagerValues.showTreeFlowersTier1 && ManagerValues.showTreeFlowersTier2)
			lifetime *= 0.66f;
		
		// change path length, etc, based on screen height
		float screenScaleFactor = Screen.height/originalScreenHeight;
		pathLength *= screenScaleFactor;
		pointDeviation *= screenScaleFactor;
		groundY *= screenScaleFactor;
		groundDeviation *= screenScaleFactor;
		transform.localPosition = new Vector3(screenScaleFactor * transform.localPosition.x, screenScaleFactor * transform.localPosition.y, transform.localPosition.z);
		// Starts invisible until the fade-in in Start; visual must already be assigned.
		Fading(0f);
	}
	
	void Start () 
	{
		// Read after Awake has rescaled the local position, so the path starts at the scaled spot.
		rootPosition = transform.position;

		// Spin becomes 15 to 45 degrees per second, and its sign is flipped half the time.
		petalRotation = petalRotation + Random.Range(-petalRotationDeviation, petalRotationDeviation);	//randomize it
		float tempRand = Random.value;
		if(tempRand > 0.5f)	//let some values be negative
			petalRotation *= -1;
		
		groundY = groundY + Random.Range(-groundDeviation, groundDeviation);
		
		GenerateRandomPath();
		
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", 0.25f, "onupdate", "Fading"));	
	}
	
	void Update () 
	{
		timer += Time.deltaTime;
		
		if(floating)
		{
			// Once the petal reaches groundY, floating stays false and it stops moving.
			if(transform.position.y <= groundY)
				floating = false;
			else
				FloatLeaf();
		}
		else if(!fadingOut && timer >= lifetime)
		{
			// fadingOut makes sure the fade-out tween is started only once.
			fadingOut = true;
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", 2, "onupdate", "Fading", "onComplete", "DestroyMe", "onCompleteTarget", this.gameObject));	
		}
		
		CheckResolution();
	}
	
	void Fading (float AlphaLevel)
	{
		Color tempMat;
		tempMat = visual.renderer.material.GetColor("_TintColor");
		tempMat.a = AlphaLevel;
		visual.renderer.material.SetColor("_TintColor", tempMat);
		
	}
	
	void FloatLeaf()
	{
		transform.Rotate(0f, 0f, petalRotation * Time.deltaTime, Space.World);
		
		// Path progress grows linearly over pathTime; for example, at 9.5 s the petal sits halfway
		// along.
		float pathLocation = timer/pathTime;
		iTween.PutOnPath(gameObject, path, pathLocation);
	}
	
	/// <summary>
	/// The first frame after a plant dies sets raisedToHigh; a later frame with viewTreeAgain set
	/// then sets droppedToLow.
	/// </summary>
	void CheckResolution()
	{
		if(ManagerValues.aPlantDied)
		{
			if(!raisedToHigh)
				raisedToHigh = true;
			else if(!droppedToLow && ManagerValues.viewTreeAgain)
				droppedToLow = true;
		}
	}
	
	void DestroyMe()
	{
		Destroy(this.gameObject);
	}

	void GenerateRandomPath()
	{
		// Seven points: the root, five jittered interior points, and the end point.
		path = new Vector3[pointCount + 2];
		
		path[0] = rootPosition;
		float segment = pathLength/(pointCount + 1);
		// Path direction lies between -135 and -45 degrees, so the line points downward.
		float curveRotate = pathRotation + Random.Range(-pathRotationDeviation, pathRotationDeviation);
		Quaternion newRotation = Quaternion.Euler(0f, 0f, curveRotate);
		
		path[pointCount+1] = new Vector3(pathLength, 0f, 0f);
		path[pointCount+1] = newRotation * path[pointCount+1];
		path[pointCount+1] = path[pointCount+1] + rootPosition;
		
		for(int i = 1; i < pointCount + 1; i++)
		{
			// Each interior point sits at segment times i along the line, shifted sideways by up
			// to pointDeviation. With 800 and 5 points, segment is about 133.3.
			float pointDev = Random.Range(-pointDeviation, pointDeviation);	//+- deflection from the straight lines
			float pointPos = segment*i;		//point distance from beginning
			
			path[i] = new Vector3(pointPos, pointDev, 0f);
			path[i] = newRotation * path[i];
			path[i] = path[i] + rootPosition;
		}
	}
	
	void OnDrawGizmos()
	{
	}
}
