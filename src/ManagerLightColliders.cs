/*
 * Component whose Start, Update and static AddCollider bodies are all empty.
 */
using UnityEngine;

public class ManagerLightColliders : MonoBehaviour 
{
	void Start ()
	{
		
	}

	void Update ()
	{
		
	}

	public static void AddCollider(GameObject colliderSource)
	{
	}
}
