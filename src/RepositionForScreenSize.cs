/*
 * Scales the local x and y position by screen height relative to 600; a 1200-pixel screen doubles
 * them.
 */
using UnityEngine;

public class RepositionForScreenSize : MonoBehaviour 
{
	float originalScreenHeight = 600f;
	
	void Awake () 
	{
		float screenScaleFactor = Screen.height/originalScreenHeight;
		transform.localPosition = new Vector3(screenScaleFactor * transform.localPosition.x, screenScaleFactor * transform.localPosition.y, transform.localPosition.z);
	}
	
}
