using UnityEngine;
using System.Collections;

/// <summary>
/// Bees circle the hive entrance on sine paths, drift out once the treat is done, speed up and buzz
/// for a while when touched, hovered or passed by a bird, and fade back in and stay inactive after
/// a plant dies.
/// </summary>
public class TreatBeeHiveAttach : TreatAttach
{
    public GameObject[] visualBees;
    public Transform hiveEntrance;
    //This is the distance from the entrance where the bees will start.
    private float beeStartRange = 30;
    private AudioObject beesBuzzing;
    //This affects the alpha and decay of each bee.
    private float beeAlpha = .5f;
    private float excitedTimer;
    //How long to be excited for.
    private float excitedWait = 5;
    private int beeArrayLength;
    private bool beesExcited = false;
    //This is to check if the bees were started by a bird or a mouse hover.
    private bool startedByBird = false;

    private float buzzVolumeMax;
    private float buzzVolumePrev;
    private float buzzFadeRate = .1f;
    private float[] flightRange;
    private float flightRangeNominal = 40;
    //The plus or minus from the nominal.
    private float flightRangeVariation = 20;
    private float flightRangeMultiplier = 0;
    private float flightRangeChangeRate = .2f;
    private float[] startX;
    private float[] startY;
    private float percentageToStart;
    private float[] angleX;
    private float[] angleY;
    //The speeds of all the bees on their X and Y.
    private float speedXNominal = 3.3f;
    private float speedYNominal = 2;
    private float speedVariation = .5f;
    //The speeds are multiplied by a factor that will be higher when excited.
    private float speedMultiplier = 1;
    private float speedMultiplierMax = 3;
    private float[] speedX;
    private float[] speedY;
    private float[] sineX;
    private float[] sineY;
    private float sin;
    private float radians;
    private bool moveIn;
    private bool moveOut = true;
    private bool inactive = false;
    //The speed of moving in and out.
    private float inOutSpeed = 10;

    //This prevents the hive from triggering the bees before it is done animating.
    private float doneWait = .5f;
    private float doneTimer;
    private bool mouseReady;

    protected override void OnEnable ()
    {
        base.OnEnable ();
        EasyTouch.On_TouchDown += new EasyTouch.TouchDownHandler (On_TouchDown);
    }

    protected override void UnsubscribeEvent ()
    {
        base.UnsubscribeEvent ();
        EasyTouch.On_TouchDown -= new EasyTouch.TouchDownHandler (On_TouchDown);
    }

    public override void Start ()
    {
        base.Start ();

        // All per-bee arrays share this length, so visualBees must not change size after Start or
        // the indexed loops run past the end.
        beeArrayLength = visualBees.Length;
        flightRange = new float[beeArrayLength];
        startX = new float[beeArrayLength];
        startY = new float[beeArrayLength];
        angleX = new float[beeArrayLength];
        angleY = new float[beeArrayLength];
        speedX = new float[beeArrayLength];
        speedY = new float[beeArrayLength];
        sineX = new float[beeArrayLength];
        sineY = new float[beeArrayLength];

        // Pixel-based distances and speeds are scaled once here, so Start must run only once per
        // instance or they compound.
        beeStartRange *= scaleFactor;
        inOutSpeed *= scaleFactor;

        for(int i = 0; i < beeArrayLength; i++)
        {
            // The integer overload of Random.Range is used, so starting angles are whole numbers
            // from -90 to 89.
            angleX[i] = Random.Range(-90, 90);
            angleY[i] = Random.Range(-90, 90);
            speedX[i] = speedXNominal + Random.Range(0f, speedVariation);
            speedY[i] = speedYNominal + Random.Range(0f, speedVariation);
            // For example, with variation 20 and scaleFactor 1, each bee's range falls between 20
            // and 60.
            flightRange[i] = (flightRangeNominal + Random.Range(-flightRangeVariation, flightRangeVariation)) * scaleFactor;

            //Alpha control.
            Color tempColor = visualBees[i].renderer.material.GetColor("_TintColor");
            // Bees start invisible and hidden until Attach shows them.
            tempColor.a = 0;
            visualBees[i].renderer.material.SetColor ("_TintColor", tempColor);

            visualBees[i].renderer.enabled = false;
        }
    }

    public override void FlipManually ()
    {
        base.FlipManually ();

        //Flip the hive entrance.
        hiveEntrance.localPosition = new Vector3(-hiveEntrance.localPosition.x, hiveEntrance.localPosition.y, hiveEntrance.localPosition.z);
    }

    public override void Update ()
    {
        base.Update ();

        SoundControls ();

        if(done && !inactive && !ManagerValues.gamePaused)
        {
            // The gamePaused test repeats the outer condition and so never fails here.
            if (!mouseReady && !ManagerValues.gamePaused)
            {
                doneTimer += Time.deltaTime;
                if(doneTimer >= doneWait)
                {
                    mouseReady = true;
                }
            }
            // Bees are only driven once done, so they stay put during the hive's own animation and
            // freeze while paused.
            BeesBehavior();

            //Trigger the bees to move in on death.
            if(attached && ManagerValues.aPlantDied)
            {
                // Only an attached hive withdraws; moveIn takes effect only after moveOut has
                // finished, since BeesBehavior checks moveOut first.
                moveIn = true;
            }
        }
    }

    //Separating the sound controls out of the update.
    private void SoundControls()
    {
        //Sound Controller.
        if(beesBuzzing)
        {
            bool isPaused = beesBuzzing.IsPaused();

            // Pause state follows the global pause flag on every frame, in either direction.
            if(!isPaused && ManagerValues.gamePaused)
            {
                beesBuzzing.Pause();
            }
            if(isPaused && !ManagerValues.gamePaused)
            {
                beesBuzzing.Unpause();
            }

            bool isPlaying = beesBuzzing.IsPlaying();

            if(isPlaying)
            {
                // A muted game or a volume faded below 0.05 stops the clip, so a nearly silent
                // clip is not kept playing.
                if(ManagerValues.soundsMuted || beesBuzzing.volume < .05f)
                {
                    beesBuzzing.Stop();
                }
            }
        }

        //Play sound if in excited mode and if the sound isn't playing.
        else if (beesExcited && excitedTimer < excitedWait && !ManagerValues.soundsMuted)
        {
            // This restarts the buzz when excitement is still running but no clip is held, for
            // example after unmuting mid-excitement.
            beesBuzzing = AudioController.Play("BeesBuzzing");
        }
    }

    public override void SetGroupAlpha (float AlphaLevel)
    {
        alphaLevel = AlphaLevel;
        // Once the tree is finished the hive keeps its last alpha, though alphaLevel is still
        // recorded.
        if(!ManagerValues.treeFinished)
        {
            Color tempColor = visual.renderer.material.GetColor("_TintColor");
            tempColor.a = AlphaLevel;
            visual.renderer.material.SetColor("_TintColor", tempColor);

            tempColor = outline.renderer.material.GetColor("_TintColor");
            tempColor.a = AlphaLevel;
            outline.renderer.material.SetColor("_TintColor", tempColor);
        }
    }

    public override void Attach ()
    {
        //Set starting values for the bees here.
        for(int i = 0; i < beeArrayLength; i++)
        {
            //Enable bee visual.
            visualBees[i].renderer.enabled = true;

            //Set the start position.
            startX[i] = transform.position.x + Random.Range(-beeStartRange, beeStartRange) - hiveEntrance.position.x;
            startY[i] = transform.position.y + Random.Range(-beeStartRange, beeStartRange) - hiveEntrance.position.y;

            //Set the bee alphas.
            Color tempColor = visualBees[i].renderer.material.GetColor("_TintColor");
            tempColor.a = .6f;
            visualBees[i].renderer.material.SetColor ("_TintColor", tempColor);
        }
        // Bee values are set before the base Attach runs.
        base.Attach ();
    }

    private void On_TouchDown (Gesture gesture)
    {
        if(useMobile && mouseReady && !ManagerValues.gamePaused)
        {
            //Circle collider distance check.
            Vector2 a = new Vector2(transform.position.x, transform.position.y);
            Vector3 touchWorldPosition = gesture.GetTouchToWordlPoint(0,false);
            Vector2 b = new Vector2 (touchWorldPosition.x, touchWorldPosition.y);
            // The touch is tested against the collider radius in 2D, ignoring z, so depth never
            // blocks a touch.
            float distance = Mathf.Abs(Vector2.Distance (a, b));

            if(distance <= sphereCol.radius)
            {
                mouseIsOver = true;

                if(!beesExcited && !ManagerValues.aPlantDied)
                {
                    StartBees();
                }

                // Every touch inside the radius resets the excitement timer, so repeated taps keep
                // the bees excited.
                StartCoroutine("ResetTimerAndMouseover");
            }
        }
    }

    IEnumerator ResetTimerAndMouseover()
    {
        // Each call restarts the 5 second excited window, and mouseIsOver is cleared 0.2 s later
        // unless another hover or touch sets it again.
        excitedTimer = 0;
        yield return new WaitForSeconds (.2f);
        mouseIsOver = false;
    }

    private void OnMouseEnter ()
    {
        if(!useMobile && mouseReady && !beesExcited && !ManagerValues.gamePaused && !ManagerValues.aPlantDied && !ManagerValues.branchSelected)
        {
            StartBees ();
        }
    }

    private void OnMouseOver ()
    {
        if(!useMobile)
        {
            if (mouseReady)
            {
                mouseIsOver = true;
                if(mouseReady && !beesExcited && !ManagerValues.gamePaused && !ManagerValues.aPlantDied && !ManagerValues.branchSelected)
                {
                    StartBees();
                }
            }
            // This runs every hover frame, so the timer stays at zero and mouseIsOver stays true
            // while the pointer is over the hive.
            StartCoroutine("ResetTimerAndMouseover");
        }
    }

    private void BeesBehavior()
    {
        //X and Y movement.
        //The bees should not move independently on their X and Y.
        for(int i = 0; i < beeArrayLength; i++)
        {
            // The values all bees share (range, start percentage, alpha, excitement, speed and
            // volume) advance once a frame, with the first bee.
            float frameStep = i == 0 ? Time.deltaTime : 0f;
            //Move out.
            if(moveOut)
            {
                // At 0.2 per second, the range reaches full size in 5 s.
                flightRangeMultiplier += flightRangeChangeRate * frameStep;

                //Set the flight range and stop the movement out.
                if(flightRangeMultiplier >= 1)
                {
                    flightRangeMultiplier = 1;
                    moveOut = false;
                }
                //Change the percentage of the range.
                percentageToStart += .02f * frameStep;
                if(percentageToStart > 1)
                {
                    percentageToStart = 1;
                }
            }
            //Move in and decrease the alpha.
            else if (moveIn)
            {
                flightRangeMultiplier -= flightRangeChangeRate * frameStep;

                //Stop moving In and show inactive.
                if(flightRangeMultiplier <= 0)
                {
                    flightRangeMultiplier = 0;
                    moveIn = false;
                    inactive = true;

                    // All bees are hidden at once when the range reaches zero, whatever their own
                    // alpha is.
                    for(int j = 0; j < beeArrayLength; j++)
                    {
                        visualBees[j].renderer.enabled = false;
                    }
                }
                //Change the percentage of the range.
                percentageToStart -= .02f * frameStep;
                if(percentageToStart < 0)
                {
                    percentageToStart = 0;
                }

                //Change the alpha if still visible.
                if(visualBees[i].renderer.enabled)
                {
                    Color tempColor = visualBees[i].renderer.material.GetColor("_TintColor");
                    // beeAlpha is a single shared value, lowered once a frame for all bees.
                    beeAlpha -= .1f * frameStep;
                    if(beeAlpha <= 0)
                    {
                        visualBees[i].renderer.enabled = false;
                    }
                    else
                    {
                        tempColor.a = beeAlpha;
                        visualBees[i].renderer.material.SetColor("_TintColor", tempColor);
                    }
                }
            }

            //Control the speedMultiplier and the sound.
            if(beesExcited)
            {
                excitedTimer += frameStep;
                //Speed increase while in excited mode.
                if(excitedTimer < excitedWait)
                {
                    //Volume fade in
                    if(beesBuzzing && beesBuzzing.volume < buzzVolumeMax)
                    {
                        // The buzz fades in at twice the fade-out rate, capped by the clip's
                        // volume at start.
                        beesBuzzing.volume += buzzFadeRate * 2 * frameStep;
                    }
                    //Speed increase
                    if(speedMultiplier < speedMultiplierMax)
                    {
                        speedMultiplier += 2 * frameStep;
                    }
                }
                //Out of excited mode and the mouse is no longer over the hive.
                else if (!mouseIsOver && speedMultiplier > 1)
                {
                    //Volume fade out
                    if(beesBuzzing)
                    {
                        beesBuzzing.volume -= buzzFadeRate * frameStep;
                        if(beesBuzzing.volume < 0)
                        {
                            beesBuzzing.volume = 0;
                        }
                    }

                    // Speed eases back toward 1, and reaching it ends excitement and stops the
                    // buzz.
                    speedMultiplier -= .2f * frameStep;

                    //Stop the bees.
                    if(speedMultiplier <= 1)
                    {
                        speedMultiplier = 1;
                        excitedTimer = 0;
                        beesExcited = false;

                        if(beesBuzzing)
                        {
                            beesBuzzing.Stop();
                        }
                    }
                }
            }

            // angleX and angleY hold radians, so with speed 3.3 one full cycle of about 6.28 takes
            // roughly 1.9 s at base speed.
            sineX[i] = sinRadians(angleX[i]);
            sineY[i] = sinRadians(angleY[i]);
            // Position is the entrance plus the scaled start offset plus a sine swing scaled by
            // the current range; z is left unchanged.
            visualBees[i].transform.position = new Vector3 (hiveEntrance.position.x + startX[i] * percentageToStart + sineX[i] * (flightRange[i] * flightRangeMultiplier), hiveEntrance.position.y + startY[i] * percentageToStart + sineY[i] * (flightRange[i] * flightRangeMultiplier), visualBees[i].transform.position.z);
            angleX[i] += speedX[i] * speedMultiplier * Time.deltaTime;
            angleY[i] += speedY[i] * speedMultiplier * Time.deltaTime;
        }
    }

    private float sinRadians(float Radians)
    {
        // The result is kept in fields instead of locals, so this method is not reentrant.
        sin = 0;
        radians = Radians;

        // The input is wrapped into -PI..PI first, because the parabola only fits sine on that
        // interval; large inputs loop many times.
        while(radians < -Mathf.PI)
        {
            radians += 2 * Mathf.PI;
        }

        while(radians > Mathf.PI)
        {
            radians = radians - (2 * Mathf.PI);
        }

        if(radians < 0)
        {
            // This is a parabola fit to sine with a 0.225 correction pass. For example, an input
            // of PI/2 gives about 1.0.
            sin = (1.27323954f * radians) + .405284735f * radians * radians;

            if(sin < 0)
            {
                sin = .225f * (sin * -sin - sin) + sin;
            }
            else
            {
                sin = .225f * (sin * sin - sin) + sin;
            }
        }
        else
        {
            sin = (1.27323954f * radians) - .405284735f * radians * radians;

            if(sin < 0)
            {
                sin = .225f * (sin * -sin - sin) + sin;
            }
            else
            {
                sin = .225f * (sin * sin - sin) + sin;
            }
        }

        return sin;
    }

    private void StartBees(bool silent = false)
    {
        excitedTimer = 0;
        beesExcited = true;
        if(!silent && !ManagerValues.soundsMuted)
        {
            // With the default false the buzz plays, unless sound is muted.
            beesBuzzing = AudioController.Play("BeesBuzzing");
            // The clip's starting volume becomes the fade-in ceiling.
            buzzVolumeMax = beesBuzzing.volume;
        }
    }

    public void BirdFlyingBy()
    {
        // Neighbouring birds call this through SendMessage from their trigger.
        if(mouseReady && !beesExcited && !ManagerValues.gamePaused  && !ManagerValues.aPlantDied)
        {
            StartBees();
        }
    }
}
