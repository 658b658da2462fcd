/*
 * Drives a slowly spinning ring through three tutorial steps, each ended by a global ManagerValues
 * flag. A finished step fades the ring out, and the fade's completion moves it by a fixed offset
 * and fades it in for the next step; step 3 also shows a second ring between the two points. The
 * startedStep flags keep a step's end from firing before its fade-in has begun, about half a
 * second after the previous fade-out. After step 3 both rings fade and are deactivated.
 */
using UnityEngine;

public class Tut01ConnectionIndicator : MonoBehaviour {
    
    public GameObject middleIndicator;
    
    private bool startedStep1 = false;
    private bool finishedStep1 = false;
    private bool startedStep2 = false;
    private bool finishedStep2 = false;
    private bool startedStep3 = false;
    private bool finishedStep3 = false;
    /// <summary>
    /// Offsets in reference units, multiplied by the scale factor in Start and added to the current
    /// position, so they accumulate: step 3 sits at start + limbEndDelta + branchEndDelta.
    /// </summary>
    private Vector2 limbEndDelta = new Vector2(108.45f, 14.8f);
    private Vector2 branchEndDelta = new Vector2(106.9f, -17.9f);
    private Vector2 branchMidDelta = new Vector2(46.6f, -0.9f);

    private float rotation = 10f;
    private float fadeTime = 0.5f;
    private float alphaMax = 0.8f;
    
	void Start ()
    {
        renderer.enabled = false;
        middleIndicator.renderer.enabled = false;

		// Starting at zero alpha keeps the first fade-in from flashing at full strength when the
		// renderer is enabled.
		SetAlpha(0);
        SetMiddleAlpha(0);

        this.limbEndDelta *= ManagerValues.scaleFactor;
        this.branchEndDelta *= ManagerValues.scaleFactor;
        this.branchMidDelta *= ManagerValues.scaleFactor;
	}
	
	void Update ()
    {
		// Spins at 10 degrees a second in every phase.
		transform.Rotate(0, 0, this.rotation * Time.deltaTime);

		if (!this.startedStep1 && ManagerValues.tutorialBranchSelected)
        {
            FadeIn();
            renderer.enabled = true;
            this.startedStep1 = true;
        }

		if (!this.finishedStep1 && ManagerValues.tut01step01finished)
        {
            // The fade-out's completion callback, named here, starts the next step, so moving and
            // fading in wait for the fade-out to end.
            FadeOut("StartStep2");
            this.finishedStep1 = true;
        }

        if (this.startedStep2 && !finishedStep2 && ManagerValues.tut01step02finished)
        {
            FadeOut("StartStep3");
            this.finishedStep2 = true;
        }

		if (this.startedStep3 && !finishedStep3 && ManagerValues.tut01step03finished)
        {
            FadeOut("TurnOff");
            FadeOutMiddle();
            this.finishedStep3 = true;
        }
	}

    void StartStep2()
    {
        transform.position = new Vector3(transform.position.x + this.limbEndDelta.x, transform.position.y +this. limbEndDelta.y, transform.position.z);
        FadeIn();
        this.startedStep2 = true;
    }
    
	void StartStep3()
    {
        // Clears the flag that Tut01APictures consumes, so a placement flagged before this point
        // does not advance the pictures.
        ManagerValues.tutorialBranchPlaced = false;
		
        // The middle ring is placed from the step 2 position before the main ring moves on.
        middleIndicator.transform.position = new Vector3(transform.position.x + this.branchMidDelta.x, transform.position.y + this.branchMidDelta.y, transform.position.z);
        transform.position = new Vector3(transform.position.x + this.branchEndDelta.x, transform.position.y + this.branchEndDelta.y, transform.position.z);
        FadeIn();
        middleIndicator.renderer.enabled = true;
        FadeInMiddle();
        this.startedStep3 = true;
    }

    void TurnOff()
    {
		gameObject.SetActive(false);
        middleIndicator.SetActive(false);
    }

    /// <summary>
    /// Fades in from 0 to alphaMax over fadeTime with quadratic easing; the onupdate names
    /// SetAlpha, which only touches this object's material.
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

    void FadeInMiddle()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", this.alphaMax, "easeType", "easeInQuad", "time", this.fadeTime, "onupdate", "SetMiddleAlpha"));    
    }

    /// <summary>
    /// A separate tween for the middle ring, run alongside the main ring's fade-out but without a
    /// callback; TurnOff deactivates both when the main ring's fade ends.
    /// </summary>
    void FadeOutMiddle()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", this.alphaMax, "to", 0, "easeType", "easeOutQuad", "time", this.fadeTime, "onupdate", "SetMiddleAlpha"));
    }

    void SetMiddleAlpha(float AlphaLevel)
    {
        Color pic01color = middleIndicator.renderer.material.GetColor("_TintColor");
        pic01color.a = AlphaLevel;
        middleIndicator.renderer.material.SetColor("_TintColor", pic01color);
    }
}
