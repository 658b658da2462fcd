/*
 * Shows four hint images, one at a time, as ManagerValues.numBranchesAdded climbs. At 3 branches
 * hint 1 and a text backdrop fade in; at 4 hint 1 fades out, and each following hint appears at
 * its count (4, 5, 6) and fades at the next one. A fade-out's completion deactivates its hint, and
 * each later hint waits while the one before it is still active. The backdrop follows hint 4's
 * alpha on its final fade-out.
 */
using UnityEngine;

public class Tut01Extending : MonoBehaviour {
    
    public GameObject visual01;
    public GameObject visual02;
    public GameObject visual03;
    public GameObject visual04;
    public GameObject textBackdrop;
    
    private bool doneVisual01 = false;
    private bool displayedVisual02 = false;
    private bool doneVisual02 = false;
    private bool displayedVisual03 = false;
    private bool doneVisual03 = false;
    private bool displayedVisual04 = false;
    private bool doneVisual04 = false;

    private bool started = false;

    private float fadeTime = 0.5f;
    private float aspectAdjust = -10f;
	
	void Start ()
    {
        // On screens narrower than about 16:9 the group shifts left by 10 times the scale factor
        // and shrinks to 93%.
        if (Camera.main.aspect < 1.7f)
        {
            this.aspectAdjust *= ManagerValues.scaleFactor;
            transform.SetPositionX(transform.position.x + this.aspectAdjust);
            transform.localScale *= 0.93f;
        }

        // Alpha is zeroed while the objects are still active, so each later SetActive(true) starts
        // invisible until its tween raises it.
        UnifyPositionsX();
        InitialAlpha();
        DeactivateAll();
	}
	
	void Update ()
    {
		// Nothing happens below 3 branches; the first frame at 3 or more only starts hint 1, and
		// the checks begin on the next frame.
		if (ManagerValues.numBranchesAdded >= 3)
        {
            if (!this.started)
            {
                visual01.SetActive(true);
				textBackdrop.SetActive(true);
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", this.fadeTime, "onupdate", "SetAlphaVisual01"));
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", this.fadeTime, "onupdate", "SetAlphaTextbackdrop"));
                this.started = true;
            }
            else 
            {
                if (!this.doneVisual01)
                {
                    CheckVisual01();
                }
                
                // The activeSelf test only defers a hint while the previous one is still on
                // screen, during its half-second fade-out; hints that were never activated don't
                // block, so the count thresholds set the order.
                if (!this.doneVisual02 && !visual01.activeSelf)
                {
                    CheckVisual02();
                }
                
                if (!this.doneVisual03 && !visual02.activeSelf)
                {
                    CheckVisual03();
                }
                
                if (!this.doneVisual04 && !visual03.activeSelf)
                {
                    CheckVisual04();
                }
            }
        }
	}

    void CheckVisual01()
    {
        // The count grows by one a placement, so it cannot pass 4 unseen here; the later hints
        // show from their count on, so a branch added during a fade-out does not leave them waiting.
        if (ManagerValues.numBranchesAdded == 4)
        {
            // Fades hint 1 from 0.5 to 0 over fadeTime; the completion callback deactivates it,
            // which lets hint 2 be checked.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", this.fadeTime, "onupdate", "SetAlphaVisual01", "oncomplete", "DeactivateVisual01"));
            this.doneVisual01 = true;
        }
    }

    /// <summary>
    /// Two phases: first show once the count reaches 4, then fade once it passes 4. With the count
    /// at 4, hint 2 fades in; a fifth branch starts its fade-out, and its deactivation lets hint 3
    /// appear.
    /// </summary>
    void CheckVisual02()
    {
        if (!this.displayedVisual02)
        {
            if (ManagerValues.numBranchesAdded >= 4)
            {
                visual02.SetActive(true);
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", this.fadeTime, "onupdate", "SetAlphaVisual02"));
                this.displayedVisual02 = true;
            }
        }
        else
        {
            if (ManagerValues.numBranchesAdded > 4)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", this.fadeTime, "onupdate", "SetAlphaVisual02", "oncomplete", "DeactivateVisual02"));
                this.doneVisual02 = true;
            }
        }
    }

	void CheckVisual03()
    {
        if (!this.displayedVisual03)
        {
            if (ManagerValues.numBranchesAdded >= 5)
            {
                visual03.SetActive(true);
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", this.fadeTime, "onupdate", "SetAlphaVisual03"));
                this.displayedVisual03 = true;
            }
        }
        else
        {
            if (ManagerValues.numBranchesAdded > 5)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", this.fadeTime, "onupdate", "SetAlphaVisual03", "oncomplete", "DeactivateVisual03"));
                this.doneVisual03 = true;
            }
        }
    }

    /// <summary>
    /// Same two phases at 6; once hint 4 is done, its fade-out also carries the backdrop down,
    /// through SetAlphaVisual04.
    /// </summary>
    void CheckVisual04()
    {
        if (!this.displayedVisual04)
        {
            if (ManagerValues.numBranchesAdded >= 6)
            {
                visual04.SetActive(true);
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", this.fadeTime, "onupdate", "SetAlphaVisual04"));
                this.displayedVisual04 = true;
            }
        }
        else
        {
            if (ManagerValues.numBranchesAdded > 6)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", this.fadeTime, "onupdate", "SetAlphaVisual04", "oncomplete", "DeactivateVisual04"));
                this.doneVisual04 = true;
            }
        }
    }

    /// <summary>
    /// Aligns hints 2 to 4 with hint 1's x after the aspect shift in Start, so they all appear in
    /// the same column.
    /// </summary>
    void UnifyPositionsX()
    {
        visual02.transform.SetPositionX(visual01.transform.position.x);
        visual03.transform.SetPositionX(visual01.transform.position.x);
        visual04.transform.SetPositionX(visual01.transform.position.x);
    }

    void DeactivateVisual01()
    {
        visual01.SetActive(false);
    }

    void DeactivateVisual02()
    {
        visual02.SetActive(false);
    }
    
	void DeactivateVisual03()
    {
        visual03.SetActive(false);
    }

    void DeactivateVisual04()
    {
        visual04.SetActive(false);
    }
    
    void DeactivateAll()
    {
        visual01.SetActive(false);
        visual02.SetActive(false);
        visual03.SetActive(false);
        visual04.SetActive(false);
		textBackdrop.SetActive(false);
    }

    void InitialAlpha()
    {
        SetAlphaVisual01(0);
        SetAlphaVisual02(0);
        SetAlphaVisual03(0);
        SetAlphaVisual04(0);
        SetAlphaTextbackdrop(0);
    }

    void SetAlphaVisual01(float Alpha)
    {
        Color visual01color = visual01.renderer.material.GetColor("_TintColor");
        visual01color.a = Alpha;
        visual01.renderer.material.SetColor("_TintColor", visual01color);
    }

    void SetAlphaVisual02(float Alpha)
    {
        Color visual02color = visual02.renderer.material.GetColor("_TintColor");
        visual02color.a = Alpha;
        visual02.renderer.material.SetColor("_TintColor", visual02color);
    }

    void SetAlphaVisual03(float Alpha)
    {
        Color visual03color = visual03.renderer.material.GetColor("_TintColor");
        visual03color.a = Alpha;
        visual03.renderer.material.SetColor("_TintColor", visual03color);
    }

	void SetAlphaTextbackdrop(float Alpha)
    {
        Color textbackdropColor = textBackdrop.renderer.material.GetColor("_TintColor");
        textbackdropColor.a = Alpha;
        textBackdrop.renderer.material.SetColor("_TintColor", textbackdropColor);
    }

    void SetAlphaVisual04(float Alpha)
    {
        Color visual04color = visual04.renderer.material.GetColor("_TintColor");
        visual04color.a = Alpha;
        visual04.renderer.material.SetColor("_TintColor", visual04color);
		// doneVisual04 is set just as the final fade-out starts, so the backdrop fades in step
		// with hint 4 only then, not during hint 4's fade-in.
		if (this.doneVisual04)
        {
            SetAlphaTextbackdrop(Alpha);
        }
    }
}
