using UnityEngine;

/// <summary>
/// This code controls the slide animation of the Tree Health icon, which slides
/// away when the user chooses to view their tree.  The icon also changes position
/// on the screen when the handedness is switched.
/// </summary>
public class TreeHealthPositioner : MonoBehaviour
{
	/// <summary>
	/// Flags for checking if the icon has been moved or no longer needs to be shown
	/// </summary>
	private bool hidden,moved;
	/// <summary>
	/// The position of the icon when it is positioned based on right handedness
	/// </summary>
	private float rightHandedX;
	/// <summary>
	/// The time the icon takes to slide off screen
	/// </summary>
	private float slideTime = 1f;
	
	#region Unity Methods
	private void OnEnable()
	{
		ManagerEvents.onSwitchHandedness += SwitchHandedness;
	}
	
	private void OnDisable ()
	{
		UnsubscribeEvent();
	}
	
	private void OnDestroy ()
	{
		UnsubscribeEvent();
	}
	
	private void UnsubscribeEvent()
	{
		ManagerEvents.onSwitchHandedness -= SwitchHandedness;
	}
	
	private void Start ()
	{
		// Right-handed places the icon at the left edge plus an inset; left-handed mirrors it
		// through x = 0.
		rightHandedX = -ManagerValues.screenWidthHalf + ManagerBranches.iconXinsetScaled;
		
		float xPos = rightHandedX;
		if (!ManagerValues.rightHanded) xPos *= -1;
		
		transform.position = new Vector3(xPos,ManagerBranches.iconYScaled,transform.position.z);
	}
	
	private void Update ()
	{
		// If the player chooses to view their tree after gameplay, the icon is hidden
		if (!hidden && ManagerValues.viewTreeAgain)
		{
			hidden = true;
			gameObject.SetActive(false);
		}
		else if (!moved && ManagerValues.treeFinished)
		{
			// Once the tree is finished, the icon slides off screen
			float bufferOffset = -Screen.width*0.5f-256f;
			if (!ManagerValues.rightHanded) bufferOffset *= -1;
			
			// moved is set right after, so the slide starts only once.
			iTween.MoveTo(this.gameObject, iTween.Hash("x",bufferOffset,"easeType","easeInSine","time",slideTime,
										"islocal",true,"loopType","none","onComplete","DoneSliding","onCompleteTarget",gameObject));
			moved = true;
		}
	}
	
	private void DoneSliding()
	{
		gameObject.SetActive(false);
	}
	#endregion
	#region General Methods
	// Reposition the icon on screen
	private void SwitchHandedness()
	{
		// No repositioning once hidden or already sliding off, so it won't fight the exit tween.
		if (!hidden && !moved)
		{
			float xPos = rightHandedX;
			if (!ManagerValues.rightHanded) xPos *= -1;
			
			iTween.MoveTo(this.gameObject,iTween.Hash("x",xPos,"easeType","easeOutSine","time",ManagerValues.switchHandednessTime,
				"islocal",true,"loopType","none"));
		}
	}
	#endregion
}
