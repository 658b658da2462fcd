/*
 * Fades a series of tutorial instruction textures in and out, one step for each branch added from
 * the fifth to the eighth. Update fades the text and backdrop in once the count reaches
 * startNumBranches, then each frame lets InstructionCheck raise fadeOutNow once per step. FadeOut,
 * NewInstruction, FadeBackIn and PicCheck form a chain in which each tween's onComplete names the
 * next method, while the fadeOutNow and fadeBackNow flags hand control back to Update between
 * links. The picture appears with the second text and changes along with the text from the third
 * on. When the text runs out, the object and its text are deactivated.
 */
using UnityEngine;

public class TutMushroomInstructions : MonoBehaviour {

  public GameObject text;
  public GameObject textBackdrop;
  /// <summary>
  /// instructionsTextMobile needs at least as many entries as instructionsText, because Start
  /// copies it over by index when ManagerValues.useMobile is set.
  /// </summary>
  public Texture[] instructions;
  public Texture[] instructionsText;
  public Texture[] instructionsTextMobile;
  
  bool fadeOutNow;
  bool fadeBackNow;
  bool fadeBackdrop;
  
  public float offsetX;
	public float offsetY;
	public float shiftY;

  float fadeoutTime = .5f;	
  float fadeinTime = 1f;
  float aspectAdjust = 8f;

  bool stopPicChanges = true;
  int startNumBranches = 4;
  
  bool firstJumpFinished;
  bool secondJumpFinished;
  bool done;
  bool initiallyFadedIn;
  bool useMobile;
  
  int currentMemberText;
	int currentMemberPic;
	bool step1finished;
  bool step2finished;
  bool step3finished;
  bool step4finished;

  public void Start () {
    SetInitialAlpha(0);
    renderer.enabled = false;
    text.renderer.enabled = false;
    textBackdrop.renderer.enabled = false;
    renderer.material.mainTexture = instructions[0];
    text.renderer.material.mainTexture = instructionsText[0];
    
	  useMobile = ManagerValues.useMobile;
	  if(useMobile) {
	    for(int i = 0; i < instructionsText.Length; i++) { 
	      instructionsText[i] = instructionsTextMobile[i];
	      if(i == 0) {
	        text.renderer.material.mainTexture = instructionsText[i];
	      }
	    }
    }
  }
  
  void Update() {
    if(ManagerValues.numBranchesAdded >= startNumBranches) {
      if(!initiallyFadedIn) {
	      // Only text and backdrop fade in here; the picture renderer stays off until
	      // NewInstruction reaches the second text.
	      text.renderer.enabled = textBackdrop.renderer.enabled = true;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0,"to", .5f,"easeType", "linear", "time", fadeinTime,"onupdate", "SetInfoAlpha"));  
	      initiallyFadedIn = true;      
      }
      else if(!done){
        InstructionCheck();
        if(fadeOutNow) FadeOut();
        if(fadeBackNow) FadeBackIn();
      }    
    }
  }
  
  void InstructionCheck() {
    // Each step needs the count to equal exactly 5, 6, 7 or 8 on some frame, and the else-if chain
    // fires at most one step per frame.
    if(!step1finished && ManagerValues.numBranchesAdded == startNumBranches+1) {
      fadeOutNow = true;
      step1finished = true;
    }
    else if(!step2finished && ManagerValues.numBranchesAdded == startNumBranches+2) {
      fadeOutNow = true;
      step2finished = true;
    }    
    else if(!step3finished && ManagerValues.numBranchesAdded == startNumBranches+3) {
      fadeOutNow = true;
      step3finished = true;
    }
    else if(!step4finished && ManagerValues.numBranchesAdded == startNumBranches+4) {
      fadeOutNow = true;
      step4finished = true;
    }
  }
  
  void FadeOut() {
    fadeOutNow = false;
    // Four steps move the text index at most from 0 to 4, so the sequence ends, with this backdrop
    // fade, only if instructionsText has four or fewer entries.
    if(currentMemberText == instructionsText.Length-1) {
      fadeBackdrop = true;
    }
    iTween.ValueTo(gameObject, iTween.Hash("from", .5f,"to", 0,"easeType", "linear", "time", fadeoutTime,"onupdate", "SetAlpha", "onComplete" ,"NewInstruction", "onCompleteTarget", gameObject));  
  }
  
  void NewInstruction() {
    fadeBackNow = true;
    currentMemberText++;
    // The picture now shows instructions[0], still at alpha 0 from Start, and SetAlpha fades it in
    // with this text because currentMemberText is 1.
    if(currentMemberText == 1) {
      renderer.enabled = true; 
    }
    if(currentMemberText < instructionsText.Length) {
      text.renderer.material.mainTexture = instructionsText[currentMemberText];
      // currentMemberPic runs one behind the text: text 2 shows instructions[1], text 3
      // instructions[2].
      if(!stopPicChanges && currentMemberPic < instructions.Length) {
        renderer.material.mainTexture = instructions[currentMemberPic];
        currentMemberPic++;
      }
    }
    else {
      fadeBackNow = false;
      done = true;
      gameObject.SetActive(false);
      text.SetActive(false);
    }
  }
  
  void FadeBackIn() {
    fadeBackNow = false;
    iTween.ValueTo(gameObject, iTween.Hash("from", 0,"to", .5f,"easeType", "linear", "time", fadeinTime,"onupdate", "SetAlpha", "onComplete" ,"PicCheck", "onCompleteTarget", gameObject));  
  }
  
  void PicCheck() {
    // Moves the picture index from 0 to 1 once the second text has faded in, so the next
    // NewInstruction swaps in instructions[1].
    if(currentMemberText == 1) {
      stopPicChanges = false;
      currentMemberPic++;
    }
  }

	void SetPicAlpha(float AlphaLevel) {
	  Color oldColor = renderer.material.GetColor("_TintColor");
    oldColor.a = AlphaLevel;
    renderer.material.SetColor("_TintColor", oldColor);
	}

	void SetAlpha(float AlphaLevel) {
	  if(!stopPicChanges || currentMemberText == 1)  {
      Color oldColor = renderer.material.GetColor("_TintColor");
      oldColor.a = AlphaLevel;
      renderer.material.SetColor("_TintColor", oldColor);
    }
    
    Color oldColor2 = text.renderer.material.GetColor("_TintColor");
    oldColor2.a = AlphaLevel;
    text.renderer.material.SetColor("_TintColor", oldColor2);
    
    if(fadeBackdrop) {
      oldColor2 = textBackdrop.renderer.material.GetColor("_TintColor");
      oldColor2.a = AlphaLevel;
      textBackdrop.renderer.material.SetColor("_TintColor", oldColor2);
    }
	}
	
	void SetInfoAlpha(float AlphaLevel) {
    Color oldColor = text.renderer.material.GetColor("_TintColor");
    oldColor.a = AlphaLevel;
    text.renderer.material.SetColor("_TintColor", oldColor);
    
    oldColor = textBackdrop.renderer.material.GetColor("_TintColor");
    oldColor.a = AlphaLevel;
    textBackdrop.renderer.material.SetColor("_TintColor", oldColor);
  }  
  
  void SetInitialAlpha(float AlphaLevel) {
    Color oldColor = renderer.material.GetColor("_TintColor");
    oldColor.a = AlphaLevel;
    renderer.material.SetColor("_TintColor", oldColor);
    
    oldColor = text.renderer.material.GetColor("_TintColor");
    oldColor.a = AlphaLevel;
    text.renderer.material.SetColor("_TintColor", oldColor);
    
    oldColor = textBackdrop.renderer.material.GetColor("_TintColor");
    oldColor.a = AlphaLevel;
    textBackdrop.renderer.material.SetColor("_TintColor", oldColor);
  }
}
