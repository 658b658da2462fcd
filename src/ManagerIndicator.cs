/*
 * Publishes two inspector-assigned objects through static fields during Start, so other scripts
 * can reach them.
 */
using UnityEngine;

public class ManagerIndicator : MonoBehaviour {

	public GameObject connection_Positioner;
	public GameObject connection_Visual;

	static public GameObject positioner;
	static public GameObject visual;

	void Start(){
		positioner = connection_Positioner;
		visual = connection_Visual;
	}
}
