using UnityEngine;

/// <summary>
/// This class positions the background image in unison with camera to give
/// the effect of a living background.
/// </summary>
public class Background_Scroll : MonoBehaviour 
{
    /// <summary>
    /// The background moves opposite to the camera at 4.5% of its x, so camera x = 100 puts it at
    /// -4.5.
    /// </summary>
    private float ratio = 0.045f;
    /// <summary>
    /// This function called once per frame and updates position of
    /// background relative to the camera.
    /// </summary>
	void Update () 
    {
		// Only x follows the camera; y and z keep their current local values.
		transform.localPosition = new Vector3(-Camera.main.transform.position.x * ratio,
                        transform.localPosition.y, transform.localPosition.z);

	}
}
