/*
 * At start, passes this object's horizontal local scale to the ConnectionColliders of each child
 * transform, this one included, tagged Tree, TreeOverlap or ConnectColliderEnd.
 */
using UnityEngine;

public class TreeSendScale : MonoBehaviour {
    
    void Start ()
    {
	    Transform[] allTransforms = GetComponentsInChildren<Transform>();

        foreach(Transform child in allTransforms)
        {
            if (child.tag == "Tree" || child.tag == "TreeOverlap" || child.tag == "ConnectColliderEnd")
            {
                child.GetComponent<ConnectionColliders>().treeScaleCorrection(this.transform.localScale.x);
            }
        }
	}
}
