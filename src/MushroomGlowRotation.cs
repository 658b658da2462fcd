/*
 * Spins the back glow and the front glow in opposite directions about z, at 10 and -15 degrees per
 * second, regardless of frame rate.
 */
using UnityEngine;

public class MushroomGlowRotation : MonoBehaviour 
{
	public GameObject glowBack, glowFront;
	private float rotationBack = 10.0f;
	private float rotationFront = -15.0f;

	void Update ()
	{
		glowBack.transform.Rotate(0, 0, rotationBack * Time.deltaTime);
		glowFront.transform.Rotate(0, 0, rotationFront * Time.deltaTime);
	}
}
