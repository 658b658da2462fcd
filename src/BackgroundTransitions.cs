using UnityEngine;
/// <summary>
/// This class is responsible for setting up background fadeins and times.
/// </summary>
public class BackgroundTransitions : MonoBehaviour
{
    /// <summary>
    /// Background object to fade in and out.
    /// </summary>
    public GameObject bgDawn;
    /// <summary>
    /// Background object to fade in and out.
    /// </summary>
    public GameObject bgDay;
    /// <summary>
    /// Background object to fade in and out.
    /// </summary>
    public GameObject bgDusk;
    /// <summary>
    /// Duration of fadein animation.
    /// </summary>
    private float transitionDuration = 20f;
    /// <summary>
    /// Delay in seconds of when transitions should begin.
    /// </summary>
    private float transitionDelay;
    /// <summary>
    /// Boolean of whether to use dawn background.
    /// </summary>
    private bool useDawn;
    /// <summary>
    /// Boolean of whether to use day background.
    /// </summary>
    private bool useDay;
    /// <summary>
    /// Boolean of whether to use dusk background.
    /// </summary>
    private bool useDusk;
    /// <summary>
    /// Number of distinct backgrounds to use.
    /// </summary>
    private int numBackgrounds = 3;
    /// <summary>
    /// Temporary Color variable.
    /// </summary>
    private Color tempMat;
    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start()
    {
        // Order matters: the delay and the flags must be set before the backgrounds are counted,
        // and that count decides which fades start. numBackgrounds is never reset, so this
        // sequence relies on running once per component.
        SetTransitionDelay();
        InitializeBooleans();
        InitializeBackgrounds();
        InitializeTransitions();
    }
    /// <summary>
    /// This function sets the transition delay based on the current level.
    /// </summary>
    private void SetTransitionDelay()
    {
        // Levels 02 to 33 follow delay = 120 + 2 * (n - 2) seconds, so GameLevel10 gives 136.
        // GameLevel01, GameLevel34 and any unlisted scene name start at 0.
        switch (Application.loadedLevelName)
        {
            case "GameLevel01":
                transitionDelay = 0f;
                break;
            case "GameLevel02":
                transitionDelay = 120f;
                break;
            case "GameLevel03":
                transitionDelay = 122f;
                break;
            case "GameLevel04":
                transitionDelay = 124f;
                break;
            case "GameLevel05":
                transitionDelay = 126f;
                break;
            case "GameLevel06":
                transitionDelay = 128f;
                break;
            case "GameLevel07":
                transitionDelay = 130f;
                break;
            case "GameLevel08":
                transitionDelay = 132f;
                break;
            case "GameLevel09":
                transitionDelay = 134f;
                break;
            case "GameLevel10":
                transitionDelay = 136f;
                break;
            case "GameLevel11":
                transitionDelay = 138f;
                break;
            case "GameLevel12":
                transitionDelay = 140f;
                break;
            case "GameLevel13":
                transitionDelay = 142f;
                break;
            case "GameLevel14":
                transitionDelay = 144f;
                break;
            case "GameLevel15":
                transitionDelay = 146f;
                break;
            case "GameLevel16":
                transitionDelay = 148f;
                break;
            case "GameLevel17":
                transitionDelay = 150f;
                break;
            case "GameLevel18":
                transitionDelay = 152f;
                break;
            case "GameLevel19":
                transitionDelay = 154f;
                break;
            case "GameLevel20":
                transitionDelay = 156f;
                break;
            case "GameLevel21":
                transitionDelay = 158f;
                break;
            case "GameLevel22":
                transitionDelay = 160f;
                break;
            case "GameLevel23":
                transitionDelay = 162f;
                break;
            case "GameLevel24":
                transitionDelay = 164f;
                break;
            case "GameLevel25":
                transitionDelay = 166f;
                break;
            case "GameLevel26":
                transitionDelay = 168f;
                break;
            case "GameLevel27":
                transitionDelay = 170f;
                break;
            case "GameLevel28":
                transitionDelay = 172f;
                break;
            case "GameLevel29":
                transitionDelay = 174f;
                break;
            case "GameLevel30":
                transitionDelay = 176f;
                break;
            case "GameLevel31":
                transitionDelay = 178f;
                break;
            case "GameLevel32":
                transitionDelay = 180f;
                break;
            case "GameLevel33":
                transitionDelay = 182f;
                break;
            case "GameLevel34":
                transitionDelay = 0f;
                break;
            default:
                transitionDelay = 0f;
                break;
        }
    }
    /// <summary>
    /// This function initializes the boolean values of whether to turn
    /// certain backgrounds on and off based on the level.
    /// </summary>
    private void InitializeBooleans()
    {
        // Only levels 01 to 03 and 34 get a reduced set. Every other scene name, including unknown
        // ones, uses all three backgrounds.
        switch (Application.loadedLevelName)
        {
            case "GameLevel01":
                //dawn
                useDawn = true;
                useDay = false;
                useDusk = false;
                break;
            case "GameLevel02":
                //dawn to day
                useDawn = true;
                useDay = true;
                useDusk = false;
                break;
            case "GameLevel03":
                //dawn to day
                useDawn = true;
                useDay = true;
                useDusk = false;
                break;
            case "GameLevel34":
                //dusk
                useDusk = true;
                useDawn = false;
                useDay = false;
                break;
            default:
                //dawn to day to dusk
                useDawn = true;
                useDay = true;
                useDusk = true;
                break;
        }
    }
    /// <summary>
    /// This function initializes each background object by turning it on
    /// or off based on boolean values and accounting for the number of
    /// backgrounds left to fade.
    /// </summary>
    private void InitializeBackgrounds()
    {
        // numBackgrounds starts at 3 and loses one for each background switched off.
        // InitializeTransitions branches on the result.
        if (useDawn)
            bgDawn.SetActive(true);
        else
        {
            bgDawn.SetActive(false);
            numBackgrounds--;
        }
        if (useDay)
            bgDay.SetActive(true);
        else
        {
            bgDay.SetActive(false);
            numBackgrounds--;
        }
        if (useDusk)
            bgDusk.SetActive(true);
        else
        {
            bgDusk.SetActive(false);
            numBackgrounds--;
        }
        // If every flag is false, dawn is still shown so the sky is never empty. The count stays
        // at 0, so nothing fades.
        if(numBackgrounds < 1)
            bgDawn.SetActive(true);
    }
    /// <summary>
    /// This function initializes and starts the transition fadeIn values
    /// based on the number of backgrounds left to fade.
    /// </summary>
    private void InitializeTransitions()
    {
        // With all three backgrounds, day fades in over dawn after transitionDelay, and dusk waits
        // another transitionDelay after day finishes. With delay 120 and duration 20, day runs
        // from 120 to 140 and dusk from 260 to 280.
        if(numBackgrounds == 3)
        {
            // Alpha is zeroed before the tween's delay starts, so the overlay stays hidden during
            // the wait.
            SetAlphaDay(0f);
            FadeInBackground(transitionDelay, true);
            SetAlphaDusk(0f);
            float delayTemp = (transitionDelay * 2f) + transitionDuration;
            FadeInBackground(delayTemp, false);
        }
        else if(numBackgrounds == 2)
        {
            // Two backgrounds means exactly one flag is false. Dusk fades if it is used; otherwise
            // day does. With one background (level 34) nothing fades, and the material keeps its
            // own alpha.
            if(useDusk)
            {
                SetAlphaDusk(0f);
                FadeInBackground(transitionDelay, false);
            }
            else
            {   //useDay
                SetAlphaDay(0f);
                FadeInBackground(transitionDelay, true);
            }
        }
        
    }
    /// <summary>
    /// This function Fades a specific object in based on Delay Value after 
    /// whatever the previous fadeIn used to be.
    /// </summary>
    /// <param name="Delay">
    /// Value in seconds after which this fade in should occur.
    /// </param>
    /// <param name="isDay">
    /// boolean value to detertime if fadeIn should apply to day or dawn.
    /// </param>
    private void FadeInBackground(float Delay, bool isDay)
    {
        string whoSetAlpha;
        string whenFinished;
        if (isDay)
        {
            whoSetAlpha = "SetAlphaDay";
            whenFinished = "FadeInFinishedDay";

        }
        else
        {
            whoSetAlpha = "SetAlphaDusk";
            whenFinished = "FadeInFinishedDusk";
        }
        // iTween calls these callbacks by method name string, so renaming SetAlphaDay/Dusk or
        // FadeInFinishedDay/Dusk breaks the fade without a compile error. The tween rises from 0
        // to 0.5, not to 1.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f,
            "time", transitionDuration, "delay", Delay, "onupdate", whoSetAlpha,
            "oncomplete", whenFinished));
    }
    /// <summary>
    /// This function is called after Day fadein is finishes and makes mask 
    /// background inactive to save resources.
    /// </summary>
    private void FadeInFinishedDay()
    {
        // Pins the final alpha at the tween's end value of 0.5 before the dawn layer underneath is
        // hidden.
        SetAlphaDay(0.5f);
        bgDawn.SetActive(false);
    }
    /// <summary>
    /// This function is called after Dusk fadein is finishes and makes mask 
    /// backgrounds inactive to save resources.
    /// </summary>
    private void FadeInFinishedDusk()
    {
        // Once dusk is at full target alpha, the layers below it are hidden.
        SetAlphaDusk(0.5f);
        bgDawn.SetActive(false);
        bgDay.SetActive(false);
    }
    /// <summary>
    /// This function will sets Transparency of day object in FadeIn.
    /// </summary>
    /// <param name="Alpha">
    /// Value between 0 and 1 to set the material's transparency.
    /// </param>
    private void SetAlphaDay(float Alpha)
    {
        // Read-modify-write keeps the tint's RGB and changes only alpha. The shader must expose
        // "_TintColor".
        tempMat = bgDay.renderer.material.GetColor("_TintColor");
        tempMat.a = Alpha;
        bgDay.renderer.material.SetColor("_TintColor", tempMat);
    }
    /// <summary>
    /// This function will set Transparency of Dusk object in FadeIn.
    /// </summary>
    /// <param name="Alpha">
    /// Value between 0 and 1 to set the material's transparency.
    /// </param>
    private void SetAlphaDusk(float Alpha)
    {
        // Same as SetAlphaDay: only alpha changes, and the dusk shader needs "_TintColor".
        tempMat = bgDusk.renderer.material.GetColor("_TintColor");
        tempMat.a = Alpha;
        bgDusk.renderer.material.SetColor("_TintColor", tempMat);
    }
}
