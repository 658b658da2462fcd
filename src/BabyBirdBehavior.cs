/*
 * Animates a baby bird's beak and its up-and-down bob. Chirping toggles the beak: while chirping,
 * Update starts SwitchMouth, which swaps the material and then blocks further toggles for a random
 * 0.25–0.3 s. Bobbing is a chain of iTween moves, BobDown then BobUp then BobCheck, and the chain
 * repeats while isBobbing stays set. Once isBobbing is cleared, the chain ends and z is snapped
 * back to the value stored in Start.
 */
using UnityEngine;
using System.Collections;

public class BabyBirdBehavior : MonoBehaviour
{

	public Material matClosed;
	public Material matOpen;
	private float bobDistance = 5.5f;
	private float timeChirpMin = 0.25f;
	private float timeChirpMax = 0.3f;
	private float timeBobMin = 0.3f;
	private float timeBobMax = 0.4f;

	private float bobTime;
	private bool isBobbing;
	private bool isChirping;
	private bool changeNow;
	private bool useOpen;
	
	private float startZ;

	void Start ()
	{
		startZ = transform.localPosition.z;
	}
	
	void Update ()
	{
		if (isChirping && changeNow)
		{
			StartCoroutine("SwitchMouth");
		}
	}
	
	private IEnumerator SwitchMouth()
	{
		float time = Random.Range(timeChirpMin, timeChirpMax);
		
		// Cleared at once so Update does not start another toggle in the next frame while this one
		// waits.
		changeNow = false;
		
		useOpen = !useOpen;
				
		if (useOpen)
			renderer.material = matOpen;
		else
			renderer.material = matClosed;
		
		yield return new WaitForSeconds(time);
		
		changeNow = true;
		
	}
		
	public void StartChirping()
	{
		isChirping = true;
		
		changeNow = true;
	}
	
	public void StopChirping()
	{
		// Closes the beak when chirping stops.
		renderer.material = matClosed;
		
		isChirping = false;
		changeNow = false;
		// A toggle still waiting would otherwise set changeNow again after a later StartChirping.
		StopCoroutine("SwitchMouth");
	}
	
	public void Bobbing()
	{
		// While paused the chain just ends here, and StartBobbing must start it again.
		if (!ManagerValues.gamePaused)
			BobDown();
	}
	
	private void BobDown()
	{
		iTween.MoveBy(gameObject, iTween.Hash("z", -bobDistance, "time", bobTime, "easetype", "EaseInOutQuad", 
											  "onComplete", "BobUp", "onCompleteTarget", gameObject));
	}
	
	private void BobUp()
	{
		iTween.MoveBy(gameObject, iTween.Hash("z", bobDistance, "time", bobTime, "easetype", "EaseInOutQuad",
											  "oncomplete", "BobCheck", "onCompleteTarget", gameObject));
	}
	
	private void BobCheck()
	{
		if (isBobbing)
			Bobbing();
		else
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, startZ);
	}
	
	public void StartBobbing()
	{
		isBobbing = true;
		
		// Picked once per StartBobbing; each half-move takes bobTime, so a full bob lasts 0.6–0.8
		// s.
		bobTime = Random.Range(timeBobMin, timeBobMax);
		Bobbing();
	}
	
	public void StopBobbing()
	{
		isBobbing = false;
	}
}
