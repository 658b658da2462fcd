/*
 * Shows a tutorial picture and its text side by side and steps through them: each time
 * ManagerValues.tutorialBranchPlaced is raised, the flag is cleared, both fade from 0.5 to 0
 * alpha, the next textures are swapped in, and both fade back in. Index 0 is never assigned here,
 * so the first step shown is whatever the materials already hold. After the last text entry both
 * objects are deactivated and Update does nothing more.
 */
using UnityEngine;

public class Tut01APictures : MonoBehaviour {

    public GameObject text;
    
    public Texture[] instructionsPics;
    public Texture[] instructionsText;

    private bool fadeOutNow = false;
    private bool fadeBackNow = false;

    private float fadeoutTime = 0.5f;
    private float fadeinTime = 0.5f;
    public float offsetX = 0;
    public float offsetY = 0;

    private bool done = false;
    private int currentMember = 0;
    
    public void Start ()
    {
        // Places the picture left of centre by the scaled icon inset and 23% of the screen height
        // down, with the text offset from it by offsetX and offsetY - 20 times the scale factor.
        transform.position = new Vector3(ManagerValues.screenWidthHalf - ManagerBranches.iconXinsetScaled, -Screen.height * 0.23f, transform.position.z);
        text.transform.position = new Vector3(ManagerValues.screenWidthHalf - ManagerBranches.iconXinsetScaled + offsetX * ManagerValues.scaleFactor, -Screen.height * 0.23f + (offsetY - 20) * ManagerValues.scaleFactor, transform.position.z);
    }
	
	void Update ()
    {
		if (!this.done)
        {
            InstructionCheck();

            if (this.fadeOutNow)
            {
                FadeOut();
            }

            if (this.fadeBackNow)
            {
                FadeBackIn();
            }
        }
	}

    void InstructionCheck()
    {
        // Clearing the shared flag makes one branch placement advance exactly one step.
        if (ManagerValues.tutorialBranchPlaced)
        {
            fadeOutNow = true;
            ManagerValues.tutorialBranchPlaced = false;
        }  
    }

	void FadeOut()
    {
        this.fadeOutNow = false;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", this.fadeoutTime, "onupdate", "SetAlpha", "onComplete", "NewInstruction", "onCompleteTarget", gameObject));
    }

    /// <summary>
    /// Completion callback of FadeOut: the text array sets the number of steps, so with 3 texts the
    /// steps are 0, 1 and 2, and the third fade-out ends the tutorial.
    /// </summary>
    void NewInstruction()
    {
		this.fadeBackNow = true;
	
		this.currentMember++;
        if (this.currentMember < instructionsText.Length)
        {
            text.renderer.material.mainTexture = instructionsText[currentMember];
        
            // With fewer pictures than texts, the picture is hidden for the remaining steps and is
            // not shown again.
            if (this.currentMember < this.instructionsPics.Length) 
			{
            	renderer.material.mainTexture = instructionsPics[currentMember];
			}
			else
			{
				renderer.enabled = false;
			}
        }
        else
        {
            this.fadeBackNow = false;
            this.done = true;
			gameObject.SetActive(false);
			text.SetActive(false);
        }
    }
    
    void FadeBackIn()
    {
        this.fadeBackNow = false;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", this.fadeinTime, "onupdate", "SetAlpha"));	
    }

    void SetAlpha(float AlphaLevel)
    {
        Color pic01color = renderer.material.GetColor("_TintColor");
        pic01color.a = AlphaLevel;
        renderer.material.SetColor("_TintColor", pic01color);
		
		pic01color = text.renderer.material.GetColor("_TintColor");
        pic01color.a = AlphaLevel;
        text.renderer.material.SetColor("_TintColor", pic01color);
    }
}
