using UnityEngine;

// This script handles the behavior of butterflies that get placed by the player

public class TreatButterflyAttach : TreatAttach
{
    public Texture idleFrame;                            // the idle frame
    public Texture[] flightAnimFrames;                   // array of all flight frames

    float flightAnimFPS = 60.0f;                                // FPS setting for flight animation
    float flightAnimFrameTimer;                                 // keeps track of time since last fram change
    float flightAnimFrameLength;                                // duration of each flight frame
    int flightAnimNumberFrames;                                 // stores number of flight frames
    int flightAnimCurrentFrame;                                 // state variable that keeps track of the current flight frame

    float idleTimer;                                            // keeps track of time since last idle event
    float idleWait;                                             // how long to wait before triggering idle
    float idleWaitMin = 3.0f;                                   // minimum random range to wait for idle
    float idleWaitMax = 6.0f;                                   // max random range to wait for idle
    float idleWaitMinStart = 2.0f;                              // special idle wait values for the initial idle after placement
    float idleWaitMaxStart = 4.0f;

    float flightTimer;                                          // keeps track of time since last flight event
    float flightWait;                                           // how long to wait until the next flight event   
    float flightWaitMin = 12.0f;                                // minimum random range to wait for flight event
    float flightWaitMax = 18.0f;                                // max random range to wait for flight event
    float flightWaitMinStart = 8.0f;                            // special flight wait values for the initial flight after placement
    float flightWaitMaxStart = 12.0f;

    bool flying = false;                                        // if true, the butterfly is flying around

    float pathStep = 100;                                       // determines how far apart the waypoints will be                                 
    int pointCount;                                             // total number of waypoints in the path
    float pointDeviation = 60.0f;                               // determines maximum deviation of the waypoints from the straight line
    float pathLength;                                           // total length of the path
    float pathTimer;                                            // track the time of the current flight path
    float pathRate = 0.5f;                                      // specifies the level of speed during the flight
    float pathTime;                                             // variable that stores the base duration of the path
    float pathTimeVariation;                                    // how much to randomly shave off or add to the path
    float pathTimeVariationRange = 0.2f;                        // specifies the range for the calculation above
    float pathRotationDeviationUp = 25.0f;                      // max upwards rotation of the path
    float pathRotationDeviationDown = 10.0f;                    // max downwards rotation of the path
    int targetMemberPrev = -1;                                  // stores the index of the currently visited flower
    float pathPrevX;                                            // stores the x position from previous frame to determine direction
    bool facingRight = true;                                    // which way is the visual facing

    bool flappingDown = true;                                   // state variable to control which part of the frame animation the butterfly is in now

    bool exiting = false;                                       // if true, butterfly is leaving

    Vector3 startPosition;                                      // position where the butterfly starts its flight
    Vector3 endPosition;                                        // ending position of the flight path
    Vector3[] path;                                             // stores the waypoints for the iTween path

    float doneWait = 0.001f;                                    // delay before butterfly starts its flight
    float doneTimer = 0f;                                       // keeps track of the placement done timer

    bool mouseReady = false;                                    // gets set to true at done
    bool isFirstTouch = true;                                   // true until the butterfly gets played for the first time

    float shakeRangeX = 50f;                                    // range the butterfly must be within on the x axis for it to start when the plant is shaken
    float shakeRangeY = 70f;                                    // range the butterfly must be within on the y axis for it to start when the plant is shaken
    float unsubscribeTimer = 0.0f;                              // keeps track of time since plant dying event
    float unsubscribeWait = 0.1f;                               // time to wait before unsubscribing from the plant dying event
    bool unsubscribed = false;                                  // gets set to true once unsubscribed

    float minFlightDistance = 100.0f;                           // min distance between two flowers for the flight to trigger

    bool startPositionSet = false;                              // true once position is recorded at done

    protected float hideOffsetX = 300.0f;                       // how far to the side off of the hill and under the bird to put the butterfly

    Vector3 visualFlightScale;                                  // storage for the visual local scale to restore it after the idle pose scale animation
    Vector3 visualScale;                                        // visual's scale

    protected bool showTut06;                                   // stores boolean value from the manager if we are showing tutorial 6
    protected bool hiddenTut06;                                 // stores boolean value used after the splash to hide the treat instead until the tutorial screen is touched


    protected override void OnEnable()
    {
        base.OnEnable();
        EasyTouch.On_TouchDown += On_TouchDown;
    }


    protected override void UnsubscribeEvent()
    {
        base.UnsubscribeEvent();
        EasyTouch.On_TouchDown -= On_TouchDown;
        ManagerEvents.onBirdTouched -= BirdTouched;
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();

        // unsubscribe from events
        ManagerEvents.onPlantShaking -= PlantShaking;
        ManagerEvents.onShooButterflies -= ShooButterflies;
    }


    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // The first idle and flight waits after placement use the shorter start ranges; later ones
        // switch to the regular ranges when they are re-rolled.
        idleWait = Random.Range(idleWaitMinStart, idleWaitMaxStart);                            // randomize idle wait time for the initial idle animation
        flightWait = Random.Range(flightWaitMinStart, flightWaitMaxStart);                      // randomize flight wait time for the initial idle animation

        // This length is only a default; GenerateFlowerPath and GenerateDeathPath replace it
        // before any flight uses it.
        pathLength = Screen.width;                                                              // calculate path length
        // The absolute x is kept because the visual is mirrored by negating x, so a flower flipped
        // before Start still gives a positive base scale.
        visualScale = new Vector3(Mathf.Abs(visual.transform.localScale.x), visual.transform.localScale.y, visual.transform.localScale.z);     // store the visual scale for later comparison

        // Frame length in seconds, so 60 FPS gives about 0.0167 s per frame; the flap advances at
        // most one frame per Update, so a lower frame rate slows it but a higher one cannot speed
        // it past the game's frame rate.
        flightAnimFrameLength = 1 / flightAnimFPS;                                              // calculate the length of each frame of the flight animation in seconds
        flightAnimNumberFrames = flightAnimFrames.Length;                                       // get the total number of flight animation frames

        // adjust outcomes for device resolution & detection radius
        pointDeviation *= scaleFactor;
        minFlightDistance *= scaleFactor;
        pathStep *= scaleFactor;
        shakeRangeX *= scaleFactor;
        shakeRangeY *= scaleFactor;
        hideOffsetX *= scaleFactor;

        // tutorial 6 check
        showTut06 = ManagerValues.showTut06;
        // During tutorial 6 the butterfly starts pushed sideways by hideOffsetX, toward the side
        // for the current handedness, and stays there until BirdTouched slides it back.
        if(showTut06)
        {
            ManagerEvents.onBirdTouched += BirdTouched;
            hiddenTut06 = true;
            float offsetX = hideOffsetX;
            if (!ManagerValues.rightHanded)
            {
                offsetX *= -1;
            }
            transform.position = new Vector3(transform.position.x + offsetX, transform.position.y, transform.position.z);
        }
    }


    // gets called by the icon once the left hand icon is selected
    // butterflies needs to know to facepath to the left, so it doesn't have to flip the flower
    public override void FlipManually()
    {
        base.FlipManually();
        facingRight = false;       
    }


    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        // main activity section that gets executed while placed
        if (done)
        {
            // store butterfly's position here cuz the start() happens too early, while still at the menu pos or on selection screen
            if(!startPositionSet)
            {
                startPosition = transform.position;
                startPositionSet = true;
                pathPrevX = transform.position.x;                       // store the x position to determine if a butterfly is facing left or right during flight
            }

            // initial delay at done to give the camera time to finish moving
            if(!mouseReady && doneTimer < doneWait && !ManagerValues.gamePaused && !ManagerValues.treeFinished)
            {
                doneTimer += Time.deltaTime;
                if(doneTimer >= doneWait)
                {
                    mouseReady = true;
                    FlightInitializer(true, false);
                }
            }

            // trigger flying off to die animation when the level is complete
            DeathFlightTrigger();

            if (attached && !flying && !exiting && !ManagerValues.gamePaused)
            {
                IdleAnimTrigger();
                IdleFlightTrigger();
            }

            // flight animation processing
            if (attached && flying && !ManagerValues.gamePaused)
            {
                FlightAnim();
            } 
        }
        // special section for treeFinished cuz butterfly tag gets changed on done
        // this is here only to clean up after level is finished by dying
        // if it gets set to false earlier, the butterfly visual disappears entirely while the other gets lost
        // for some reason if set to true after every butterfly done on the tree screen
        if (!unsubscribed && ManagerValues.treeFinished)
        {
            // Unsubscribing waits unsubscribeWait seconds after treeFinished, then happens once,
            // guarded by the unsubscribed flag.
            unsubscribeTimer += Time.deltaTime;
            // wait, then unsubscribe so at done it doesn't happen
            if(unsubscribeTimer >= unsubscribeWait)
            {
                ManagerEvents.onPlantShaking -= PlantShaking;
                unsubscribed = true;
            }
        }
    }


    // Override of treat's attach function (a copy of it) minus the particles
    public override void Attach()
    {
        //restore the tag saved before CurrentPiece was set
        gameObject.tag = startTag;

        //set the attached status
        done = attached = true;
        // This override repeats the base attach steps but leaves out the particles, so changes to
        // the base Attach have to be copied here by hand.
        canAttach = isCurrentPiece = false;

        this.collider.enabled = true;

        //disable the connectors and the outline
        parentConnector.SetActive(false);
        outline.SetActive(false);

        // also set alpha to 1.0 at attach, useful for tutorial pages
        IndicatorAlpha(true);

        // unsubscribe from the slide event to kill this script so it doesn't slide post done
        ManagerEvents.onSlideDown -= OnSlideDown;
        ManagerEvents.onSwitchHandedness -= SwitchHandedness;

        // make the piece pushed back a little
        float zAxis = ManagerValues.treatsZaxis + ManagerValues.placementTreatOffset;

        transform.position = new Vector3(transform.position.x, transform.position.y, zAxis);

        // this piece is done, count it...
        ManagerValues.TreatPlaced();

        //tell our parent function to start sliding down the screen to the next slot
        ManagerEvents.onSlideDown -= OnSlideDown;                           // doesn't always get unsubscribed otherwise apparently
        ManagerEvents.SlideDown();

        // can activate those particles but let the manager know we are doing so
        ManagerEvents.ReturnParticles();

        // initialize the path as a default
        targetMemberPrev = 0;
        Vector2 butterflyPosition = new Vector2(transform.position.x, transform.position.y);
        for (int j = 1; j < ManagerValues.butterflyPerchesArrayLength; j++)
        {
            Vector2 perchPositionPrev = new Vector2(ManagerValues.butterflyPerchesX[targetMemberPrev], ManagerValues.butterflyPerchesY[targetMemberPrev]);
            Vector2 perchPositionNew = new Vector2(ManagerValues.butterflyPerchesX[j], ManagerValues.butterflyPerchesY[j]);

            if (Vector2.Distance(butterflyPosition, perchPositionNew) < Vector2.Distance(butterflyPosition, perchPositionPrev))
            {
                targetMemberPrev = j;           // if new distance is closer, set it as the target
            }
        }

        // mark the nearest perch as not available
        ManagerValues.perchAvailable[targetMemberPrev] = false;

        // subscribe to events
        ManagerEvents.onPlantShaking += PlantShaking;
        ManagerEvents.onShooButterflies += ShooButterflies;

        //parent the game object to the plant
        if (attachParent)
        {
            transform.parent = attachParent.transform;
        }

        //WEB PERFORMANCE
        if (sphereCol != null && useMobile)
        {
            sphereCol.radius *= 0.75f;
        }

        //we also want to destroy the sparkles on mobile too, they're cool but just one more for a good performance, shader are enough
        if (sparkles && useMobile)
        {
            sparkles.Stop();
        }
    }


    // trigger on IDLE anim
    void IdleAnimTrigger()
    {
        idleTimer += Time.deltaTime;

        // check if enough time since last idle anim is done
        if (idleTimer > idleWait)
        {
            idleTimer = 0.0f;
            // Only the timer is cycled here; nothing else is triggered when it expires.
            idleWait = Random.Range(idleWaitMin, idleWaitMax);  // pick a new idle anim wait time
        }
    }


    // only trigger when butterfly is idle
    void IdleFlightTrigger()
    {
        flightTimer += Time.deltaTime;

        // The wait is drawn again after every idle flight, so later flights use the 12–18 s range
        // instead of the start range.
        if (flightTimer > flightWait)           // time to fly
        {
            PickNewFlower();
            flying = true;
            flightTimer = 0.0f;
            flightWait = Random.Range(flightWaitMin, flightWaitMax);  // pick a new idle flight wait time
        }
    }

    
    // trigger when the level is completed
    void GenerateDeathPath()
    {
        pathTimer = 0.0f;                                                               // reset the path timer
        pathLength = Screen.width;                                                      // death path must be very long
        // pathStep has already been scaled, so the point count depends on the ratio of screen
        // width to step. For example, a width of 1000 with a step of 100 gives 10 inner points, an
        // array of 12, and a time of 5 s at pathRate 0.5.
        pointCount = (int)(pathLength / (pathStep));                                    // recalculate point count
        pathTime = pathRate * pointCount;                                               // death path time should be longer based on path length
        path = new Vector3[pointCount + 2];                                             // recreate path array to use new point count

        startPosition = transform.position;                                           // set inital position as the path start
        path[0] = startPosition;                                                      // add path start to the path array

        // figure out all variables in advance: x is always standard, y is calculated randomly, rotated by angle
        if (transform.position.x > 0)                                                 // flip the butterfly to align with the flying direction
        {                                                          
            visual.transform.localScale = new Vector3(visualScale.x, visualScale.y, visualScale.z);
            facingRight = true;
        }
        else
        {       
            visual.transform.localScale = new Vector3(-visualScale.x, visualScale.y, visualScale.z);
            facingRight = false;
        }
        // Inner points are spaced evenly between the start and the end point; with 10 points over
        // 1000 the spacing is 1000 / 11, about 91.
        float xOffset = pathLength / (pointCount + 1);                                  // position the waypoints horizontally one after the previous
        // The half-ranges give an angle from -5 to +12.5 degrees, so the exit tilts upward more
        // often than down.
        float rotationAngle = Random.Range(-pathRotationDeviationDown * 0.5f, pathRotationDeviationUp * 0.5f);        // random angle
        Quaternion rotation = Quaternion.Euler(0, 0, rotationAngle);                    // pick a random angle

        // set the last member
        path[pointCount + 1] = new Vector3(pathLength, 0, 0);                           // set an initial value
        path[pointCount + 1] = rotation * path[pointCount + 1];                         // rotate it
        // Negating x after rotating mirrors the whole path about the start point, so a single
        // rotation range works for both exit sides.
        if(!facingRight)                                                                // flipping is easier this way
            path[pointCount + 1] = new Vector3(-path[pointCount + 1].x, path[pointCount + 1].y, path[pointCount + 1].z);
        path[pointCount + 1] = path[pointCount + 1] + startPosition;                    // position the waypoint where the previous one is in relation to starting point

        // loop to create the path
        for (int i = 1; i<pointCount+1; i++)
        {
            float positionY = Random.Range(-pointDeviation, pointDeviation);            // make a random vertical deviation
            float positionX = xOffset * i;                                              // position the waypoints horizontally one after the previous
            path[i] = new Vector3(positionX, positionY, 0);                             // create the waypoint
            path[i] = rotation * path[i];                                               // rotate it
            if (!facingRight)                                                           // flipping is easier this way
                path[i] = new Vector3(-path[i].x, path[i].y, path[i].z);
            path[i] = path[i] + startPosition;                                          // position the waypoint where the previous one is in relation to starting point
        }

        pathTimeVariation = Random.Range(-pathTimeVariationRange, pathTimeVariationRange);  // randomly shave off or add to the path duration
    }


    // flight path animation
    void FlightAnim()
    {
        pathTimer += Time.deltaTime;

        // once flight is done, set flying to false
        if (pathTimer >= pathTime + pathTimeVariation)
        {
            pathTimer = 0.0f;                                                       // reset the flight timer and path
            flying = false;
            startPosition = transform.position;                                   // set new position as the path start
            visual.renderer.material.mainTexture = idleFrame;

            // once the level is finished, unsubscribe this flower and hide the model to make it disappear completely
            if(exiting)
            {
                ManagerEvents.onPlantShaking -= PlantShaking;
                ManagerEvents.onShooButterflies -= ShooButterflies;
                visual.SetActive(false);
            }
        }
        // otherwise flying animation is still in progress
        else
        {
            // step along the path, match the wing-flapping animation to it
            float pathPercentage = pathTimer / (pathTime + pathTimeVariation);

            // reverse the flapping animation from moving up to moving down and back
            visual.renderer.material.mainTexture = flightAnimFrames[flightAnimCurrentFrame];

            flightAnimFrameTimer += Time.deltaTime;

            // determine the flap direction
            if (flightAnimFrameTimer >= flightAnimFrameLength)
            {
                // The frames ping-pong 0..n-1..0 rather than wrapping, and the frame is advanced
                // at most once per Update.
                if (flappingDown)
                {
                    flightAnimCurrentFrame++;
                }
                else
                {
                    flightAnimCurrentFrame--;
                }
                flightAnimFrameTimer = 0.0f;
            }

            // check if the end of the array is reached, switch directions if so
            if (flappingDown)
            {
                if (flightAnimCurrentFrame >= flightAnimNumberFrames)
                {
                    // An overshoot to n lands on n-2, so the last frame is not shown twice; this
                    // needs at least two flight frames or the index goes negative.
                    flightAnimCurrentFrame = flightAnimNumberFrames - 2;        // state the new frame index in the array
                    flappingDown = false;
                }
            }
            else
            {
                if (flightAnimCurrentFrame < 0)
                {
                    // Likewise, an overshoot to -1 restarts at frame 1, skipping a repeat of frame
                    // 0.
                    flightAnimCurrentFrame = 1;                                 // set initial value
                    flappingDown = true;
                }
            }

            // move the visual along the path during each frame depending on the flight progress
            iTween.PutOnPath(gameObject, path, pathPercentage);

            // check direction of the movement and switch the visual scale to match it
            if (transform.position.x > pathPrevX)
            {
                if (!facingRight)
                {
                    visual.transform.localScale = new Vector3(visualScale.x, visualScale.y, visualScale.z);
                    facingRight = true;
                }
            }
            else
            {
                if (facingRight)
                {
                    visual.transform.localScale = new Vector3(-visualScale.x, visualScale.y, visualScale.z);
                    facingRight = false;
                }
            }
            pathPrevX = transform.position.x;
        }
    }


    // function to start flight path triggered by external event
    void FlightInitializer(bool PlaySound, bool PlayGiggle = true)
    {
        // Only the first call that plays a sound uses the flutter, whether or not a giggle was
        // requested; after that, callers that pass PlayGiggle get a giggle. When muted,
        // isFirstTouch stays true.
        if (PlaySound && !ManagerValues.soundsMuted)
        {
            if (PlayGiggle && !isFirstTouch)                                        // after the first touch play a giggle instead of flutter
            {
                ManagerEvents.GiggleSound();
            }
            else                                                                    // first touch never plays a giggle
            {
                AudioController.Play("ButterflyFlutter");
                isFirstTouch = false;
            }
        }

        idleTimer = 0.0f;
        // The path must be generated before flying is set, so FlightAnim never runs with an old
        // path.
        PickNewFlower();
        flying = true;
        flightTimer = 0.0f;
    }


    // called by the event
    void PlantShaking(float PlantX, float PlantY)
    {
        // Unlike a shoo, a shake needs mouseReady, and the hit test is a box of shakeRangeX by
        // shakeRangeY around the butterfly, not a circle.
        if (mouseReady && !flying && !ManagerValues.gamePaused && !ManagerValues.aPlantDied)        // don't do anything when flying or if placement is done or if paused
        {
            float relativeX = Mathf.Abs(PlantX - transform.position.x);
            float relativeY = Mathf.Abs(PlantY - transform.position.y);

            if (relativeX < shakeRangeX && relativeY < shakeRangeY)
            {
                FlightInitializer(true, false);                                                 // start flying around
            }
        }
    }


    // when the shoo is performed, ignoring mouseReady
    void ShooButterflies(float PlantX, float PlantY)
    {
        if (!flying && !ManagerValues.gamePaused && !ManagerValues.aPlantDied)
        {
            float relativeX = Mathf.Abs(PlantX - transform.position.x);
            float relativeY = Mathf.Abs(PlantY - transform.position.y);

            if (relativeX < shakeRangeX && relativeY < shakeRangeY)
            {
                FlightInitializer(true, false);                                                 // start flying around
            }
        }
    }


    // flight init when touching on mobile
    void On_TouchDown(Gesture gesture)
    {
        if (useMobile && mouseReady && !flying && !ManagerValues.gamePaused)
        {
            Vector2 butterflyPosition = new Vector2(transform.position.x, transform.position.y);      
            Vector3 touchWorldPosition = gesture.GetTouchToWordlPoint(0.0f);
            Vector2 touchPosition = new Vector2(touchWorldPosition.x, touchWorldPosition.y);

            // Compared against the collider radius, which Attach reduces by a quarter on mobile,
            // so the touch area shrinks as well.
            float distance = Mathf.Abs(Vector2.Distance(butterflyPosition, touchPosition));

            if (distance <= sphereCol.radius)
            {
                FlightInitializer(true, true);                                                           // start flying around
            }
        }
    }


    // flight initializer when mouse enter is used since OnMouseDown would have blocked the pick and swipe
    void OnMouseEnter()
    {
        if (!useMobile && mouseReady && !flying && !ManagerValues.gamePaused && !ManagerValues.branchSelected)      // don't on ipad
        {
            FlightInitializer(true, true);
        }
    }


    // on mouse over pretty much same as mouse enter
    void OnMouseOver()
    {
        if (!useMobile && mouseReady && !flying && !ManagerValues.gamePaused && !ManagerValues.branchSelected)      // don't on ipad
        {
            FlightInitializer(true, true);
        }
    }


    // trigger the flight to die path on plant death event
    void DeathFlightTrigger()
    {
        if (attached && !exiting && ManagerValues.aPlantDied)
        {
            GenerateDeathPath();                                                        // re-create the path to be longer and resized properly
            exiting = true;
            flying = true;          
            flightTimer = 0.0f;                                                         // trigger the flying script
        }
    }


    // picks a new flower to fly to and updates availability statuses
    void PickNewFlower()
    {
        // Distance and angle are measured from the parent connector, but the path starts at the
        // butterfly's own position, so the end point is offset by the gap between them.
        Vector2 connectorPosition = new Vector2(parentConnector.transform.position.x, parentConnector.transform.position.y);
        Vector2 flowerPosition;
        int flowerCount = ManagerValues.butterflyPerchesArrayLength;

        bool searchingForPerch = false;           // using a bool inside the loop instead of using break just adds more processing
        // Random picks repeat until a free perch farther than minFlightDistance is found. If no
        // such perch exists, the butterfly flutters where it is instead.
        for (int j = 0; j < flowerCount; j++)
        {
            flowerPosition = new Vector2(ManagerValues.butterflyPerchesX[j], ManagerValues.butterflyPerchesY[j]);
            searchingForPerch |= ManagerValues.perchAvailable[j] && Vector2.Distance(connectorPosition, flowerPosition) > minFlightDistance;
        }
        if (!searchingForPerch)
        {
            GenerateFlowerPath(0f, 0f);
        }
        while (searchingForPerch)
        {
            int targetMember = Random.Range(0, flowerCount);
            if (ManagerValues.perchAvailable[targetMember])
            {
                flowerPosition = new Vector2(ManagerValues.butterflyPerchesX[targetMember], ManagerValues.butterflyPerchesY[targetMember]);
                // calculate vector to new target and angle of rotation
                float distance = Vector2.Distance(connectorPosition, flowerPosition);

                // don't accept the target if it's too close, this should prevent strongly deviated butterflies like in the previous version of the game
                if (Mathf.Abs(distance) > minFlightDistance)
                {
                    Vector2 axis = new Vector2(1, 0);               // only horizontal axis points since i am flipping instead of rotating at the end in generateflowerpath()
                    Vector2 dif = new Vector2(flowerPosition.x - connectorPosition.x, flowerPosition.y - connectorPosition.y);
                    dif.Normalize();
                    // Vector2.Angle is unsigned (0–180), so the sign comes from the cross product:
                    // negative for targets below, 360 - angle for targets above, giving an angle
                    // Quaternion.Euler can use.
                    float angle = Vector2.Angle(axis, dif);
                    Vector3 cross = Vector3.Cross(axis, dif);
                    angle *= -1;
                    if (cross.z > 0)
                    {
                        angle = 360.0f - angle;
                    }

                    GenerateFlowerPath(distance, angle);

                    // update that we are no longer hovering on this flower, make the previous one available
                    if (targetMemberPrev >= 0)
                    {
                        ManagerValues.perchAvailable[targetMemberPrev] = true;
                    }
                    // make this flower unavailble (any other butterfly will know not to go here)
                    ManagerValues.perchAvailable[targetMember] = false;

                    // store this flower as the previous one for the next flight
                    targetMemberPrev = targetMember;

                    // exit the loop
                    searchingForPerch = false;
                }
            }
        }
    }


    // generates a relatively smooth path between two flowers with vairouos level of error and rotation
    void GenerateFlowerPath(float Distance, float Angle)
    {
        pathLength = Distance;
        pointCount = (int)(pathLength / (pathStep));                                                // recalculate point count

        path = new Vector3[pointCount + 2];                                                         // recreate path array to use new point count

        // The time counts segments, not points. For example, a distance of 350 with a step of 100
        // gives 3 points, 4 segments and 2 s; under 100 gives 0 points, a straight line and 0.5 s.
        pathTime = (pointCount + 1) * pathRate;                                                     // recalculate flight duration

        startPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);                            // set inital position as the path start
        path[0] = startPosition;                                                                    // add path start to the path array

        // figure out all variables in advance: x is always standard, y is calculated randomly, rotated by angle
        float xOffset = pathLength / (pointCount + 1);                                              // position the waypoints horizontally one after the previous
        Quaternion rotation = Quaternion.Euler(0, 0, Angle);                                        // rotation gets calculated and passed in as an argument

        // set the last member
        path[pointCount + 1] = new Vector3(pathLength, 0, 0);                                       // set an initial value
        path[pointCount + 1] = rotation * path[pointCount + 1];                                     // rotate it
        path[pointCount + 1] = path[pointCount + 1] + startPosition;                                // position the waypoint where the previous one is in relation to starting point

        // loop to create the path
        for (int i = 1; i < pointCount + 1; i++)
        {
            float positionY = Random.Range(-pointDeviation, pointDeviation);                        // make a random vertical deviation
            float positionX = xOffset * i;                                                          // position the waypoints horizontally one after the previous
            path[i] = new Vector3(positionX, positionY, 0);                                         // create the waypoint
            path[i] = rotation * path[i];                                                           // rotate it
            path[i] = path[i] + startPosition;                                                      // position the waypoint where the previous one is in relation to starting point
        }

        pathTimeVariation = Random.Range(-pathTimeVariationRange, pathTimeVariationRange);          // randomly shave off or add to the path duration
    }


    // called by the bird flying by event on TreeScreen
    public void BirdFlyingBy()
    {
        if (!flying && !ManagerValues.gamePaused)
        {
            FlightInitializer(false, true);
        }
    }


    // called when the tutorial page is touched but we only deal with tutorial 6
    void BirdTouched()
    {   
        ManagerEvents.onBirdTouched -= BirdTouched;
        hiddenTut06 = false;
        // A negative birdDelay is clamped to 0 so the slide back does not get a negative iTween
        // delay.
        if(birdDelay < 0)
        {
            birdDelay = 0;
        }

        // Moves by the opposite of the offset Start applied, undoing the tutorial hide.
        float moveBirdX = hideOffsetX;
        if(ManagerValues.rightHanded)
        {
            moveBirdX *= -1.0f;
        }
        iTween.MoveBy(gameObject, iTween.Hash("x", moveBirdX, "easeType", "easeOutSine", "time", offscreenSlideTime, "loopType", "none", "delay", birdDelay * 1.01f));          // using easinSine to be diff from the message garnish animation
    }

	
	// override for handedness switching event
	protected override void SwitchHandedness()
	{	
		if(!hidden)
		{
			// determine new position
			float newX = rightHandedX;
			if(!ManagerValues.rightHanded)                    
			{
				newX *= -1.0f;
			}
			
			// While hidden for the tutorial, the offset is reapplied at once so the butterfly
			// stays behind the bird on the new side instead of sliding into view.
			if(hiddenTut06)
			{
				float currentOffsetX = hideOffsetX;
				if(!ManagerValues.rightHanded)
				{
					currentOffsetX *= -1.0f;
				}
				// don't move the visual, keep it hidden behind the bird off screen to the right
				transform.localPosition = new Vector3(newX + currentOffsetX, transform.localPosition.y, transform.localPosition.z);
			}
			else
			{
				iTween.MoveTo(gameObject, iTween.Hash("x", newX, "easeType", "easeOutSine", "time", ManagerValues.switchHandednessTime, "islocal", true, "loopType", "none"));
			}
			
			iconPosition = new Vector3(newX, iconPosition.y, iconPosition.z);
		}
	}
}
