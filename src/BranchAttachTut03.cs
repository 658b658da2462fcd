/*
 * Handles a third-tutorial tree piece that snaps onto a fitting end collider and hands its length
 * bonus on. CheckAttach raycasts from the parent connector and keeps the hit collider and its
 * bonus when the size matches this piece's kind. Attach relies on that stored collider. It snaps
 * and layers the piece, sets the matching tut03 step flag, adjusts the shared leaf queue, adds the
 * bonus to every child collider and plays a glow whose strength grows with the bonus.
 */
using UnityEngine;

public class BranchAttachTut03 : BranchAttach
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
			// Limbs and sticks adjust the drag range before screen scaling.
			range += rangeAdjustLimb;
		}
		else if(branchType == "stick")
		{
			range += rangeAdjustStick;
		}
		
		// Ratio to the reference screen height, applied to the range, the connection range and the
		// hide offset.
		scaleFactor = Screen.height / originalScreenHeight;
		
		range *= scaleFactor;
		connectionRange *= scaleFactor;
		hideOffsetX *= scaleFactor;
		
		// Alpha step per queue step: the finish alpha divided by the number of queue steps to
		// alignment.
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
        // Runs only at full scale; while the piece grows, canAttach is left as it was.
        RaycastHit hit;
			
		Vector3 forwardRay = new Vector3(0f, 0f, 1f);

		int layerMask = (1<<10);

		// A 500-unit ray along +z on layer 10; misses and hits without the end tag clear
		// canAttach.
		if (Physics.Raycast(parentConnector.transform.position, forwardRay, out hit, 500f, layerMask))
		{
			if(hit.collider.gameObject.CompareTag("ConnectColliderEnd"))
			{
				connectionCollider = hit.collider.gameObject.GetComponent<ConnectionColliders>();
				
				float colliderSize = connectionCollider.colliderSize;
				
				// End point data is taken from any tagged hit, whether or not the size check
				// passes.
				isEndPoint = connectionCollider.isEndPoint;
				endPointX = connectionCollider.endPointX;
				endPointY = connectionCollider.endPointY;
				
				// Sizes are matched exactly per kind, trying limb, branch and stick in turn.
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
				else if(this.isStick && colliderSize == 306f)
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
			// Saves the position at which a target was found and restarts the connection timer.
			positionPrev = new Vector2(transform.position.x, transform.position.y);
			connectionTimer = 0f;
		}
	}
	
	/// <summary>
	/// attach the item
	/// </summary>
	public override void Attach()
	{
		this.gameObject.tag = startTag;
		
		// Depends on CheckAttach having stored connectionCollider; disabling it hides this end
		// from later rays.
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
			// An end point of (5, 3) with a connector offset of (1, 2) puts the piece at (4, 1),
			// with z kept.
			transform.position = new Vector3(endPointX - parentConnector.transform.localPosition.x, endPointY - parentConnector.transform.localPosition.y, transform.position.z);
		}

		if(matBranch)
		{
			//set the material
			branch.renderer.material = matBranch;
		}
		
		//set the position
		float place = -100;
		
		// An unknown branchType logs a message and keeps -100 before the offset.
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
			
			// The queue is placed one unit past the branch's z.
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
			// The first set flag picks which tut03 step is marked.
			ManagerValues.tut03step01finished = true;
		}			
		else if(isBranch)
		{
			ManagerValues.tut03step02finished = true;
		}			
		else if(isStick)
		{
			ManagerValues.tut03step03finished = true;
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

		
		// The multiplier is 1 + bonus; the queue trades numLeaves for numLeaves * multiplier, e.g.
		// 8 leaves and a bonus of 0.5 give a net +4.
		limbLengthMultiplier = 1f + limbLengthAttach;
		float queReduce = numLeaves;
		float queIncrease = numLeaves * limbLengthMultiplier;
		ManagerBranches.queLeafCount -= queReduce;
		ManagerBranches.queLeafCount += queIncrease;
		
		foreach(GameObject connectCollider in connectColliders)
		{
			// Children inherit this bonus on top of their own; connectionCollider is left on the
			// last child.
			connectionCollider = connectCollider.gameObject.GetComponent<ConnectionColliders>();
			connectionCollider.limbLengthBonus += limbLengthAttach;
			
			connectCollider.SetActive(true);
		}

		foreach(GameObject lightCollider in lightColliders)
		{
			lightCollider.SetActive(true);
		}

		//make the glow
		if(glow)
		{
			float step = ManagerValues.limbLengthBonusStep;

			// Equals 1 + bonus / step; a 0.2 bonus at step 0.1 gives 3 steps.
			float numSteps = ((step + limbLengthAttach) / step);
			ManagerValues.numStepsJustAdded = numSteps;
			
			// 0.8 s plus 0.3 s per step, at most 1.7 s.
			float duration = 0.8f + (0.3f*numSteps);
			if(duration > 1.7f)
			{
				duration = 1.7f;
			}
			
			float alpha;
			
			// Up to 1 step gives no glow, up to 2 gives 0.2, up to 3 gives 0.4, up to 4 gives
			// 0.55, and beyond that 0.65; 3 steps give 0.4.
			if(numSteps <= 1f)
			{
				alpha = 0f;
			}
			else if(numSteps <= 2f)
			{
				alpha = 0.2f;
			}
			else if(numSteps <= 3f)
			{
				alpha = 0.4f;
			}
			else if(numSteps <= 4f)
			{
				alpha = 0.55f;
			}
			else
			{
				alpha = 0.65f;
			}
			
			
			if(alpha > 0f)
			{
				glow.SetActive(true);
				// Fades to 0 through SetGlowAlpha and ends with TurnOffGlow.
				iTween.ValueTo(gameObject, iTween.Hash("from", alpha, "to", 0, "easeType", "easeInCubic",
																"time", duration, "onupdate", "SetGlowAlpha",
																"oncomplete", "TurnOffGlow"));
			}
		}

		
		if(attachParent)
		{
			// Setting the parent keeps the world position just placed.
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
