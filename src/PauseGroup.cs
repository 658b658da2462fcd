/*
 * On mobile, scales this object's local position by 0.3 once in Start, so (10, 5, 0) becomes (3,
 * 1.5, 0).
 */
using UnityEngine;

public class PauseGroup : MonoBehaviour {
	void Start () {
		if(ManagerValues.useMobile)
			transform.localPosition *= 0.3f;
	}
}
