/*
 * Sets the local scale to the screen width on all three axes; for example, width 1024 gives (1024,
 * 1024, 1024).
 */
using UnityEngine;

public class ScaleForScreenMatch : MonoBehaviour 
{
	void Start () 
	{
		int screenScaleFactor = Screen.width;
		int screenScaleFactorY = Screen.width;
		int screenScaleFactorZ = Screen.width;
		transform.localScale = new Vector3(screenScaleFactor, screenScaleFactorY, screenScaleFactorZ);
	}
	
}
