/*
 * Places an object against a chosen screen edge in Start. Edge positions are built from half the
 * screen size around the origin, which treats one world unit as one pixel. The inspector margins
 * are scaled for screens taller than 600 px. On mobile an extra margin is added.
 */
using UnityEngine;

public class ScreenOffset : MonoBehaviour
{

	public bool fromLeft;
	public bool fromTop;
	public float offsetSides;
	public float offsetUpDown;
	
	private bool useMobile;
	private float mobileMultiplier;
	private float mobileOffsetHor = 4;
	private float mobileOffsetVer = 5;
	private float originalScreenHeight = 600;

	void Awake ()
	{
		// Float division: on a 900 px screen this is 1.5, so a 10 px margin becomes 15.
		float screenMultiplier = Screen.height / originalScreenHeight;
		offsetSides *= screenMultiplier;
		offsetUpDown *= screenMultiplier;	
		mobileOffsetHor *= screenMultiplier;	
		mobileOffsetVer *= screenMultiplier;	
	}
	
	void Start ()
	{
		useMobile = ManagerValues.useMobile;
		
		// Acting as 0 or 1, this turns the mobile margins off or on in the formulas below.
		if (useMobile)
			mobileMultiplier = 1;
		else
			mobileMultiplier = 0;

		// The object needs a BoxCollider, or reading coll.size fails. Half of its scaled size
		// keeps the whole box inside the edge.
		BoxCollider coll = (BoxCollider)GetComponent(typeof(BoxCollider));
		float hSize = coll.size.x * transform.localScale.x * 0.5f;
		float vSize = coll.size.y * transform.localScale.y * 0.5f;

		if (fromLeft)
			transform.position = new Vector3(-Screen.width / 2f + offsetSides + hSize + mobileOffsetHor * mobileMultiplier, transform.position.y, transform.position.z);
		else
			transform.position = new Vector3(Screen.width / 2f - offsetSides - hSize - mobileOffsetHor * mobileMultiplier, transform.position.y, transform.position.z);
		
		if (fromTop)
			transform.position = new Vector3(transform.position.x, Screen.height / 2f - offsetUpDown - vSize - mobileOffsetVer * mobileMultiplier, transform.position.z);
		else
			transform.position = new Vector3(transform.position.x, -Screen.height / 2f + offsetUpDown + vSize + mobileOffsetVer * mobileMultiplier, transform.position.z);
				
	}

}
