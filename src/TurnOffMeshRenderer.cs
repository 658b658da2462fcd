/*
 * Hides this object's renderer on Awake, since use is always true.
 */
using UnityEngine;

public class TurnOffMeshRenderer : MonoBehaviour {
    
    private bool use = true;
    
    
    void Awake()
    {
        if (this.use)
            renderer.enabled = false;
    }
}
