using UnityEngine;

// Make the Indicator rotate

public class IndicatorRotation : MonoBehaviour {

	public GameObject visual;
	public float rotationVisual = 10.0f;
	
	// Update is called once per frame
	void Update () {
		// Scaled by deltaTime, so rotationVisual is degrees per second about Z.
		visual.transform.Rotate (0.0f, 0.0f, rotationVisual * Time.deltaTime);
	}
}
