using UnityEngine;

/// <summary>
/// This class is attached to the activity hint, which is not in the scene by default.
/// </summary>
public class InvisibleWhileGamePaused : MonoBehaviour
{
	#region Unity Methods
	private void Update ()
	{
		// The object should be hidden when the game is paused
		if (ManagerValues.gamePaused)
		{
			// Checked every frame, so the renderer follows the pause state without events.
			renderer.enabled = false;
		}
		else
		{
			renderer.enabled = true;
		}
	}
	#endregion
}
