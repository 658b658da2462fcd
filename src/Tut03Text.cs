/*
 * Shows four tutorial visuals in turn over a shared text backdrop as
 * ManagerValues.numBranchesAdded climbs from 4 to 8. Update starts the sequence once, then each
 * frame polls the Check methods, checking each later visual only after the previous one is
 * inactive. Every fade is an iTween.ValueTo between 0 and .5 over fadeTime that calls a SetAlpha
 * method by name on each update and, for fade-outs, a Deactivate method by name at the end, so
 * those methods must keep their names. The Boolean fields mark which stage each visual has reached
 * so that each tween starts only once.
 */
using UnityEngine;

public class Tut03Text : MonoBehaviour {

	public GameObject visual01;
	public GameObject visual02;
	public GameObject visual03;
	public GameObject visual04;
	public GameObject textBackdrop;
	
	bool doneVisual01;
	bool displayedVisual02;
	bool doneVisual02;
	bool displayedVisual03;
	bool doneVisual03;
	bool displayedVisual04;
	bool doneVisual04;
	bool started;
	
	float fadeTime = .5f;
	/// <summary>
	/// Start multiplies this by ManagerValues.scaleFactor on narrow screens and adds it to the
	/// object's x, e.g. a scaleFactor of 2 gives -20.
	/// </summary>
	float aspectAdjust = -10;
	
	void Start () {
		// True for screens narrower than about 16:9, e.g. 4:3 gives 1.33 and 16:10 gives 1.6.
		if(Camera.main.aspect < 1.7f) {
			aspectAdjust *= ManagerValues.scaleFactor;
			transform.SetPositionX(transform.position.x + aspectAdjust);
			transform.localScale *= .93f;
		}
		UnifyPositionsX();
		// Alpha is zeroed before deactivation so that a visual later turned on by SetActive(true)
		// starts invisible until its fade-in raises it.
		InitialAlpha();
		DeactivateAll();
  }
	
	void Update () {
		if(ManagerValues.numBranchesAdded >= 4) {
			if(!started) {
				visual01.SetActive(true);
				textBackdrop.SetActive(true);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0,"to", .5f,"easeType", "linear", "time", fadeTime,"onupdate", "SetAlphaVisual01"));
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaTextbackdrop"));
				started = true;
			}
			else {
			  if(!doneVisual01) CheckVisual01();	  
  			// activeSelf turns false only when a fade-out's oncomplete Deactivate call runs, so
  			// each visual waits until the previous one has finished fading out.
  			if(!doneVisual02 && !visual01.activeSelf) CheckVisual02();
	  		if(!doneVisual03 && !visual02.activeSelf) CheckVisual03();
	  		if(!doneVisual04 && !visual03.activeSelf) CheckVisual04();
			}
		}
  }

	void CheckVisual01() {
		if(ManagerValues.numBranchesAdded == 5) {
      iTween.ValueTo(gameObject, iTween.Hash("from", .5f,"to", 0,"easeType", "linear", "time", fadeTime,"onupdate", "SetAlphaVisual01", "oncomplete", "DeactivateVisual01"));	
      doneVisual01 = true;
    }
	}
	
	void CheckVisual02() {
		if(!displayedVisual02) {
	    // Visual02 appears only on a frame where the count is exactly 5 and visual01 is already
	    // inactive; once shown, any count above 5 fades it out, and CheckVisual03 and
	    // CheckVisual04 repeat this at 6 and 7.
	    if(ManagerValues.numBranchesAdded == 5) {
        visual02.SetActive(true);
  		  iTween.ValueTo(gameObject, iTween.Hash("from", 0,"to", .5f,"easeType", "linear", "time", fadeTime,"onupdate", "SetAlphaVisual02"));	
    	  displayedVisual02 = true;
    	}
  	}
		else {
			if(ManagerValues.numBranchesAdded > 5) {
        iTween.ValueTo(gameObject, iTween.Hash("from", .5f,"to", 0,"easeType", "linear", "time", fadeTime,"onupdate", "SetAlphaVisual02", "oncomplete", "DeactivateVisual02"));
        doneVisual02 = true;
      }    
		}
	}
	
	void CheckVisual03() {
		if(!displayedVisual03) {
      if(ManagerValues.numBranchesAdded == 6) {
        visual03.SetActive(true);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0,"to", .5f,"easeType", "linear", "time", fadeTime,"onupdate", "SetAlphaVisual03"));
        displayedVisual03 = true;
      }
    }
    else {
      if(ManagerValues.numBranchesAdded > 6) {
        iTween.ValueTo(gameObject, iTween.Hash("from", .5f,"to", 0,"easeType", "linear", "time", fadeTime,"onupdate", "SetAlphaVisual03", "oncomplete", "DeactivateVisual03"));
        doneVisual03 = true;
      }
    }
  }
  
	void CheckVisual04() {
		if(!displayedVisual04) {
      if(ManagerValues.numBranchesAdded == 7) {
        visual04.SetActive(true);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0,"to", .5f,"easeType", "linear", "time", fadeTime,"onupdate", "SetAlphaVisual04"));
        displayedVisual04 = true;
      }
    }
    else {
      if(ManagerValues.numBranchesAdded > 7) {
        iTween.ValueTo(gameObject, iTween.Hash("from", .5f,"to", 0,"easeType", "linear", "time", fadeTime,"onupdate", "SetAlphaVisual04", "oncomplete", "DeactivateVisual04"));
        doneVisual04 = true;
      }
    }	
  }
  
	void UnifyPositionsX() {
		visual02.transform.SetPositionX(visual01.transform.position.x);
		visual03.transform.SetPositionX(visual01.transform.position.x);
		visual04.transform.SetPositionX(visual01.transform.position.x);
  }
	
	void DeactivateVisual01() {
		visual01.SetActive(false);
	}
	
	void DeactivateVisual02() {
    visual02.SetActive(false);
  }
  
	void DeactivateVisual03() {
    visual03.SetActive(false);
  }
  
	void DeactivateVisual04() {
    visual04.SetActive(false);
  }
  
	void DeactivateAll() {
    visual01.SetActive(false);
    visual02.SetActive(false);
    visual03.SetActive(false);
    visual04.SetActive(false);
    textBackdrop.SetActive(false);
  }
  
	void InitialAlpha() {
		SetAlphaVisual01(0);
		SetAlphaVisual02(0);
		SetAlphaVisual03(0);
		SetAlphaVisual04(0);
		SetAlphaTextbackdrop(0);
  }
	
	void SetAlphaVisual01(float Alpha) {
    Color oldColor = visual01.renderer.material.GetColor("_TintColor");
    oldColor.a = Alpha;
    visual01.renderer.material.SetColor("_TintColor", oldColor);
	}
  
	void SetAlphaVisual02(float Alpha) {
    Color oldColor = visual02.renderer.material.GetColor("_TintColor");
    oldColor.a = Alpha;
    visual02.renderer.material.SetColor("_TintColor", oldColor);
  }
  
	void SetAlphaVisual03(float Alpha) {
    Color oldColor = visual03.renderer.material.GetColor("_TintColor");
    oldColor.a = Alpha;
    visual03.renderer.material.SetColor("_TintColor", oldColor);
  }
  
	void SetAlphaTextbackdrop(float Alpha) {
    Color oldColor = textBackdrop.renderer.material.GetColor("_TintColor");
    oldColor.a = Alpha;
    textBackdrop.renderer.material.SetColor("_TintColor", oldColor);
  }
  
	void SetAlphaVisual04(float Alpha) {
    Color oldColor = visual04.renderer.material.GetColor("_TintColor");
    oldColor.a = Alpha;
    visual04.renderer.material.SetColor("_TintColor", oldColor);
    // Once visual04's fade-out has begun, its tween values also fade the backdrop to 0, and the
    // backdrop is left active at alpha 0.
    if(doneVisual04) SetAlphaTextbackdrop(Alpha);
  }
}
