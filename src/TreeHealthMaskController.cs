using UnityEngine;

/// <summary>
/// This code controls the mask that reveals the plant part of the Tree Health icon.
/// </summary>
public class TreeHealthMaskController : MonoBehaviour
{
	/// <summary>
	/// The total number of leaves needed to complete the current tree
	/// </summary>
	private float leavesRequired;
	/// <summary>
	/// The previous number of leaves to test a change during update
	/// </summary>
	private float leafCountPrev;
	/// <summary>
	/// The leaf count
	/// </summary>
	private float leafCount;
	/// <summary>
	/// Mask start value
	/// </summary>
	private float startY;
	/// <summary>
	/// Total Y value that the mask will travel
	/// </summary>
	private float travelDistance = 109f;
	/// <summary>
	/// Initial jump that the mask makes when a leaf is gained
	/// </summary>
	private float initialJumpY = 10f;
	/// <summary>
	/// Second jump that the mask makes when a leaf is gained
	/// </summary>
	private float endJumpyY = 8f;
	
	#region Unity Methods
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start ()
	{
		// Calculate some values needed for the mask
		travelDistance = travelDistance - initialJumpY - endJumpyY;
		// travelDistance becomes 109 − 10 − 8 = 91; the mask begins 10 units above its placed
		// height.
		startY = transform.localPosition.y+initialJumpY;
		leavesRequired = ManagerValues.leavesRequired;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update ()
	{
		// Check for leaf gain
		leafCount = ManagerValues.leafCount;
		
		if (ManagerValues.treeFinished)
		{
			// Once the tree is finished the mask is deactivated and its Update stops.
			gameObject.SetActive(false);
		}
		else
		{
			// If the leaf count changes, calculate the value of the leaf count
			// as a percentage of the total required leaf count, and move the mask up accordingly
			if (leafCountPrev != leafCount)
			{
				// Below one leaf the mask stays at startY, the initial jump only.
				if (leafCountPrev < 1)
				{
					transform.localPosition = new Vector3(transform.localPosition.x,startY,transform.localPosition.z);
				}
				else
				{
					// Example: 5 of 20 leaves gives 0.25 × 91 = 22.75 above startY; leavesRequired
					// of 0 yields infinity or NaN.
					float leafFraction = leafCount/leavesRequired;
					
					transform.localPosition = new Vector3(transform.localPosition.x,startY+(leafFraction*travelDistance),transform.localPosition.z);
				}
				
				leafCountPrev = leafCount;
			}
		}
	}
	#endregion
}
