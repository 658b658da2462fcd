/*
 * Toggles all game audio when its object is touched. The touch handler starts a coroutine that
 * flips ManagerValues.gameMuted, pauses or resumes the AudioListener, mutes this object's
 * AudioSource and swaps the button texture. On desktop, hover textures follow the local muted flag
 * unless a branch is selected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Guarantees the AudioSource that ButtonTouched mutes through this.audio.
/// </summary>
[RequireComponent(typeof (AudioSource))]

public class MuteButton : MonoBehaviour
{

	public Texture2D texSoundsOnUP;
	public Texture2D texSoundsOnHOVER;
	public Texture2D texSoundsOffUP;
	public Texture2D texSoundsOffHOVER;

	bool clickable;
	bool muted;

	bool useMobile;
	
	

	// Use this for initialization
	void Start ()
	{
		clickable = true;
		muted = false;

		useMobile = ManagerValues.useMobile;

	}



	void OnMouseEnter()
	{
		if(!useMobile && !ManagerValues.branchSelected)
		{
			if(muted)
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
			if(muted)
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
		// EasyTouch reports every touch start, so only touches that picked this object count.
		if(gesture.pickObject == gameObject)
		{
			StartCoroutine("ButtonTouched");
		}
	}



	IEnumerator ButtonTouched()
	{
		// While clickable is false, further touches are ignored until 0.33 s after the toggle.
		if(clickable)
		{
			clickable = false;
			
			
			// The toggle reads the shared gameMuted flag, not the local muted one, which only
			// selects hover textures.
			if(ManagerValues.gameMuted)
			{
				AudioListener.pause = false;
				this.audio.mute = false;
				renderer.material.mainTexture = texSoundsOnUP;
				
				
				ManagerValues.gameMuted = false;
				muted = false;
			}
			else
			{
				AudioListener.pause = true;
				this.audio.mute = true;
				renderer.material.mainTexture = texSoundsOffUP;
				
				
				ManagerValues.gameMuted = true;
				muted = true;
			}
		}


		yield return new WaitForSeconds(0.33f);

		clickable = true;
	}
	
}
