/*
 * Multiplies the local x and y scale by screen height over 600, leaving z unchanged.
 */
using UnityEngine;

public class ScaleForScreenSize : MonoBehaviour 
{
	float originalScreenHeight = 600f;
	
	void Awake () 
	{
		float screenScaleFactor = Screen.height/originalScreenHeight;
		Vector3 tempScale = new Vector3(screenScaleFactor, screenScaleFactor, 1);
		transform.localScale = Vector3.Scale(transform.localScale, tempScale);
}
}
