/*
 * Shows a chain of tutorial message panels, each one tied to the running count
 * ManagerValues.numTotalAdded. Update checks a stage only once the previous panel's GameObject is
 * inactive, so the panels appear one after another. Each fade is an iTween.ValueTo tween that
 * calls a SetAlpha method by name with a tint alpha between 0 and 0.5; its oncomplete callback
 * then deactivates the panel. The slide-down and bird-touched events dismiss the first two panels,
 * and the last stage fades the backdrop and switches everything off.
 */
using UnityEngine;

public class TreatMessageBird : MonoBehaviour 
{
    public GameObject visualPlacement;
    public GameObject visualTouchBird;
    public GameObject visualWildlifeReacts;
    public GameObject visualButterfly;
    public GameObject visualLevels;
    public GameObject textBackdrop;

    /// <summary>
    /// Duration in seconds of every fade-in and fade-out tween below.
    /// </summary>
    float fadeTime = 0.5f;

    /// <summary>
    /// Horizontal shift used by Start on narrower screens. Example: with scaleFactor 2 it becomes
    /// -36, moving the whole message left.
    /// </summary>
    float aspectAdjust = -18f;

    bool donePlacement = false;

    /// <summary>
    /// The displayed flags mark a panel as faded in. The done flags stop Update from checking that
    /// stage again once its fade-out has started.
    /// </summary>
    bool displayedTouchBird = false;
    bool doneTouchBird = false;

    bool displayedWildlifeReacts = false;
    bool doneWildlifeReacts = false;

    bool displayedButterfly = false;
    bool doneButterfly = false;

    bool displayedLevels = false;
    bool doneLevels = false;
    

    /// <summary>
    /// OnDisable and OnDestroy both remove these handlers. Removing a handler that is not
    /// subscribed has no effect in C#, so calling it twice does no harm.
    /// </summary>
    void OnEnable()
    {
        ManagerEvents.onSlideDown += SlideDown;
        ManagerEvents.onBirdTouched += BirdTouched;
    }


    void OnDisable()
    {
        UnsubscribeEvent();
    }


    void OnDestroy()
    {
        UnsubscribeEvent();
    }


    void UnsubscribeEvent()
    {
        ManagerEvents.onSlideDown -= SlideDown;
        ManagerEvents.onBirdTouched -= BirdTouched;
    }


    // Use this for initialization
    void Start()
    {
        // The aspect is width over height. A 4:3 screen (1.33) takes this branch and a 16:9 one
        // (1.78) does not. The field is multiplied in place, which works because Start runs once.
        if(Camera.main.aspect < 1.7f)
        {
            aspectAdjust *= ManagerValues.scaleFactor;
            transform.SetPositionX(transform.position.x + aspectAdjust);
            transform.localScale *= 0.93f;
        }
        // Runs after the shift and scale so every panel copies the placement panel's final
        // position.
        UnifyPositionsX();
        // The placement panel and the backdrop keep their authored alpha. Only the four panels
        // that fade in later start invisible.
        InitialAlpha();
    }


    // Update is called once per frame
    void Update ()
    {
        // check each time
        if(!doneTouchBird && !visualPlacement.activeSelf)       // wait until placement is gone
        {
            // The touch-bird panel has no fade-out here. It waits for the bird-touched event
            // instead.
            CheckTouchBird();
        }
        if(!doneWildlifeReacts && !visualTouchBird.activeSelf)       // wait until touch bird is gone
        {
            CheckWildlifeReacts();
        }
        if (!doneButterfly && !visualWildlifeReacts.activeSelf)       // wait until wildlife is gone
        {
            CheckButterfly();
        }
        if(!doneLevels && !visualButterfly.activeSelf)       // wait until butterfly is gone
        {
            CheckLevels();
        }
    }


    void CheckTouchBird()
    {
        // The panel appears only while exactly one treat has been added. If the count has already
        // moved past 1, this stage never shows.
        if(!displayedTouchBird && ManagerValues.numTotalAdded == 1)
        {
            visualTouchBird.SetActive(true);
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaTouchBird"));
            displayedTouchBird = true;
        }
    }


    void CheckWildlifeReacts()
    {
        // if not currently visible
        if(!displayedWildlifeReacts)
        {
            // Shows at count 1 and fades out as soon as the count exceeds 1. doneWildlifeReacts
            // stops further checks, and the butterfly stage waits for DeactivateWildlifeReacts to
            // run.
            if(ManagerValues.numTotalAdded == 1)
            {
                visualWildlifeReacts.SetActive(true);
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaWildlifeReacts"));
                displayedWildlifeReacts = true;
            }
        }
        else        // if currently visible
        {
            if (ManagerValues.numTotalAdded > 1)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaWildlifeReacts", "oncomplete", "DeactivateWildlifeReacts"));
                doneWildlifeReacts = true;
            }
        }
    }


    void CheckButterfly()
    {
        if (!displayedButterfly)
        {
            // Follows the same pattern one step later: it shows at count 2 and fades once the
            // count is above 2.
            if (ManagerValues.numTotalAdded == 2)
            {
                visualButterfly.SetActive(true);
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaButterfly"));
                displayedButterfly = true;
            }
        }
        else
        {
            if (ManagerValues.numTotalAdded > 2)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaButterfly", "oncomplete", "DeactivateButterfly"));
                doneButterfly = true;
            }
        }
    }


    void CheckLevels()
    {
        if (!displayedLevels)
        {
            // This is the final stage: it shows at count 3, and a count above 3 ends the whole
            // sequence.
            if (ManagerValues.numTotalAdded == 3)
            {
                visualLevels.SetActive(true);
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaLevels"));
                displayedLevels = true;
            }
        }
        else
        {
            if (ManagerValues.numTotalAdded > 3)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaLevels", "oncomplete", "DeactivateLevels"));
                // Runs alongside the levels fade. When the backdrop tween completes, DeactivateAll
                // turns off every panel and the backdrop together.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaTextBackdrop", "oncomplete", "DeactivateAll"));
                doneLevels = true;
            }
        }
    }


    void UnifyPositionsX()
    {
        Transform visualPlacementT = visualPlacement.transform;
        Transform visualTouchBirdT = visualTouchBird.transform;
        Transform visualWildlifeReactsT = visualWildlifeReacts.transform;
        Transform visualButterflyT = visualButterfly.transform;
        Transform visualLevelsT = visualLevels.transform;

        // Copies the full world position, y and z included, not only x.
        Vector3 pos = visualPlacementT.position;
        visualLevelsT.position = pos;
        visualButterflyT.position = pos;
        visualWildlifeReactsT.position = pos;
        visualTouchBirdT.position = pos;
    }


    void DeactivatePlacement()
    {
        visualPlacement.SetActive(false);
    }

    void DeactivateTouchBird()
    {
        visualTouchBird.SetActive(false);
    }

    void DeactivateWildlifeReacts()
    {
        visualWildlifeReacts.SetActive(false);
    }

    void DeactivateButterfly()
    {
        visualButterfly.SetActive(false);
    }

    void DeactivateLevels()
    {
        visualLevels.SetActive(false);
    }

    void DeactivateAll()
    {
        visualPlacement.SetActive(false);
        visualTouchBird.SetActive(false);
        visualWildlifeReacts.SetActive(false);
        visualButterfly.SetActive(false);
        visualLevels.SetActive(false);
        textBackdrop.SetActive(false);
    }


    void InitialAlpha()
    {
        SetAlphaTouchBird(0f);
        SetAlphaWildlifeReacts(0f);
        SetAlphaButterfly(0f);
        SetAlphaLevels(0f);
    }


    void SetAlphaPlacement(float Alpha)
    {
        // Changes only the alpha of the shader's _TintColor and keeps its RGB. Reading
        // renderer.material gives this object its own material instance, so other objects sharing
        // the material are not affected.
        Color tempColor = visualPlacement.renderer.material.GetColor("_TintColor");
        tempColor.a = Alpha;
        visualPlacement.renderer.material.SetColor("_TintColor", tempColor);
    }

    void SetAlphaTouchBird(float Alpha)
    {
        Color tempColor = visualTouchBird.renderer.material.GetColor("_TintColor");
        tempColor.a = Alpha;
        visualTouchBird.renderer.material.SetColor("_TintColor", tempColor);
    }

    void SetAlphaWildlifeReacts(float Alpha)
    {
        Color tempColor = visualWildlifeReacts.renderer.material.GetColor("_TintColor");
        tempColor.a = Alpha;
        visualWildlifeReacts.renderer.material.SetColor("_TintColor", tempColor);
    }

    void SetAlphaButterfly(float Alpha)
    {
        Color tempColor = visualButterfly.renderer.material.GetColor("_TintColor");
        tempColor.a = Alpha;
        visualButterfly.renderer.material.SetColor("_TintColor", tempColor);
    }

    void SetAlphaLevels(float Alpha)
    {
        Color tempColor = visualLevels.renderer.material.GetColor("_TintColor");
        tempColor.a = Alpha;
        visualLevels.renderer.material.SetColor("_TintColor", tempColor);
    }

    void SetAlphaTextBackdrop(float Alpha)
    {
        Color tempColor = textBackdrop.renderer.material.GetColor("_TintColor");
        tempColor.a = Alpha;
        textBackdrop.renderer.material.SetColor("_TintColor", tempColor);
    }


    void SlideDown()
    {
        // The check stops slide events that arrive after DeactivatePlacement has run from starting
        // another fade.
        if(visualPlacement.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaPlacement", "oncomplete", "DeactivatePlacement"));
            donePlacement = true;
        }
    }


    // called by the event when the button is touched
    private void BirdTouched()
    {
        // Setting doneTouchBird stops Update from showing this panel again. Once the fade's
        // oncomplete deactivates it, the wildlife stage can begin.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaTouchBird", "oncomplete", "DeactivateTouchBird"));
        doneTouchBird = true;
    }
}
