using UnityEngine;
using System.Collections;

/// <summary>
/// This class handles the door in the fourth game level.  The key activates the door,
/// after which an animation begins, and the door shrinks to emerge into another door.
/// </summary>
public class LastLevelDoor : MonoBehaviour
{
	/// <summary>
	/// Animation texture
	/// </summary>
	public Texture[] animTex;
	
	/// <summary>
	/// The object parent for the door glow, which is scaled up to hide the movement and
	/// scale transition between this level's door and the starting door in the next scene
	/// </summary>
	public GameObject doorGlowHolder;
	
	/// <summary>
	/// The scale value to scale up to
	/// </summary>
	private Vector3 doorGlowHolderFinishScale;
	
	/// <summary>
	/// Time doorway takes to grow to a large size
	/// </summary>
	private float glowScaleTime;
	
	/// <summary>
	/// Each frame of the animation
	///  is shown for the length of 1/30 of a second
	/// </summary>
	private float frameLength;
	/// <summary>
	/// The frames per second of the door animation
	/// </summary>
	private float animFPS = 30f;
	
	/// <summary>
	/// The number of frames in the door animation
	/// </summary>
	private int numFrames;
	
	/// <summary>
	/// The time at which the characters become invisible and the door animation begins
	/// </summary>
	private float openWait;
	
	#region Unity Methods
	private void Start()
	{
		// 1/30 ≈ 0.033 s per frame; frames are held by accumulated deltaTime, so long frames
		// lengthen the animation.
		frameLength = 1/animFPS;
		numFrames = animTex.Length;
		openWait = ManagerValues.timeToDoor*0.75f;
		doorGlowHolder.SetActive(false);
		
		// Each frame of the animation is shown by the length of 1/30 of a second while the
		// door glow is scaling to a larger size
		glowScaleTime = numFrames*frameLength;
		
		// The scale goes to 4× of the x scale on all axes, even if the original scale wasn't
		// uniform.
		float newScale = doorGlowHolder.transform.localScale.x*4f;
		doorGlowHolderFinishScale = new Vector3(newScale,newScale,newScale);
	}

	/// <summary>
	/// Unity runs an IEnumerator OnTriggerEnter as a coroutine, letting the sequence below wait
	/// across frames.
	/// </summary>
	private IEnumerator OnTriggerEnter(Collider other)
	{
		// The doorway animates when triggered by the key
		if (other.gameObject.CompareTag("Key"))
		{
			// End interaction with key
			other.gameObject.SendMessageUpwards("TurnOff");
			
			// Stop any other player interactions
			ManagerValues.zoomInDoor = true;
			// zoomInDoor also starts the FadeToWhite fade, timed against the same openWait point.
			ManagerValues.hideWand = true;
			
			// Play door lock sound
			if (!ManagerValues.soundsMuted)
			{
				AudioController.Play("DoorLock",1f,0.25f,0.0f);
			}
			
			
			// The door only opens after a short
			// delay after the characters become
			// invisible
			float timer = 0f;
			// openWait is 0.75 of timeToDoor, 0.1 s before the white fade begins.
			while (timer < openWait)
			{
				yield return 0;
				timer += Time.deltaTime;
			}
			
			// Play door open sound
			if (!ManagerValues.soundsMuted)
			{
				AudioController.Play("DoorOpen");
			}
			
			// Highlights the glowing portal and begins to scale it up to the size
			// of the other level's doorway
			doorGlowHolder.SetActive(true);
			// With 30 frames the glow scales over 1 s, after a 0.2 s delay.
			iTween.ScaleTo(doorGlowHolder,iTween.Hash("scale",doorGlowHolderFinishScale,"time",glowScaleTime,"delay",0.2f,"easeType","linear"));
			
			// Sequentially update the door texture according to animation
			for (int frame = 0; frame < numFrames; frame++)
			{
				renderer.material.mainTexture = animTex[frame];
				
				// Moves the glow back 10 on z once, behind the door frame; animations with fewer
				// than 9 frames skip this.
				if (frame == 8)
				{
					// By frame 8, the player cannot clearly see the movement of the portal
					// relative to the frame of the door, so the portal is moved behind the door
					Vector3 doorGlowHolderPos = doorGlowHolder.transform.position;
					doorGlowHolder.transform.position = new Vector3(doorGlowHolderPos.x,doorGlowHolderPos.y,doorGlowHolderPos.z+10);
				}

				// Hold this frame on screen for 1/30 second before displaying next frame
				timer = 0;
				while (timer < frameLength)
				{
					yield return 0;
					timer += Time.deltaTime;
				}
			}
		}
	}
	#endregion
}
