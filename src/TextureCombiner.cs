/*
 * Counts elapsed time and wraps it back to zero each time it passes two seconds.
 */
using UnityEngine;

public class TextureCombiner : MonoBehaviour 
{
	float updateTimer;
	float resetTimer = 2f;
	
	public RenderTexture myRenderTexture;
	Texture myTexture;
	Texture2D myTexture2D;

	void Start () 
	{

	}

	void Update () 
	{
		updateTimer += Time.deltaTime;
		if(updateTimer > resetTimer)
		{
			updateTimer = 0f;
		}
	}
}
