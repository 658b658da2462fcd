using UnityEngine;

public class PhysicsCounter : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Without a GUIText component this script does nothing.
		if (guiText)
		{
			// Counts active Rigidbodies again every frame.
			guiText.text = FindObjectsOfType(typeof(Rigidbody)).Length
				+ " physics objects in the scene";

		}
		
	}
}
