using UnityEngine;

/// <summary>
/// Counter-rotates two faces about z: the back at 10 degrees per second, the front at -20.
/// </summary>
public class TreeVictoryRays : MonoBehaviour {

	public GameObject backFace;
	public GameObject frontFace;
	float rotationBack = 10f;
	float rotationFront = -20f;
	
	void Start () {
	
	}

	void Update () {
		backFace.transform.Rotate(0f, 0f, rotationBack * Time.deltaTime);
		frontFace.transform.Rotate(0f, 0f, rotationFront * Time.deltaTime);
	}
}
