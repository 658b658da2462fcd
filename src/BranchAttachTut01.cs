/*
 * Handles a first-tutorial tree piece. Awake scales its ranges to the screen and clears the three
 * tut01 step flags. CheckAttach raycasts from the parent connector for a tagged end collider whose
 * size fits this piece's kind, and Attach fixes the piece in place and marks the matching step
 * done. Attach depends on the connectionCollider that a successful CheckAttach stored. This
 * variant keeps the length multiplier at 1 and passes no bonus to its child colliders.
 */
using UnityEngine;

public class BranchAttachTut01 : BranchAttach
{
	public bool isLimb = false;
	public bool isBranch = false;
	public bool isStick = false;

	/// <summary>
	/// override start method
	/// </summary>
	public override void Awake()
	{
		//set up drag range
		if(branchType == "limb")
		{
			// Limbs and sticks add their own adjustment before screen scaling; other branch types
			// keep the base range.
			range += rangeAdjustLimb;
		}
		else if(branchType == "stick")
		{
			range += rangeAdjustStick;
		}
		
		// Any Tut01 piece that wakes clears all three flags, so the steps read as unfinished until
		// Attach sets one.
		ManagerValues.tut01step01finished = false;
		ManagerValues.tut01step02finished = false;
		ManagerValues.tut01step03finished = false;
		
		// Ratio of the current screen height to the reference height, applied to the ranges and
		// the hide offset below.
		scaleFactor = Screen.height / originalScreenHeight;
		
		range *= scaleFactor;
		connectionRange *= scaleFactor;
		hideOffsetX *= scaleFactor;
		
		// Works out to shadowsFinishAlpha * shadowsQueueStep / shadowsQueueAlignmentAlpha, e.g. 1
		// / (0.5 / 0.05) = 0.1.
		shadowsStep = shadowsFinishAlpha / (shadowsQueueAlignmentAlpha/shadowsQueueStep);
		
		//turn off branch glow
		if(glow)
		{
			SetGlowAlpha(0f);
			
			glow.SetActive(false);
		}
	}

	/// <summary>
	/// check fo attach at the target end
	/// </summary>
	public override void CheckAttach()
	{
		//check to see if we have scaled up
		if(transform.localScale.x < 1f)
		{
			//we are in the process of inflating
			//return
			return;
		}
        // Only reached once localScale.x is at least 1; while the piece is still growing,
        // canAttach keeps its previous value.
        RaycastHit hit;
			
		Vector3 forwardRay = new Vector3(0f, 0f, 1f);

		int layerMask = (1<<10);

		// Casts 500 units along +z from the connector against layer 10 only; a miss or an untagged
		// hit leaves canAttach false.
		if (Physics.Raycast(parentConnector.transform.position, forwardRay, out hit, 500f, layerMask))
		{
			if(hit.collider.gameObject.CompareTag("ConnectColliderEnd"))
			{
				connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
				
				float colliderSize = connectionCollider.colliderSize;
				
				isEndPoint = connectionCollider.isEndPoint;
				endPointX = connectionCollider.endPointX;
				endPointY = connectionCollider.endPointY;
				
				// The size must equal the value paired with this piece's flag exactly; flags are
				// tried limb, then branch, then stick, so only the first set one counts.
				if(this.isLimb && colliderSize == 490f)
				{
					canAttach = true;
					limbLengthAttach = connectionCollider.limbLengthBonus;
				}
				else if(this.isBranch && colliderSize == 582f)
				{
					canAttach = true;
					limbLengthAttach = connectionCollider.limbLengthBonus;
				}
				else if(this.isStick && colliderSize == 1f)
				{
					canAttach = true;
					limbLengthAttach = connectionCollider.limbLengthBonus;
				}
				else
				{
					canAttach = false;
				}
				
			}
			else
			{
				
				canAttach = false;
				
			}
			
		}
		else
		{
			
			canAttach = false;
			
		}
		
		if(canAttach)
		{
			// Remembers where the piece was when a valid target was found and restarts the
			// connection timer.
			positionPrev = new Vector2(transform.position.x, transform.position.y);
			connectionTimer = 0f;
		}
	}
	
	/// <summary>
	/// attach the item
	/// </summary>
	public override void Attach()
	{

		// Needs connectionCollider from a successful CheckAttach; disabling that collider keeps
		// later raycasts from finding the same end.
		this.gameObject.tag = startTag;
		
		connectionCollider.gameObject.SetActive(false);
		done = true;
		canAttach = isCurrentPiece = false;

		finishAdjustingShadows = true;
		
		if(shadows)
		{
			shadows.renderer.enabled = true;
		}

		if(isEndPoint)
		{
			// Subtracts the connector's local offset from the stored end point and keeps z; e.g.
			// end (5, 3) and offset (1, 2) put the piece at (4, 1).
			transform.position = new Vector3(endPointX - parentConnector.transform.localPosition.x, endPointY - parentConnector.transform.localPosition.y, transform.position.z);
		}

		if(matBranch)
		{
			//set the material
			branch.renderer.material = matBranch;
		}
		
		//set the position
		float place = -100;
		
		// Picks the z layer by branchType; an unknown type logs a message and stays at -100 before
		// the offset is added.
		if(branchType == "limb")
		{
			place = ManagerValues.limbsZaxis;
		}					
		else if(branchType == "branch02to03B")
		{
			place = ManagerValues.branchesZaxis;
		}
		else if(branchType == "branch04to09")
		{
			place = ManagerValues.branchesZaxis;
		}
		else if(branchType == "stick")
		{
			place = ManagerValues.sticksZaxis;
		}
		else
		{
			Debug.Log("incorrect branchType value!");
		}
		
		place += ManagerValues.placementOffset;
		
		branch.transform.position = new Vector3(branch.transform.position.x, 
												branch.transform.position.y, 
												place);
		
		//start adjusting the shadows
		if(shadows)
		{
			// The shadow layer also follows branchType but defaults to 300 without a log; the
			// shadow queue sits one unit past the branch's z.
			float shadowPlace = 300f;
			
			if(branchType == "limb")
			{
				shadowPlace = ManagerValues.shadowsLimbsZaxis;
			}					
			else if(branchType == "branch02to03B")
			{
				shadowPlace = ManagerValues.shadowsBranches02to03bZaxis;
			}
			else if(branchType == "branch04to09")
			{
				shadowPlace = ManagerValues.shadowsBranches04to09Zaxis;
			}
			else if(branchType == "stick")
			{
				shadowPlace = ManagerValues.shadowsSticksZaxis;
			}
			
			shadowPlace += ManagerValues.placementOffset;
			
			shadows.transform.position = new Vector3(shadows.transform.position.x, 
													 shadows.transform.position.y, 
													 shadowPlace);
			
			shadowsQueue.transform.position = new Vector3(shadowsQueue.transform.position.x,
													 shadowsQueue.transform.position.y, 
													 place+1f);
		}
		
		//turn off the collider
		collider.enabled = false;
		
		//turn off the parent connector
		parentConnector.SetActive(false);
		
		//turn off the outline
		outline.SetActive(false);
		
		//make the indicator invisible
		IndicatorAlpha(true);
		
		MoveLightColliders();

		haveBranchesCheckShadows = true;

		//tutorial stuff
		ManagerValues.tutorialBranchPlaced = true;
		
		ManagerEvents.ReturnParticles();

		
		//step 1
		if(isLimb)
		{
			// Limb, branch and stick each finish their own step; only the first set flag is used.
			ManagerValues.tut01step01finished = true;
		}			
		else if(isBranch)
		{
			ManagerValues.tut01step02finished = true;
		}			
		else if(isStick)
		{
			ManagerValues.tut01step03finished = true;
		}
		
		//check for tree flowers
		if(treeFlowersTier1 && ManagerValues.showTreeFlowersTier1)
		{
			for(int i = 0; i < visualsTier1.Length; i++)
			{
				float petalZAxis = ManagerValues.treeFlowersZaxis + ManagerValues.placementOffset;
				
				visualsTier1[i].transform.position = new Vector3(visualsTier1[i].transform.position.x, 
																visualsTier1[i].transform.position.y, 
																 petalZAxis);
				
				visualsTier1[i].SendMessage("StartPetals");
			}
		}
		if(treeFlowersTier2 && ManagerValues.showTreeFlowersTier2)
		{
			for(int i = 0; i < visualsTier2.Length; i++)
			{
				float petalZAxis = ManagerValues.treeFlowersZaxis + ManagerValues.placementOffset;
				
				visualsTier2[i].transform.position = new Vector3(visualsTier2[i].transform.position.x, 
																 visualsTier2[i].transform.position.y, 
																 petalZAxis);
				
				visualsTier2[i].SendMessage("StartPetals");
			}
		}

		
		foreach(GameObject connectCollider in connectColliders)
		{
			connectCollider.SetActive(true);
		}

		foreach(GameObject lightCollider in lightColliders)
		{
			lightCollider.SetActive(true);
		}
		
		// Fixed at 1 here, so the stored limbLengthAttach is not applied.
		limbLengthMultiplier = 1f;
		
		if(attachParent)
		{
			transform.parent = attachParent.transform;
		}
		StartCoroutine("TurnOffLightColliders");
		
		if(sparkles && useMobile)
		{
			sparkles.Stop();
		}
		
		UnsubscribeEvent();
	}
	
}
