/*
 * When the object starts, moves it to the shared plant depth and keeps its x and y position.
 */
using UnityEngine;

public class MoveToPlantZaxis : MonoBehaviour {
	void Start () {
		//Move to plantZaxis
		transform.position = new Vector3 (transform.position.x, transform.position.y, ManagerValues.plantZaxis);
	}
}
