/*
 * Hides this object's renderer on request while the object itself stays active.
 */
using UnityEngine;

public class TurnMeOff : MonoBehaviour 
{
	void Start () 
	{
	}

	void Update () 
	{
	}
	
	public void TurnMeOffPlease()
	{
		renderer.enabled = false;
	}
}
