/*
 * Spins the object about z at rotationRate degrees per second.
 */
using UnityEngine;

public class Rotation : MonoBehaviour 
{
	public float rotationRate = 10f;
	
	void Update () 
	{
		transform.Rotate(0f, 0f, rotationRate * Time.deltaTime);
	}
}
