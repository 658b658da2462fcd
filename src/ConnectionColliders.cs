using UnityEngine;

/// <summary>
/// One attachment collider on the tree or on a branch (tags Tree, TreeOverlap,
/// ConnectColliderBody, ConnectColliderEnd; layer 10). It tells a piece dragged over it which
/// way it runs, how large a piece it takes, the limb length bonus carried along a run and, on a
/// tip, where the next piece's connector lands.
/// </summary>
public class ConnectionColliders : MonoBehaviour
{
	/// <summary>
	/// Direction of the branch line through this collider, in degrees; a mirrored piece negates it.
	/// </summary>
	public int colliderAngle;
	/// <summary>
	/// On the tree, the direction a limb grows out of this surface, in degrees.
	/// </summary>
	public float colliderPerpendicular;
	/// <summary>
	/// The largest connectSize of a piece this collider takes.
	/// </summary>
	public float colliderSize;
	/// <summary>
	/// Bonus a piece attached here gets on its leaves; pieces grown from it add theirs, so it
	/// builds up along a run.
	/// </summary>
	public float limbLengthBonus;
	/// <summary>
	/// A tip: a piece joined here is placed by endPointX and endPointY.
	/// </summary>
	public bool isEndPoint;
	/// <summary>
	/// The end point is offset from the collider in the piece's own x, which a mirror flips.
	/// </summary>
	public bool isLocal;
	/// <summary>
	/// Offset of the end point from the collider's centre.
	/// </summary>
	public Vector2 endPointOffset;

	/// <summary>
	/// World x of the point where the next piece's connector lands.
	/// </summary>
	public float endPointX
	{
		get { return transform.position.x + endPointOffset.x; }
	}

	/// <summary>
	/// World y of the point where the next piece's connector lands.
	/// </summary>
	public float endPointY
	{
		get { return transform.position.y + endPointOffset.y; }
	}

	#region Messages
	/// <summary>
	/// Sent by TreeSendScale with the tree's x scale: a tree mirrored by a negative scale mirrors
	/// its angles.
	/// </summary>
	public void treeScaleCorrection(float xScale)
	{
		if (xScale < 0f)
		{
			colliderAngle = -colliderAngle;
			colliderPerpendicular = -colliderPerpendicular;
			if (isLocal)
			{
				FlipLocalX();
			}
		}
	}

	/// <summary>
	/// Sent by BranchAttach.FlipManually with the mirrored angle.
	/// </summary>
	void UpdateColliderAngle(float newAngle)
	{
		colliderAngle = Mathf.RoundToInt(newAngle);
	}

	/// <summary>
	/// Sent by BranchAttach.FlipManually with the mirrored perpendicular.
	/// </summary>
	void UpdatePerpendicularColliderAngle(float newAngle)
	{
		colliderPerpendicular = newAngle;
	}

	/// <summary>
	/// Mirrors the end point's offset in x.
	/// </summary>
	void FlipLocalX()
	{
		endPointOffset.x = -endPointOffset.x;
	}
	#endregion
}
