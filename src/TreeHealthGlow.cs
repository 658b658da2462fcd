using UnityEngine;

/// <summary>
/// Since the leaf counter smoothly integrates leaf points, a glow effect
/// is used to provide an extra signifier that gaining new leaves is working.
/// </summary>
public class TreeHealthGlow : MonoBehaviour
{
	/// <summary>
	/// Maximum alpha value the glow can take
	/// </summary>
	public float maxAlpha;
	/// <summary>
	/// Glow alpha value when fade begins
	/// </summary>
	private float startAlpha;
	/// <summary>
	/// Previous leaf count for comparison
	/// </summary>
	private float leafCountPrev;
	/// <summary>
	/// Check fade out process
	/// </summary>
	private bool fadingOut;
	
	#region Unity Methods
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start ()
	{
		// Glow starts invisible
		renderer.enabled = false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update ()
	{
		// Only a change that arrives when no glow is fading starts a new glow; a change during a
		// fade is not recorded, so it shows with the next one.
		if (ManagerValues.checkShadows && !fadingOut)
		{
			// An update in leaf value triggers a glow
			if (leafCountPrev != ManagerValues.leafCount)
			{
				fadingOut = true;
				renderer.enabled = true;
				// 1-4 steps which add one at a time gets greater intesity of the glow
				float numSteps = ManagerValues.numStepsJustAdded;
				// Example: with maxAlpha 0.6, two steps give 0.33 and one step gives 0.18.
				if (numSteps >= 4)
				{
					startAlpha = maxAlpha;
				}
				else if (numSteps >= 3)
				{
					startAlpha = maxAlpha*0.8f;
				}
				else if (numSteps >= 2)
				{
					startAlpha = maxAlpha*0.55f;
				}
				else
				{
					startAlpha = maxAlpha*0.3f;
				}
				// Glow alpha reduces slowly
				iTween.ValueTo(this.gameObject,iTween.Hash("from",startAlpha,"to",0,"easeType","easeInOutCubic","time",1.5f,
															"onupdate","SetAlpha","oncomplete","TurnOff"));
			}
			
			// Updated even when the count didn't change, so the next frame compares against the
			// latest value.
			leafCountPrev = ManagerValues.leafCount;
		}
	}
	#endregion
	#region Values
	private void SetAlpha(float AlphaLevel)
	{
		Color tColor = renderer.material.GetColor("_TintColor");
		tColor.a = AlphaLevel;
		renderer.material.SetColor("_TintColor",tColor);
	}
	#endregion
	#region Turning On/Off
	private void TurnOff()
	{
		fadingOut = false;
		renderer.enabled = false;
	}
	#endregion
}
