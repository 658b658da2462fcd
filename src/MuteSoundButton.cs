/*
 * Flips ManagerValues.soundsMuted when this object is touched and keeps its texture in step. Start
 * picks the on or off texture from the stored flag, and desktop hover swaps in hover variants
 * while no branch is selected. ButtonTouched sets the texture for the new state, and no sound is
 * muted here directly; only the shared flag changes.
 */
using UnityEngine;

public class MuteSoundButton : MonoBehaviour
{


	public Texture2D texSoundsOnUP;
	public Texture2D texSoundsOnHOVER;
	public Texture2D texSoundsOffUP;
	public Texture2D texSoundsOffHOVER;

	bool useMobile;



	
	// Use this for initialization
	void Start ()
	{
		useMobile = ManagerValues.useMobile;

		if(ManagerValues.soundsMuted)
		{
			renderer.material.mainTexture = texSoundsOffUP;
		}
		else
		{
			renderer.material.mainTexture = texSoundsOnUP;
		}
	}
	


	void OnMouseEnter()
	{
		if(!useMobile && !ManagerValues.branchSelected)
		{
			if(ManagerValues.soundsMuted)
			{
				renderer.material.mainTexture = texSoundsOffHOVER;
			}
			else
			{
				renderer.material.mainTexture = texSoundsOnHOVER;
			}
		}
	}



	void OnMouseExit()
	{
		if(!useMobile && !ManagerValues.branchSelected)
		{
			if(ManagerValues.soundsMuted)
			{
				renderer.material.mainTexture = texSoundsOffUP;
			}
			else
			{
				renderer.material.mainTexture = texSoundsOnUP;
			}
		}
	}



	void OnEnable()
	{
		EasyTouch.On_TouchStart += On_TouchStart;
	}
	
	
	void OnDisable()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
	}

	
	void OnDestroy()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
	}

	public void On_TouchStart(Gesture gesture)
	{
		// EasyTouch raises this for every touch start, and the pickObject check limits it to this
		// button.
		if(gesture.pickObject == gameObject)
		{
			ButtonTouched();
		}
	}


	
	void ButtonTouched()
	{
		if(ManagerValues.soundsMuted)
		{
			ManagerValues.soundsMuted = false;

			if(!useMobile)
			{
				// On desktop the hover variant is shown, as the pointer is still over the button.
				renderer.material.mainTexture = texSoundsOnHOVER;
			}
		}
		else
		{
			ManagerValues.soundsMuted = true;

			if(!useMobile)
			{
				renderer.material.mainTexture = texSoundsOffHOVER;
			}
		}

		// On mobile the plain variant is chosen after the flag has flipped.
		if(useMobile)
		{
			if(ManagerValues.soundsMuted)
			{
				renderer.material.mainTexture = texSoundsOffUP;
			}
			else
			{
				renderer.material.mainTexture = texSoundsOnUP;
			}
		}

	}
}
