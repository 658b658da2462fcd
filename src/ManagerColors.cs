/*
 * Copies the inspector branch color into a static field during Awake.
 */
using UnityEngine;

public class ManagerColors : MonoBehaviour {

	public Color branchColor;

	static public Color branchColorTarget;
	
	void Awake(){
		branchColorTarget = branchColor;
		
		Debug.Log("branchColorTarget red = " + branchColorTarget.r);
	}
}
