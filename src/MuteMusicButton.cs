/*
 * Toggles ManagerValues.musicMuted when its object is touched and shows an on or off texture to
 * match, with no audio call made here. Start picks the texture from the stored flag. On desktop,
 * mouse hover swaps in hover variants unless a branch is selected.
 */
using UnityEngine;

public class MuteMusicButton : MonoBehaviour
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
		
		if(ManagerValues.musicMuted)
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
			if(ManagerValues.musicMuted)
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
			if(ManagerValues.musicMuted)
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
		// Touch starts that picked other objects are ignored.
		if(gesture.pickObject == gameObject)
		{
			ButtonTouched();
		}
	}


	
	void ButtonTouched()
	{
		if(ManagerValues.musicMuted)
		{
			ManagerValues.musicMuted = false;

			if(!useMobile)
			{
				// On desktop the pointer is still over the button after the click, so the hover
				// texture for the new state is shown.
				renderer.material.mainTexture = texSoundsOnHOVER;
			}
		}
		else
		{
			ManagerValues.musicMuted = true;

			if(!useMobile)
			{
				renderer.material.mainTexture = texSoundsOffHOVER;
			}
		}

		// Mobile has no hover, so the plain texture for the new state is shown instead.
		if(useMobile)
		{
			if(ManagerValues.musicMuted)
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
