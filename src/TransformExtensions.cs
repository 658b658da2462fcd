using UnityEngine;

/// <summary>
/// Shortcuts for moving a transform along one world axis.
/// </summary>
public static class TransformExtensions
{
	/// <summary>
	/// Sets the world x, keeping y and z.
	/// </summary>
	public static void SetPositionX(this Transform transform, float x)
	{
		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
	}

	/// <summary>
	/// Sets the world y, keeping x and z.
	/// </summary>
	public static void SetPositionY(this Transform transform, float y)
	{
		Vector3 position = transform.position;
		position.y = y;
		transform.position = position;
	}
}
