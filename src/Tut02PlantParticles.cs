/*
 * Scales a sparkle particle system by the screen scale factor at start. Once the shared
 * tut02step01finished flag is set, it stops emission and deactivates the object five seconds
 * later, letting live particles finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tut02PlantParticles : MonoBehaviour {

	public ParticleSystem sparkles;
	float scaleFactor;
	bool turnedOff;

	// Use this for initialization
	void Start () {
		scaleFactor = ManagerValues.scaleFactor;
		
		// Transform, particle size and gravity all use the same factor so the effect keeps its
		// proportions.
		sparkles.transform.localScale *= scaleFactor;
		sparkles.startSize *= scaleFactor;
		sparkles.gravityModifier *= scaleFactor;
	}
	
	// Update is called once per frame
	void Update () {
		if (!turnedOff) {
			if (ManagerValues.tut02step01finished) {
				StartCoroutine("ShutOff");
			}
		}
	}

	IEnumerator ShutOff() {
		sparkles.enableEmission = false;
		// Set before the wait so Update does not start the coroutine again during the five
		// seconds.
		turnedOff = true;

		yield return new WaitForSeconds (5);

		gameObject.SetActive(false);
	}
}
