using UnityEngine;

/// <summary>
/// Base of the touchable icons (NextTreeButton, PauseButton, RetryButtonZoomedOut,
/// SocialMediaButton): reads the platform in Start and listens for touches while enabled.
/// </summary>
public class GenericIcon : MonoBehaviour
{
	/// <summary>
	/// True on phones and tablets, where hover textures are not used.
	/// </summary>
	protected bool useMobile;

	#region Unity Methods
	protected virtual void Start()
	{
		useMobile = ManagerValues.useMobile;
	}

	protected virtual void OnEnable()
	{
		EasyTouch.On_TouchStart += On_TouchStart;
	}

	private void OnDisable()
	{
		UnsubscribeEvent();
	}

	private void OnDestroy()
	{
		UnsubscribeEvent();
	}
	#endregion

	#region General Methods
	/// <summary>
	/// Removes the touch handler; runs on disable and destroy.
	/// </summary>
	protected virtual void UnsubscribeEvent()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
	}

	/// <summary>
	/// Called for every touch that starts; the subclasses check the picked object.
	/// </summary>
	protected virtual void On_TouchStart(Gesture gesture)
	{
	}
	#endregion
}
