/*
 * Sets the shared material's tint to the branch color target at start.
 */
using UnityEngine;

public class BranchColorMatch : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
			Color col = ManagerColors.branchColorTarget;
			
			renderer.sharedMaterial.SetColor("_TintColor", col);
	}
	
}
