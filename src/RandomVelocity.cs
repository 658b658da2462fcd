/*
 * Launches its rigidbody once, in a random direction, at speed units per second.
 */
using UnityEngine;

public class RandomVelocity : MonoBehaviour {
	public float speed;

	void Reset () 
	{
		speed = 10f;
	}
	
	void Start () 
	{
		if(gameObject.rigidbody)
		{
			rigidbody.velocity = Random.onUnitSphere * speed;
		}
	}
	
	void Update () 
	{
	
	}
}
