/*
 * Swaps the perched bird for an animated flight sprite that flies out along a random four-point
 * path, pauses, flies back in reverse along a fresh path and lands. A flight starts from an idle
 * timer, from a hover or touch, or from a plant's death. Update drives all of it: it waits for
 * done, records the perch position once, counts the idle and ready timers, checks for death, and
 * calls FlightAnim only while the game is not paused. After a death the bird deactivates itself at
 * the end of its next outbound leg. While flying it sends BirdFlyingBy to nest, butterfly and bee
 * hive colliders it passes.
 */
using UnityEngine;

public class TreatBirdAttach : TreatAttach
{
    public GameObject meshContainer;
    public GameObject visualFlight;
    public GameObject visualGhost;

    //These are all the images in the flight animation.
    public Texture[] flightAnimFrames;
    /// <summary>
    /// Time since the last texture change. It is reset to zero rather than reduced, so leftover
    /// time is dropped.
    /// </summary>
    private float flightAnimFrameTimer;
    //Animation frame length.
    private float flightAnimFPS = 75;
    /// <summary>
    /// Set in Start to 1 / 75, about 0.0133 s per frame.
    /// </summary>
    private float flightAnimFrameLength;
    private int flightAnimNumberFrames;
    private int flightAnimCurrentFrame;

    //Random chance to fly by.
    private float flightTimer;
    /// <summary>
    /// The first wait is drawn from 8 to 12 s in Start. After each idle flight a new wait is drawn
    /// from 12 to 18 s.
    /// </summary>
    private float flightWait;
    //The min and max wait between flying.
    private float flightWaitMin = 12;
    private float flightWaitMax = 18;
    private float flightWaitMinStart = 8;
    private float flightWaitMaxStart = 12;

    /// <summary>
    /// True from path generation until landing. It blocks new triggers and picks which sprites are
    /// shown.
    /// </summary>
    private bool flying;
    /// <summary>
    /// Chosen by a coin flip. When false, every path offset is mirrored on X.
    /// </summary>
    private bool flyingRightofTree;

    //The delay between flight paths.
    private bool flyingOut = true;
    /// <summary>
    /// Set when the outbound leg ends. PutOnPath is not called while it is set, so the mesh holds
    /// its last placed position.
    /// </summary>
    private bool flyingPause;
    private float flyingPauseWait = 2.5f;
    private float flyingPauseTimer;
    private float flyingPauseVariationRange = 1.5f;
    /// <summary>
    /// Redrawn in ±1.5 after each pause, so a pause lasts from 1.0 to 4.0 s.
    /// </summary>
    private float flyingPauseVariation;

    //The flight path.
    private int pointCount = 2;
    /// <summary>
    /// Set to Screen.width in Start and added directly to the world position as the leg's
    /// horizontal reach.
    /// </summary>
    private float pathLength;
    /// <summary>
    /// Set to 15% of pathLength, e.g. a width of 1000 gives ±150 on the middle points.
    /// </summary>
    private float pointDeviation;

    //The speed of the flight.
    private float pathTime = 2.8f;
    /// <summary>
    /// Each leg lasts 2.8 ± 0.5 s, so between 2.3 and 3.3 s.
    /// </summary>
    private float pathTimeVariationRange = .5f;
    private float pathTimer;
    private float pathTimeVariation;
    //Rotation towards or away from the center.
    private float pathRotationDeviationUp = 25;
    /// <summary>
    /// The tilt is drawn from -10 to +25 degrees about Z. Mirroring keeps Y, so a positive tilt
    /// raises the far end on either side.
    /// </summary>
    private float pathRotationDeviationDown = 10;

    private Vector3 startPosition;
    private Vector3 endPosition;
    /// <summary>
    /// Holds pointCount + 2 points: the perch, the middle points, and the far end.
    /// </summary>
    private Vector3[] path;

    //Prevents bird behavior when the tree is on the start screen.
    private float doneWait = .5f;
    private float doneTimer;
    private bool mouseReady;
    /// <summary>
    /// Lets the perch be captured on the first done frame, after the treat has finished animating
    /// in.
    /// </summary>
    private bool startPositionSet;

    public string soundClip;

    /// <summary>
    /// Makes the death reversal of a return leg happen only once.
    /// </summary>
    private bool deathFlipped = false;

    //Tutorial.
    private bool showTut06;

    /// <summary>
    /// The original local scales are cached so each flip sets a sign from them instead of
    /// compounding earlier flips.
    /// </summary>
    private Vector3 visualFlightScale;
    private Vector3 visualGhostScale;
    private Vector3 visualScale;

    protected override void OnEnable ()
    {
        base.OnEnable ();
        // Paired with UnsubscribeEvent, which removes the same handler.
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

        // The first flight uses the shorter start range, so it comes sooner than later ones.
        flightWait = Random.Range(flightWaitMinStart, flightWaitMaxStart);
        flyingPauseVariation = Random.Range(-flyingPauseVariationRange, flyingPauseVariationRange);
        pathLength = Screen.width;
        pointDeviation = pathLength * .15f;

        visualFlight.renderer.enabled = false;
        visualGhost.renderer.enabled = false;

        visualFlightScale = visualFlight.transform.localScale;
        visualGhostScale = visualGhost.transform.localScale;
        visualScale = visual.transform.localScale;

        flightAnimFrameLength = 1 / flightAnimFPS;
        flightAnimNumberFrames = flightAnimFrames.Length;

        //Mobile interactions can be ready earlier because we removed the need for a mouse enter event.
        //This improves the tutorial interactions because the player will not have to mouse somewhere to go to the next screen.
        if(ManagerValues.showTut06 && !useMobile)
        {
            // Desktop players get a one second delay during tutorial 06 instead of half a second.
            doneWait = 1f;
        }

        //We have to scale the ghost in since it doesn't flip with the group.
        if(flipped)
        {
            visualGhost.transform.localScale = new Vector3(-visualGhostScale.x, visualGhostScale.y, visualGhostScale.z);
        }

        // A local copy, so the touch handler clears the shared flag and raises the tutorial event
        // only once.
        showTut06 = ManagerValues.showTut06;
    }

    public override void Update ()
    {
        base.Update ();

        if(done)
        {
            if(!startPositionSet)
            {
                // Every path starts here and the return leg ends here, so the bird lands where it
                // perched.
                startPosition = transform.position;
                startPositionSet = true;
            }
            if(!ManagerValues.gamePaused && !flying)
            {
                IdleFlightTrigger();
            }
            if (!mouseReady && !ManagerValues.gamePaused)
            {
                doneTimer += Time.deltaTime;
                if(doneTimer >= doneWait)
                {
                    mouseReady = true;
                }
            }

            // Runs on every done frame, even while paused.
            DeathFlightTrigger();
            if(flying)
            {
                //Controls the visual on/off.
                visualFlight.renderer.enabled = true;
                if(!ManagerValues.aPlantDied)
                {
                    // The ghost appears only while no plant has died.
                    visualGhost.renderer.enabled = true;
                }

                visual.renderer.enabled = false;

                //Timer for flight.
                if(!ManagerValues.gamePaused)
                {
                    // The leg and pause timers only advance inside FlightAnim, so pausing the game
                    // freezes the flight.
                    FlightAnim();
                }
            }
            else
            {
                visualFlight.renderer.enabled = false;
                visualGhost.renderer.enabled = false;

                visual.renderer.enabled = true;
            }
        }
    }

    private void IdleFlightTrigger()
    {
        flightTimer += Time.deltaTime;
        if(flightTimer > flightWait)
        {
            DirectionRandomizer();
            GenerateRandomPath();

            flying = true;
            flightTimer = 0;
            flightWait = Random.Range(flightWaitMin, flightWaitMax);
        }
    }

    private void GenerateRandomPath()
    {
        path = new Vector3[pointCount + 2];

        //Set the first point.
        path[0] = startPosition;

        //Set the rest of the points.
        float pointSeperation = pathLength / (pointCount + 1);
        // One tilt is shared by every point, so the path turns as a whole around the perch.
        float rotation = Random.Range(-pathRotationDeviationDown, pathRotationDeviationUp);
        Quaternion rotate;
        rotate = Quaternion.Euler(0, 0, rotation);

        //Set the last point.
        path[pointCount + 1] = new Vector3(pathLength, 0, 0);
        // With pathLength 1000 and a tilt of 25 degrees, the end point is about (906, 423) from
        // the perch.
        path[pointCount + 1] = rotate * path[pointCount + 1];
        if(!flyingRightofTree)
        {
            path[pointCount + 1] = new Vector3(-path[pointCount + 1].x, path[pointCount + 1].y, path[pointCount + 1].z);
        }
        path[pointCount + 1] = path[pointCount + 1] + startPosition;

        //Set the middle points.
        for(int i = 1; i < pointCount + 1; i++)
        {
            // The middle points sit at 1/3 and 2/3 of the length (about 333 and 667 for 1000),
            // each with its own vertical jitter.
            float deviation = Random.Range(-pointDeviation, pointDeviation);
            float x = (pointSeperation) * i;
            path[i] = new Vector3(x, deviation, 0);
            path[i] = rotate * path[i];

            if(!flyingRightofTree)
            {
                path[i] = new Vector3(-path[i].x, path[i].y, path[i].z);
            }
            path[i] = path[i] + startPosition;
        }

        //Determine path speed.
        pathTimeVariation = Random.Range(-pathTimeVariationRange, pathTimeVariationRange);
    }

    private void FlightAnim()
    {
        pathTimer += Time.deltaTime;
        if(!flyingPause)
        {
            // The leg ends when the timer reaches this leg's duration.
            if(pathTimer >= pathTime + pathTimeVariation)
            {
                //Pause after the flight out.
                if(flyingOut)
                {
                    flyingPause = true;
                    flyingOut = false;

                    //Die on the next flight out.
                    if(ManagerValues.aPlantDied)
                    {
                        // A bird that leaves after a death is deactivated at the far end and never
                        // returns.
                        gameObject.SetActive(false);
                    }
                }
                //Land after the flight in.
                else
                {
                    //Reset initial
                    meshContainer.transform.localPosition = new Vector3(0, 0, 0);

                    //Reset visual orientation. The visual ghost must be flipped because it's not part of the flipping group.
                    if(path[pointCount + 1].x < path[0].x)
                    {
                        // The landing facing follows which side the path went. The visual sits in
                        // the flipping group, so a flipped tree inverts its sign. The ghost does
                        // not flip with the group, so it is set directly.
                        visualGhost.transform.localScale = new Vector3(-visualGhostScale.x, visualGhostScale.y, visualGhostScale.z);
                        if(flipped)
                        {
                            visual.transform.localScale = new Vector3(visualScale.x, visualScale.y, visualScale.z);
                        }
                        else
                        {
                            visual.transform.localScale = new Vector3(-visualScale.x, visualScale.y, visualScale.z);
                        }
                    }
                    else
                    {
                        visualGhost.transform.localScale = new Vector3(visualGhostScale.x, visualGhostScale.y, visualGhostScale.z);
                        if(flipped)
                        {
                            visual.transform.localScale = new Vector3(-visualScale.x, visualScale.y, visualScale.z);
                        }
                        else
                        {
                            visual.transform.localScale = new Vector3(visualScale.x, visualScale.y, visualScale.z);
                        }
                    }

                    flying = false;
                    flyingOut = true;
                    // Landing clears the leg timer so the next flight starts at zero.
                    pathTimer = 0;
                }
            }
            else
            {
                //Flip the visualFlight depending on the direction.
                if((flyingOut && path[pointCount + 1].x > path[0].x) || (!flyingOut && path[pointCount + 1].x < path[0].x))
                {
                    // The flight sprite is mirrored when it moves right: outbound to a right-hand
                    // end, or back from a left-hand end.
                    visualFlight.transform.localScale = new Vector3(-visualFlightScale.x, visualFlightScale.y, visualFlightScale.z);
                }
                else
                {
                    visualFlight.transform.localScale = new Vector3(visualFlightScale.x, visualFlightScale.y, visualFlightScale.z);
                }

                // The fraction of the leg done, e.g. a 3 s leg at 1.5 s gives 0.5.
                float pathValue = pathTimer / (pathTime + pathTimeVariation);

                //Death animation.
                if(!flyingOut && !deathFlipped && ManagerValues.aPlantDied)
                {
                    // This reverses a return leg into an outbound one at the same spot. For a 3 s
                    // leg at 1 s, the return value is 1 - 1/3 = 0.667. The timer becomes 2, and
                    // 2/3 outbound is the same 0.667.
                    pathTimer = (pathTime + pathTimeVariation) - pathTimer;
                    pathValue = pathTimer / (pathTime + pathTimeVariation);
                    flyingOut = true;
                    deathFlipped = true;
                }

                visualFlight.renderer.material.mainTexture = flightAnimFrames[flightAnimCurrentFrame];
                flightAnimFrameTimer += Time.deltaTime;
                if(flightAnimFrameTimer >= flightAnimFrameLength)
                {
                    // One frame step per check, so a very long delta time still advances only one
                    // frame.
                    flightAnimCurrentFrame++;
                    flightAnimFrameTimer = 0;
                }

                //Loop the animation.
                if(flightAnimCurrentFrame >= flightAnimNumberFrames)
                {
                    flightAnimCurrentFrame = 0;
                }

                if(!flyingOut)
                {
                    // The return leg runs the path backward from the far end to the perch.
                    pathValue = 1 - pathValue;
                }

                // iTween places the mesh container at this fraction along the curve through the
                // path points.
                iTween.PutOnPath(meshContainer, path, pathValue);
            }
        }
        else
        {
            flyingPauseTimer += Time.deltaTime;
            if(flyingPauseTimer >= flyingPauseWait + flyingPauseVariation)
            {
                flyingPause = false;
                flyingPauseTimer = 0;
                // The next pause gets a fresh variation.
                flyingPauseVariation = Random.Range(-flyingPauseVariationRange, flyingPauseVariationRange);

                // DirectionRandomizer is not called here, so the return path stays on the same
                // side with a new tilt and jitter.
                GenerateRandomPath();
                flyingOut = false;
                pathTimer = 0;
            }
        }
    }

    private void On_TouchDown (Gesture gesture)
    {
        if(useMobile && mouseReady && !flying && !ManagerValues.gamePaused && !ManagerValues.aPlantDied)
        {
            //Circle collider distance check.
            Vector2 a = new Vector2(transform.position.x, transform.position.y);
            Vector3 touchWorldPosition = gesture.GetTouchToWordlPoint(0,false);
            Vector2 b = new Vector2 (touchWorldPosition.x, touchWorldPosition.y);
            // This distance check in X and Y only stands in for a click on the collider.
            float distance = Mathf.Abs(Vector2.Distance (a, b));

            if(distance <= sphereCol.radius)
            {
                //TRIGGER 06: TUT - BIRD CLICK
                FlightInitializer();
                if(showTut06)
                {
                    // Clears both the local and the shared flag before raising the tutorial event.
                    showTut06 = ManagerValues.showTut06 = false;
                    ManagerEvents.BirdTouched();
                }
            }
        }
    }

    private void OnMouseEnter ()
    {
        // OnMouseOver fires every frame while the pointer hovers. The flying guard stops it from
        // restarting a flight each frame.
        if(!useMobile && mouseReady && !ManagerValues.gamePaused && !flying && !ManagerValues.branchSelected)
        {
            FlightInitializer ();
        }
    }

    private void OnMouseOver ()
    {
        if(!useMobile && mouseReady && !ManagerValues.gamePaused && !flying && !ManagerValues.branchSelected)
        {
            FlightInitializer();
        }
    }

    //Separating the flybys.
    private void FlightInitializer()
    {
        // Unlike the idle trigger, this does not draw a new flightWait. It only restarts the idle
        // count and plays the sound unless muted.
        DirectionRandomizer();
        GenerateRandomPath();

        flying = true;
        flightTimer = 0;

        if(!ManagerValues.soundsMuted)
        {
            AudioController.Play(soundClip);
        }
    }

    private void DeathFlightTrigger()
    {
        // After a death, an attached idle bird takes one more flight. FlightAnim then deactivates
        // it.
        if(attached && !flying && ManagerValues.aPlantDied)
        {
            DirectionRandomizer();
            GenerateRandomPath();

            flying = true;
            flightTimer = 0;
        }
    }

    private void DirectionRandomizer()
    {
        // Gives about even odds of flying to either side.
        if(Random.Range(0f, 1f) > .5f)
        {
            flyingRightofTree = true;
        }
        else
        {
            flyingRightofTree = false;
        }
    }

    private void OnTriggerEnter (Collider other)
    {
        if(flying && !ManagerValues.aPlantDied)
        {
            //Start other treats.
            if(other.gameObject.CompareTag("Nest") || other.gameObject.CompareTag("Butterfly") || other.gameObject.CompareTag("BeeHive"))
            {
                // The bee hive's BirdFlyingBy, for one, excites its bees when it is ready, not
                // already excited, unpaused and no plant has died.
                other.gameObject.SendMessage("BirdFlyingBy");
            }
        }
    }
}
