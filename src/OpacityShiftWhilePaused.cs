/*
 * Dims this object's tint alpha to opacity while the game is paused, and restores the alpha read
 * at Start when play resumes.
 */
using UnityEngine;

public class OpacityShiftWhilePaused : MonoBehaviour 
{
	protected Color tempMat;
	public float opacity = 0.5f;
	private float opacityStart;
	private bool pauseState; 
	private bool pauseStatePrev;
	
	
	void Start () 
	{
		pauseState = pauseStatePrev = false;
		tempMat = renderer.material.GetColor("_TintColor");
		opacityStart = tempMat.a;
	}
	
	void Update () 
	{
		if(ManagerValues.gamePaused)
		{
			pauseState = true;
			// Writes the material only on the frame the pause state changes.
			if(pauseState != pauseStatePrev)
			{
				tempMat.a = opacity;
				renderer.material.SetColor("_TintColor", tempMat);
			}
			pauseStatePrev = pauseState;
		}
		else
		{
			pauseState = false;
			if(pauseState != pauseStatePrev)
			{
				tempMat.a = opacityStart;
				renderer.material.SetColor("_TintColor", tempMat);
			}
			pauseStatePrev = pauseState;
		}
	}
}
