/*
 * Swaps the texture of a shared material, so every object using it changes. It shows low-res at
 * start, high-res once a plant dies or the door zoom starts, and low-res again when the tree is
 * viewed again. Each swap happens once.
 */
using UnityEngine;

public class TextureSwapper : MonoBehaviour
{
	public Texture lowRes;
	public Texture highRes;
	
	private bool droppedToLow = false;
	private bool raisedToHigh = false;

	void Start ()
	{
		renderer.sharedMaterial.mainTexture = lowRes;
	}
	
	void Update ()
	{
		if (ManagerValues.aPlantDied || ManagerValues.zoomInDoor)
		{
			if (!raisedToHigh)
			{
				renderer.sharedMaterial.mainTexture = highRes;
				raisedToHigh = true;
			}
			else if (!droppedToLow && (ManagerValues.viewTreeAgain))
			{
				renderer.sharedMaterial.mainTexture = lowRes;
				droppedToLow = true;
			}
		}
	}
}
