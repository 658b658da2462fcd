/*
 * On a left click whose ray hits any collider, spawns spawnGameObject 17.5 units out from the main
 * camera along that ray and, if it has a rigidbody, fires it along the ray at 275 units per
 * second.
 */
using UnityEngine;

public class SpawnPlayerBalls : MonoBehaviour {
	public GameObject spawnGameObject;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0))   
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit))
			 {
	    		GameObject go = (GameObject)
					Instantiate (spawnGameObject, 
						Camera.main.transform.position + ray.direction * 17.5f, 
						Quaternion.identity);
	    		if(go.rigidbody)
				{
	    			go.rigidbody.velocity = ray.direction * 275;
				}
	        }
	    }
	}
}
