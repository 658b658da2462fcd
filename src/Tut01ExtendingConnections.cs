/*
 * Walks a slowly spinning ring through three tutorial steps keyed to the number of branches added.
 * At 3 branches it fades in; each later count (4, 5, 6) fades it out, and the fade's completion
 * moves it by a fixed offset and fades it in for the next step, or deactivates it after the third.
 * The startedStep flags keep a step's end from firing before its fade-in has begun.
 */
using UnityEngine;

public class Tut01ExtendingConnections : MonoBehaviour {
    
    private bool startedStep1 = false;
    private bool finishedStep1 = false;
    private bool startedStep2 = false;
    private bool finishedStep2 = false;
    private bool startedStep3 = false;
    private bool finishedStep3 = false;
    /// <summary>
    /// Offsets in reference units, multiplied by the scale factor in Start and added to the current
    /// position, so step 3 sits at start + limbEndDelta + branchEndDelta.
    /// </summary>
    private Vector2 limbEndDelta = new Vector2(-81.63524f, -20.7762f);
    private Vector2 branchEndDelta = new Vector2(-72.09036f, -9.45066f);

    private float rotation = 10f;
    private float fadeTime = 0.5f;
    private float alphaMax = 0.8f;

    void Start ()
    {
        renderer.enabled = false;

		// Starting at zero alpha keeps the first fade-in from flashing when the renderer is
		// enabled.
		SetAlpha(0);
        
        this.limbEndDelta *= ManagerValues.scaleFactor;
        this.branchEndDelta *= ManagerValues.scaleFactor;
	}

    void Update ()
    {
		transform.Rotate(0, 0, this.rotation * Time.deltaTime);
        
		// The count thresholds use >=, so a count that jumps ahead ends each pending step as soon
		// as that step has started.
		if (ManagerValues.numBranchesAdded >= 3)
        {
            if (!this.startedStep1)
            {
                FadeIn();
                renderer.enabled = true;
                this.startedStep1 = true;
            }

            if (!this.finishedStep1 && ManagerValues.numBranchesAdded >= 4)
            {
                // The callback named here runs when the fade-out ends, so the move and the next
                // fade-in follow it.
                FadeOut("StartStep2");
                this.finishedStep1 = true;
            }

            if (this.startedStep2 && !finishedStep2 && ManagerValues.numBranchesAdded >= 5)
            {
                FadeOut("StartStep3");
                this.finishedStep2 = true;
            }

            if (this.startedStep3 && !finishedStep3 && ManagerValues.numBranchesAdded >= 6)
            {
                FadeOut("TurnOff");
                this.finishedStep3 = true;
            }
        }
    }

    void StartStep2()
    {
        transform.position = new Vector3(transform.position.x + this.limbEndDelta.x, transform.position.y + this.limbEndDelta.y, transform.position.z);
        FadeIn();
        this.startedStep2 = true;
    }
    
	void StartStep3()
    {
        // Clears the flag that Tut01APictures consumes, so a placement flagged before this point
        // does not advance the pictures.
        ManagerValues.tutorialBranchPlaced = false;
		
        transform.position = new Vector3(transform.position.x + this.branchEndDelta.x, transform.position.y + this.branchEndDelta.y, transform.position.z);
        FadeIn();
        this.startedStep3 = true;
    }

    void TurnOff()
    {
		gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades in from 0 to alphaMax over fadeTime with quadratic easing, applied through SetAlpha.
    /// </summary>
    void FadeIn()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", this.alphaMax, "easeType", "easeInQuad", "time", this.fadeTime, "onupdate", "SetAlpha"));    
    }

	void FadeIn(string OnComplete)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", this.alphaMax, "easeType", "easeInQuad", "time", this.fadeTime, "onupdate", "SetAlpha", "oncomplete", OnComplete));    
    }

    void FadeOut(string OnComplete)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", this.alphaMax, "to", 0, "easeType", "easeOutQuad", "time", this.fadeTime, "onupdate", "SetAlpha", "oncomplete", OnComplete));
    }

    void SetAlpha(float AlphaLevel)
    {
        Color pic01color = renderer.material.GetColor("_TintColor");
        pic01color.a = AlphaLevel;
        renderer.material.SetColor("_TintColor", pic01color);
    }
}
