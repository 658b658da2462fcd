using UnityEngine;

/// <summary>
/// Attach game pieces to the parent game path when they notify
/// to attach before they are scrolled through.  This method is
/// held in this template script, which is situated between game
/// pieces and their parent target script "BehaviorGameStart."
/// </summary>
public class GamePieceAttach : MonoBehaviour
{
	/// <summary>
	/// The parent target script "BehaviorGameStart," which holds the current
	/// game path transform.
	/// </summary>
	protected GameObject attachParent;
	
	#region General Methods
	// Memoize the attach parent
	private void SetAttachParent(GameObject AttachParent)
	{
		// Private and called only by message, e.g. SendMessage("SetAttachParent", ...).
		attachParent = AttachParent;
	}
	#endregion
}
