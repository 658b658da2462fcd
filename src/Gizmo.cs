/*
 * Draws a wire sphere of radius 20 around this object in the editor's Scene view.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour 
{
	void OnDrawGizmos() 
	{
		Gizmos.DrawWireSphere(transform.position, 20f);
	}
}
