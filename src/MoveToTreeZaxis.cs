/*
 * When the object starts, moves it to the shared tree depth and keeps its x and y position.
 */
using UnityEngine;

public class MoveToTreeZaxis : MonoBehaviour {
	void Start () {
		//Move to treeZaxis
		transform.position = new Vector3 (transform.position.x, transform.position.y, ManagerValues.treeZaxis);
	}
}
