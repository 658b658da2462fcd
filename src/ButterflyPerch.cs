/*
 * Reports this object's x and y position to ManagerValues once at startup.
 */
using UnityEngine;

public class ButterflyPerch : MonoBehaviour 
{
	void Start () 
	{	
		ManagerValues.ButterflyPerchAdded(transform.position.x, transform.position.y);
	}
}
