using UnityEngine;

namespace EleckTek
{
	/// <summary>
	/// Holds the level's pause switch: the pause and resume buttons toggle activatePause, and the
	/// buttons that leave the level clear it first. While it is set the game's audio is paused;
	/// time keeps running, since those buttons wait on WaitForSeconds while it is set.
	/// </summary>
	public class PauseController : MonoBehaviour
	{
		public bool activatePause;
		
		/// <summary>
		/// The pause state last applied to the audio.
		/// </summary>
		private bool audioPaused;
		
		#region Unity Methods
		/// <summary>
		/// Runs after every Update, so the pause takes hold in the frame it is switched on; from then
		/// on MusicControl, which sets the audio each frame, keeps it.
		/// </summary>
		private void LateUpdate()
		{
			if (activatePause)
			{
				AudioListener.pause = true;
			}
			else if (audioPaused)
			{
				// Released back to whatever the mute switch asks for.
				AudioListener.pause = ManagerValues.gameMuted;
			}
			audioPaused = activatePause;
		}
		
		/// <summary>
		/// A level left while paused does not take the pause into the next scene.
		/// </summary>
		private void OnDestroy()
		{
			if (audioPaused)
			{
				AudioListener.pause = ManagerValues.gameMuted;
			}
		}
		#endregion
	}
}
