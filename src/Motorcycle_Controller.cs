/*
 * Flies a player vehicle that blends aeroplane and helicopter behaviour on one Rigidbody with four
 * WheelColliders, and also manages chain attachments (magnet, wrecking ball, rescue rope), ground
 * markers and the mission HUD line. Start places the vehicle and freezes its body. FixedUpdate
 * unfreezes it a couple of frames later, then each physics step runs dampenPlane, doCombined,
 * doAirplane, doHelicopter and doAnimations in that order, with airplanePercent taken from
 * ControlHandler.osPlaneAmount weighting the two force models. Update handles the chain colliders,
 * restarting after a crash, the world bounds and the engine audio pitch. Static flags (crash,
 * crashed, finished, doingTimeout, isControllable, altitude, the speeds) and the static self are
 * shared with other game code through properties such as goodToGo.
 */
using UnityEngine;
using System;

public class Motorcycle_Controller : MonoBase
{
    public static float[] timeArray = { 70, 85, 90, 140, 150, 110, 50, 50, 210, 160, 60, 140, 50, 50, 100, 80, 80, 100, 140, 110, 500, 500, 500, 500, 500, 500, 500, 500, 500, 500};

    public GameObject backMan1;
    public GameObject backMan2;
    /// <summary>
    /// Toggled by the Herc rear door in doAnimations: shown when the door angle drops below -1
    /// while opening, and hidden when it climbs back above -1 while closing.
    /// </summary>
    public GameObject cockpitObject;

    /// <summary>
    /// Either back figure may be unassigned, so each is null-checked on its own. doAnimations calls
    /// this when a Herc rear door closes past -10 and again past -1.
    /// </summary>
    public void hideBackGuys()
    {
        if (backMan1 != null)
            backMan1.gameObject.SetActive(false);

        if (backMan2 != null)
            backMan2.gameObject.SetActive(false);
    }

    public void showBackGuys()
    {
        if (backMan1 != null)
            backMan1.gameObject.SetActive(true);

        if (backMan2 != null)
            backMan2.gameObject.SetActive(true);
    }

    public GameObject wheels1;
    public GameObject wheels2;
    public GameObject[] walkPoints;
    public GameObject finalTargetObject;
    public GameObject firstTartetObject;
    public GameObject rearDoorObject;
    /// <summary>
    /// Rear door angle in degrees: doAnimations resets the target to 0 (closed) every step and sets
    /// -46 (open) only when the door conditions hold; rearDoorActual eases a fourteenth of the gap
    /// per step.
    /// </summary>
    public float rearDoorTarg;
    public float rearDoorActual;

    public GameObject HeliPuffer;
    /// <summary>
    /// Both puffers are moved to the ground point under the vehicle while altitude is below 20;
    /// WaterPuffer is only shown when overWater is set.
    /// </summary>
    public GameObject WaterPuffer;

    /// <summary>
    /// When true, doAirplane applies none of its forces or spins, dampenPlane skips damping, wind
    /// is not applied and the camera is not re-targeted in doCombined.
    /// </summary>
    [HideInInspector]
    public bool cancelPlaneForces = false;

    /// <summary>
    /// When true, doHelicopter applies none of its forces or spins; like cancelPlaneForces it also
    /// stops damping, wind and camera updates.
    /// </summary>
    [HideInInspector]
    public bool cancelHeliForces = false;

    public const float MIN_PICKUP_DISTANCE = 3;
    /// <summary>
    /// Recomputed every step in rescue missions; when it changes, the rope and its marker are shown
    /// or hidden and reset to their local origin.
    /// </summary>
    public bool pickupState;
    public GameObject rope;
    public GameObject ropeMarker;
    public GameObject[] tracers;
    public GameObject[] tracerMarkers;
    /// <summary>
    /// Read from the first tracer marker in Start; tracer markers then pulse around this scale by
    /// up to 0.1.
    /// </summary>
    float tracerMarkerInitialScale;
    public Material tracerMat;
    public GameObject engineBit;
    /// <summary>
    /// Local-space forward velocity, written by both doAirplane and doHelicopter each step (the
    /// helicopter value wins) and read by Update for the engine pitch.
    /// </summary>
    public static float forwardSpeed = 0;
    public static float sideSpeed = 0;

    /// <summary>
    /// A fake vehicle is made kinematic in Start and returns early from Update and FixedUpdate, so
    /// it never becomes self and never flies.
    /// </summary>
    public bool isFake;
    public bool isAI;
    /// <summary>
    /// Set at the end of Start, including the path where the vehicle destroys itself because no
    /// level was selected.
    /// </summary>
    public bool hasInitialised = false;

    public Renderer[] skinSources;

    public GameObject santaHat;

    public GameObject projector;
    public GameObject propellor1;
    public GameObject propellor2;
    public GameObject propellor3;
    public GameObject propellor4;

    /// <summary>
    /// The Rigidbody all flight forces and angular velocity changes are applied to.
    /// </summary>
    public Rigidbody body;
    public WheelCollider wheel_front_left;
    public WheelCollider wheel_front_right;
    public WheelCollider wheel_rear_left;
    public WheelCollider wheel_rear_right;

    public GameObject[] flap_left;
    public GameObject[] flap_right;
    public GameObject[] flap_mid;
    float flap_targ;
    /// <summary>
    /// Flap angle: target 90 when low and slow, 0 otherwise; flap_actual eases a twentieth of the
    /// gap per step.
    /// </summary>
    float flap_actual;

    public GameObject[] fold_left;
    public GameObject[] fold_right;
    public GameObject[] fold_mid;
    float fold_targ;
    float fold_actual;
    /// <summary>
    /// fold_actual eases a fourteenth of the gap toward fold_targ per step; lastFoldActual keeps
    /// the previous step's value.
    /// </summary>
    float lastFoldActual;

    public GameObject[] wingFlaps_Left;
    public GameObject[] wingFlaps_Right;
    public GameObject elevators;
    public GameObject elevators2;
    public GameObject rudder;
    public GameObject rudder2;

    /// <summary>
    /// Control surface targets in degrees, reset to zero and rebuilt from the input keys at the
    /// start of every doAnimations.
    /// </summary>
    public float aileronLtarg;
    public float aileronRtarg;
    public float elevatorsTarg;
    public float rudderTarg;

    /// <summary>
    /// Smoothed surface angles; each step they move a tenth of the remaining gap toward their
    /// targets.
    /// </summary>
    public float aileronLactual;
    public float aileronRactual;
    public float elevatorsActual;
    public float rudderActual;

    public GameObject camTargPosFixed;
    /// <summary>
    /// Camera target handed to CameraFollow2D in Start; releasing the chain shifts it 8 up and 12
    /// to the vehicle's right.
    /// </summary>
    public GameObject camTargPos;
    public GameObject camTargPosUP;
    public GameObject camTargPosRight;
    public GameObject camTargPosLeft;

    /// <summary>
    /// One RaycastHit shared by every raycast in the class; each use reads it straight after its
    /// own cast, so calls must not be interleaved.
    /// </summary>
    RaycastHit hit;

    [Header("Propellor Stuff")]
    public AudioSource propSource;
    public AudioSource propSource2;
    /// <summary>
    /// Base engine pitch; Update clamps it to 0.5–1.8 and then adds pitchPercent.
    /// </summary>
    float pitch;

    /// <summary>
    /// Added in Start only when a SoundHandler exists, so pause and unpause check it before
    /// touching its volume.
    /// </summary>
    AudioSource waterSource;
    AudioClip waterClip;

    /// <summary>
    /// Assigned at the end of Start, only for a vehicle that is not fake and has a selected level;
    /// static helpers such as setFinished and pause act on it.
    /// </summary>
    public static Motorcycle_Controller self;

    public static Motorcycle_Controller playerCar
    {
        get
        {
            return self;
        }
    }

    public GameObject waterTrail1;
    public GameObject waterTrail2;
    /// <summary>
    /// All three trails are switched on together while onWater and off otherwise, every physics
    /// step.
    /// </summary>
    public GameObject waterTrailMiddle;

    public GameObject chainTopA;
    public GameObject chainTopB;
    public GameObject chainBottomA;
    public GameObject chainBottomB;
    /// <summary>
    /// World-space offsets of each chain piece from the vehicle's position, captured by
    /// getPositions and reapplied by setPositions.
    /// </summary>
    Vector3 chainPosTopA;
    Vector3 chainPosTopB;
    Vector3 chainPosBottomA;
    Vector3 chainPosBottomB;

    public GameObject magnetObject;
    public GameObject magnetVanity;
    /// <summary>
    /// The physics objects carry Rigidbodies and are driven by fixedUpdateDangler; the vanity
    /// objects are the visible copies that follow them.
    /// </summary>
    public GameObject wreckingBall;
    public GameObject wreckingVanity;

    /// <summary>
    /// Stores each chain piece's position relative to the vehicle so setPositions can put it back
    /// after a reparent. Only positions are stored, not rotations.
    /// </summary>
    public void getPositions()
    {
        chainPosTopA = chainTopA.transform.position - transform.position;
        chainPosTopB = chainTopB.transform.position - transform.position;
        chainPosBottomA = chainBottomA.transform.position - transform.position;
        chainPosBottomB = chainBottomB.transform.position - transform.position;
    }

    /// <summary>
    /// Puts each chain piece back at its stored offset and zeroes its local rotation; with no
    /// parent that means world-aligned, with the vehicle as parent it lines up with the vehicle.
    /// </summary>
    public void setPositions()
    {
        chainTopA.transform.position = transform.position + chainPosTopA;
        chainTopA.transform.localEulerAngles = Vector3.zero;

        chainTopB.transform.position = transform.position + chainPosTopB;
        chainTopB.transform.localEulerAngles = Vector3.zero;

        chainBottomA.transform.position = transform.position + chainPosBottomA;
        chainBottomA.transform.localEulerAngles = Vector3.zero;

        chainBottomB.transform.position = transform.position + chainPosBottomB;
        chainBottomB.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Passing null detaches all four pieces to the scene root; passing the vehicle's transform
    /// reattaches them.
    /// </summary>
    public void parentChains(Transform inTransform)
    {
        chainTopA.transform.parent = inTransform;
        chainTopB.transform.parent = inTransform;
        chainBottomA.transform.parent = inTransform;
        chainBottomB.transform.parent = inTransform;
    }

    /// <summary>
    /// DestroyImmediate removes the pieces at once, so the null checks in FixedUpdate and Update
    /// see them as gone within the same step.
    /// </summary>
    public void destroyChain()
    {
        DestroyImmediate(chainTopA);
        DestroyImmediate(chainTopB);
        DestroyImmediate(chainBottomA);
        DestroyImmediate(chainBottomB);
    }

    /// <summary>
    /// Order matters: offsets are captured while still attached, the pieces are detached, then set
    /// back to the same spots with zero rotation.
    /// </summary>
    public void releaseChain()
    {
        getPositions();
        parentChains(null);
        setPositions();
    }

    /// <summary>
    /// Reuses the offsets from the last getPositions, so it relies on releaseChain (or
    /// getPositions) having run first.
    /// </summary>
    public void reclaimChain()
    {
        parentChains(transform);
        setPositions();
    }

    /// <summary>
    /// A timeoutCount of -1 means no level-complete countdown is running.
    /// </summary>
    private static void resetGameFlags()
    {
        crash = false;
        crashed = false;
        finished = false;
        doingTimeout = false;
        timeoutCount = -1;
    }

    /// <summary>
    /// True only once every passenger has been collected and the mission has at least one; for
    /// example 3 of 3 gives true, 0 of 0 gives false.
    /// </summary>
    public static bool pastMidPoint
    {
        get
        {
            if (self == null)
                return false;

            if (DeleteTestStuff.current == null)
                return false;

            return Game_Passenger.numCollected == Game_Passenger.maxPassengers && Game_Passenger.maxPassengers > 0;
        }
    }

    /// <summary>
    /// Every gameplay action is gated on this: the vehicle must be controllable, not finished, not
    /// crashed or crashing, not in a timeout, and the level must be playing.
    /// </summary>
    public static bool goodToGo
    {
        get
        {
            return isControllable && !hasFinished && !hasCrashed && !doingTimeout && LevelManager.playing;
        }
    }

    public bool isGoodToGo()
    {
        return goodToGo;
    }

    /// <summary>
    /// Only raises the request; Update turns it into the latched crashed state on its next run
    /// while the vehicle is still controllable.
    /// </summary>
    public static void setCrashed()
    {
        crash = true;
    }

    /// <summary>
    /// Stops control and freezes the body in place; it reads self, so it needs a Start that has
    /// already assigned self.
    /// </summary>
    public static void setFinished()
    {
        finished = true;
        isControllable = false;
        self.thisRigidBody.constraints = RigidbodyConstraints.FreezeAll;
    }

    public static bool hasFinished
    {
        get
        {
            return finished;
        }
    }

    /// <summary>
    /// Already true as soon as setCrashed is called, before Update latches crashed.
    /// </summary>
    public static bool hasCrashed
    {
        get
        {
            return crash || crashed;
        }
    }

    public static bool isDoingTimeout
    {
        get
        {
            return doingTimeout;
        }
    }

    /// <summary>
    /// Starts the out-of-bounds countdown at 10. FixedUpdate counts down once per 100 fixed steps,
    /// toasting 10, 9 … 0, and fails the level when the count reaches -1.
    /// </summary>
    public void inNoFlyZone()
    {
        if (isGoodToGo())
            noFlyTimer = 10;
    }

    /// <summary>
    /// Cancels the countdown and shows a toast, but only while goodToGo, so leaving the zone after
    /// a crash or finish changes nothing.
    /// </summary>
    public void outNoFlyZone()
    {
        if (isGoodToGo())
        {
            noFlyTimer = -1;
            Persistent.Toast("安全区");
        }
    }

    /// <summary>
    /// Puts both engines at full at once instead of ramping them. didWarmStart makes Start skip the
    /// ground snap, and the throttle stick is pushed up to match.
    /// </summary>
    public void warmStart()
    {
        didWarmStart = true;
        engineTargAeroplane = 1;
        engineTargHelicopter = 1;

        enginePercentAeroplane = engineTargAeroplane;
        enginePercentHelicopter = engineTargHelicopter;

        ControlHandler.self.throttleStick.pushup(true);
    }

    /// <summary>
    /// Seconds since Start, added in Update; doAnimations keeps propellers 3 and 4 visible for the
    /// first 4 seconds.
    /// </summary>
    public float timeSinceStart = 0;

    public void Awake()
    {
    }

    void Start()
    {
        stopDangling = false;

        // Levels 0, 1 and 5 start with warmStart, which has to run before the isFake return so
        // even fake vehicles get full engines.
        if (LevelManager.currentLevelID == 0 || LevelManager.currentLevelID == 5 || LevelManager.currentLevelID == 1)
        {
            warmStart();
        }

        // Fake vehicles stop here, kinematic, without resetting flags or becoming self.
        if (isFake)
        {
            body.isKinematic = true;
            return;
        }


  

        if(FuelBar.self != null)
        {
            FuelBar.self.resetInterstitialTimer();
        }

        // Guarded because tracerMarkers may be empty or unassigned.
        if (tracerMarkers != null && tracerMarkers.Length > 0)
            tracerMarkerInitialScale = tracerMarkers[0].transform.localScale.x;

        resetGameFlags();

        setSkin(AirportManager.selectedAirplaneId);

        bool doWarmPositionSwitch = true;

        // Coming back to freeplay normally resumes 5 units above the last good position and
        // rotation that Update recorded, and skips the start-point placement; the reset flag is
        // cleared on use.
        if (LevelManager.isFreeplay)
        {
            if (DeleteTestStuff.resetPositionWhenReturningToFreeplay == false)
            {
                doWarmPositionSwitch = false;

                thisTransform.position = DeleteTestStuff.lastGoodPosition + (Vector3.up * 5);
                thisTransform.eulerAngles = DeleteTestStuff.lastGoodRotation;
            }

            DeleteTestStuff.resetPositionWhenReturningToFreeplay = false;
        }

        // The tutorial sets the flag so the next freeplay entry uses the airport start point
        // instead of the tutorial position.
        if (LevelManager.isTutorial)
        {
            DeleteTestStuff.resetPositionWhenReturningToFreeplay = true;
        }

        // Start points are raised by 0.8 so the wheels do not begin inside the ground.
        if (doWarmPositionSwitch && AirportManager.currentStartPoint != null)
        {
            transform.position = AirportManager.currentStartPoint.transform.position + new Vector3(0, 0.8f, 0);
            transform.rotation = AirportManager.currentStartPoint.transform.rotation;
        }

        // Without a warm start the vehicle is dropped onto whatever the downward ray hits within 8
        // units, 0.25 above the hit point; if nothing is hit it stays where it is.
        if (didWarmStart == false)
        {
            int groundterrainLayer = 5136;

            if (Physics.Raycast(transform.position, Vector3.up * -1, out hit, 8, groundterrainLayer))
            {
                transform.position = hit.point + (Vector3.up * 0.25f);
            }
        }
        // The water sound source plays nothing on its own; only its clip and volume are set here
        // and in pause and unpause.
        if (SoundHandler.self != null)
        {
            waterSource = gameObject.AddComponent<AudioSource>();
            waterSource.rolloffMode = AudioRolloffMode.Linear;
            waterSource.playOnAwake = false;
            waterSource.clip = SoundHandler.self.clip_water_external;
        }

        bikePos = 0;

        // With no level chosen the vehicle removes itself; hasInitialised is still set and self
        // stays unassigned.
        if (LevelManager.has_selected_one_level == false)
        {
            Destroy(gameObject);
            hasInitialised = true;
            return;
        }

        // The body stays frozen and uncontrollable until FixedUpdate sees frameCount above 1 and
        // unlocks it.
        thisRigidBody.constraints = RigidbodyConstraints.FreezeAll;
        Input.multiTouchEnabled = true;

        crash = false;
        crashed = false;
        isControllable = false;
        locked = true;

        // Snaps the camera to its targets right away so it does not sweep in from its old
        // position.
        CameraFollow2D.updatePositions(body.transform, camTargPos.transform, false, camTargPosFixed.transform);
        CameraFollow2D.instantUpdate(true);

        // self is assigned only after setup, so static code that checks self never sees a
        // half-initialised vehicle.
        self = this;

        hasInitialised = true;
    }

    /// <summary>
    /// Called once, on the first dampened FixedUpdate. It uses the current mission, or the pending
    /// one if none is current, to decide which attachments stay. Transport, magnet and nudge
    /// missions keep the chain as free world objects; the others destroy it. The magnet, the
    /// wrecking ball and the rope are each kept only for their own mission type.
    /// </summary>
    public void unparentAndRemoveChainParts()
    {
        var dts = DeleteTestStuff.current;

        if (DeleteTestStuff.current == null)
            dts = DeleteTestStuff.pending;

        if (dts)
        {
            if (dts.isTransport || dts.isMagnet || dts.isNudge)
            {
                releaseChain();
                // Moves the camera target away so the now-loose chain is kept in view.
                camTargPos.transform.position += Vector3.up * 8 + transform.right * 12;
            }
            else
            {
                destroyChain();
            }

            if (!dts.isMagnet)
            {
                // Unlike the chain, these use deferred Destroy, so they still exist until the end
                // of the frame.
                Destroy(magnetObject);
                Destroy(magnetVanity);
            }
            else
            {
                magnetObject.gameObject.transform.parent = null;
            }

            if (!dts.isNudge)
            {
                Destroy(wreckingBall);
                Destroy(wreckingVanity);
            }
            else
            {
                wreckingBall.gameObject.transform.parent = null;
                wreckingVanity.gameObject.transform.parent = null;
            }

            if (!dts.isRescue)
            {
                Destroy(rope);
                Destroy(ropeMarker);
            }
        }
    }

    /// <summary>
    /// Zeroes linear and angular velocity on the transform's Rigidbody, then on every descendant
    /// depth-first when doRecurse is true; transforms without a Rigidbody are passed over, but
    /// their children are still visited.
    /// </summary>
    public void recursiveSlowVelo(Transform inTransform, bool doRecurse = true)
    {
        Rigidbody rb = inTransform.GetComponent<Rigidbody>();

        if (rb != null)
        {

            rb.velocity *= 0;
            rb.angularVelocity *= 0;
        }

        if (doRecurse)
            foreach (Transform t in inTransform)
            {
                recursiveSlowVelo(t, doRecurse);
            }
    }

    /// <summary>
    /// Called from Update each frame while dangling is active. The target is the midpoint of the
    /// two bottom chain links. Because altitude is 0 whenever the vehicle is grounded, the target
    /// rises by 0.8 there and then drops by 0.2 (isNew is set true), for a net 0.6. Magnet missions
    /// move the physics body with MovePosition; other missions move only the vanity object and face
    /// it along chainBottomB. Nothing moves once the physics object has lost its Rigidbody.
    /// </summary>
    public void fixedUpdateDangler(GameObject physObject, GameObject vanityObject)
    {
        bool isNew = true;

        if (physObject.GetComponent<Rigidbody>() != null)
        {
            var targPos = (chainBottomA.transform.position + chainBottomB.transform.position) * 0.5f;

            if (altitude < 0.8f)
            {
                targPos.y += 0.8f - altitude;
            }

            if (isNew)
            {
                targPos.y += -0.2f;
            }

            // Reads DeleteTestStuff.current without a null check; Update only calls this after
            // confirming it is set.
            if (DeleteTestStuff.current.isMagnet)
            {
                physObject.GetComponent<Rigidbody>().MovePosition(targPos);
            }
            else
            {
                vanityObject.transform.position = targPos;
                vanityObject.transform.forward = chainBottomB.transform.forward;
            }
        }
    }

    /// <summary>
    /// Ends dangling for good: the static flag stops Update calling fixedUpdateDangler. The magnet
    /// and wrecking ball become normal falling bodies (the ball with gravity and mass 1). Their
    /// vanity copies are parented to them at the origin with their own Rigidbodies removed, so they
    /// simply follow.
    /// </summary>
    public static void doStopDangling()
    {
        stopDangling = true;


        if (self != null)
        {
            if (self.magnetObject != null)
            {
                self.magnetObject.GetComponent<Rigidbody>().isKinematic = false;
                if (self.magnetVanity != null)
                {
                    self.magnetVanity.transform.parent = self.magnetObject.transform;
                    self.magnetVanity.transform.localPosition = Vector3.zero;
                    Destroy(self.magnetVanity.GetComponent<Rigidbody>());
                }
            }

            if (self.wreckingBall != null)
            {
                self.wreckingBall.GetComponent<Rigidbody>().isKinematic = false;

                self.wreckingBall.GetComponent<Rigidbody>().useGravity = true;
                self.wreckingBall.GetComponent<Rigidbody>().mass = 1;

                if (self.wreckingVanity != null)
                {
                    self.wreckingVanity.transform.parent = self.wreckingBall.transform;
                    self.wreckingVanity.transform.localPosition = Vector3.zero;
                    Destroy(self.wreckingVanity.GetComponent<Rigidbody>());
                }
            }
        }
    }
    /// <summary>
    /// Reset to false in Start, so each new vehicle begins with dangling active.
    /// </summary>
    public static bool stopDangling = false;

    /// <summary>
    /// Lifts the player vehicle and all four chain pieces together so altitude becomes at least 10;
    /// for example altitude 4 moves everything up 6. It uses the altitude from the last doCombined
    /// and does not cast a new ray.
    /// </summary>
    public void altitudeCheck()
    {
        float leastAltitude = 10;

        float currentAltitude = altitude;

        if (currentAltitude < leastAltitude)
        {
            float dif = leastAltitude - currentAltitude;

            // playerCar is the static self, while the chain pieces belong to this instance; the
            // two only match when this is the player vehicle.
            playerCar.transform.position += Vector3.up * dif;

            chainBottomA.transform.position += Vector3.up * dif;
            chainBottomB.transform.position += Vector3.up * dif;
            chainTopA.transform.position += Vector3.up * dif;
            chainTopB.transform.position += Vector3.up * dif;
        }
    }

    /// <summary>
    /// Reset to 0 in Start.
    /// </summary>
    public static float bikePos = 0;

    /// <summary>
    /// Starts true, but Start sets it false and FixedUpdate turns it back on once the body is
    /// unlocked.
    /// </summary>
    public static bool isControllable = true;

    /// <summary>
    /// crash is the request raised by setCrashed; crashed is the state Update latches from it while
    /// controllable.
    /// </summary>
    static bool crash = false;

    static bool crashed = false;

    static bool finished = false;

    static bool doingTimeout = false;

    /// <summary>
    /// Counted down once per FixedUpdate; reaching -1 completes the level, and -1 also means no
    /// countdown.
    /// </summary>
    static int timeoutCount = -1;

    /// <summary>
    /// Clearance under the vehicle, written by doCombined: 0 whenever onGround, otherwise at least
    /// about 2.48.
    /// </summary>
    public static float altitude = 0;

    void Update()
    {
        timeSinceStart += Time.deltaTime;

        bool didHook = false;

        // The bottom links count as hooked when a transport mission has nothing grabbed or a nudge
        // mission has nudged every target.
        if (DeleteTestStuff.current != null && ((DeleteTestStuff.current.isTransport && Game_Grabbing.currentGrabbable == null) || (DeleteTestStuff.current.isNudge && Game_Nudge.numNudged == Game_Nudge.maxNudges)))
        {
            didHook = true;
        }


        if (chainBottomA != null)
        {

            // The colliders are fetched once and reused; chainBottomB is assumed to be present
            // whenever chainBottomA is.
            if (cachedColliderA == null)
            {
                cachedColliderA = chainBottomA.GetComponent<CapsuleCollider>();
                cachedColliderB = chainBottomB.GetComponent<CapsuleCollider>();
            }
        }

        if (cachedColliderA != null)
        {
            // Hooked links become triggers so they stop colliding; the flag is only written when
            // it changes.
            if (cachedColliderA.isTrigger != didHook)
            {
                cachedColliderA.isTrigger = didHook;
            }


            if (cachedColliderB.isTrigger != didHook)
            {
                cachedColliderB.isTrigger = didHook;
            }
        }


        // Dangling runs before the isFake return, so it also moves attachments on fake vehicles.
        if (stopDangling == false && DeleteTestStuff.current != null)
        {
            if (DeleteTestStuff.current.isMagnet)
            {
                fixedUpdateDangler(magnetObject, magnetVanity);
            }

            if (DeleteTestStuff.current.isNudge)
            {
                fixedUpdateDangler(wreckingBall, wreckingVanity);
            }
        }

        if (isFake)
            return;

        // The first Update only reports the vehicle as loaded and returns, so frameCount does not
        // advance on that frame.
        if (didRegister == false)
        {
            didRegister = true;

            LevelManager.RegisterBikeDidLoad();

            return;
        }

        // Counts Update frames spent crashed and resets to 0 otherwise.
        if (crashed)
        {
            crashCounter++;
        }
        else
        {
            crashCounter = 0;
        }

        if (LevelManager.playing && LevelManager.loading == false)
        {
            Persistent.checkEscapeKeyForExitScreen();
        }

        // After more than 30 crashed frames a restart needs two things in order: a frame with no
        // touches at all, then the throttle held down. A touch still held from before therefore
        // cannot trigger the restart.
        if (crashCounter > 30)
        {
            if (Input.touchCount == 0)
            {
                had_a_small_period_where_nothing_was_getting_touched = true;
            }

            if (had_a_small_period_where_nothing_was_getting_touched == true)
            {
                bool areTouchingScreen = false;

                if (ControlHandler.throttleDown)
                {
                    areTouchingScreen = true;
                }

                if (areTouchingScreen)
                {
                    LevelManager.restartLevel();
                }
            }
        }

        if (isControllable)
        {
            // Latches the crash once: the camera stops looking at its target and control is
            // removed, so this block is not re-entered.
            if (crash && !crashed)
            {
                CameraFollow2D.self.camLookTarget = null;
                isControllable = false;
                crashed = true;
            }


            if (LevelManager.isTutorial == false)
            {
                // Freeplay resumes from this position, so it is only recorded while controllable
                // and outside the tutorial.
                DeleteTestStuff.lastGoodPosition = transform.position;
                DeleteTestStuff.lastGoodRotation = transform.eulerAngles;
            }

            // Height is hard-capped at 300 by moving the vehicle, without touching its velocity.
            if (transform.position.y > 300)
            {
                transform.position = new Vector3(transform.position.x, 300, transform.position.z);
            }

            // Beyond ±1550 on x or z a pull-back acceleration grows with the square of the
            // overshoot: heliSpeeds.x times overshoot squared times 0.1. With the default 0.14, 10
            // units over gives 0.14 × 100 × 0.1 = 1.4.
            float limit = 1550;

            if (FrameTicker.noEffects && Instructor.isFlashing == false)
            {
                if (transform.position.x > limit)
                {
                    float dif = thisTransform.position.x - limit;
                    thisBody.AddForce(new Vector3(heliSpeeds.x * dif * dif * -0.1f, 0, 0), ForceMode.Acceleration);
                }

                if (transform.position.x < -limit)
                {
                    float dif = (-limit) - thisTransform.position.x;
                    thisBody.AddForce(new Vector3(heliSpeeds.x * dif * dif * 0.1f, 0, 0), ForceMode.Acceleration);
                }

                if (transform.position.z > limit)
                {
                    float dif = thisTransform.position.z - limit;
                    thisBody.AddForce(new Vector3(0, 0, heliSpeeds.x * dif * dif * -0.1f), ForceMode.Acceleration);
                }
                if (transform.position.z < -limit)
                {
                    float dif = (-limit) - thisTransform.position.z;
                    thisBody.AddForce(new Vector3(0, 0, heliSpeeds.x * dif * dif * 0.1f), ForceMode.Acceleration);
                }
            }
        }

        // Both grounded and airborne flight use 20% of the aeroplane engine target as the pitch
        // target.
        if (goodToGo == false)
        {
            pitchTarg = 0;
        }
        else
        {
            if (onGround)
            {
                pitchTarg = engineTargAeroplane * 0.2f;
            }
            else
            {
                pitchTarg = engineTargAeroplane * 0.2f;
            }
        }

        bool alwaysMaxPitch = true;
        float fadeSpeed = 1;

        float mValueAdjusted = 1;
        // Speed raises the pitch target: forward speed 10 and side speed 2 give 1 + 0.5 + 0.1 =
        // 1.6.
        mValueAdjusted += Mathf.Abs(forwardSpeed) / 20 + Mathf.Abs(sideSpeed) / 20;

        if (alwaysMaxPitch)
        {
            if (mValueAdjusted < 0.1f)
                mValueAdjusted = 0.1f;
        }

        pitchTarg *= mValueAdjusted;

        // The pitch catches up four times faster while the throttle is more than 0.05 away from
        // its 0.5 centre.
        if (Mathf.Abs(ControlHandler.throttleAmount - 0.5f) > 0.05f)
            fadeSpeed = 4;

        pitchPercent += (pitchTarg - pitchPercent) * Time.deltaTime * fadeSpeed;

        // With alwaysMaxPitch true this branch always runs, and since pitch only decreases and is
        // clamped from below it settles at 0.5. The audio pitch is then 0.5 + pitchPercent; engine
        // target 1 with the speeds above gives a target of 0.2 × 1.6 = 0.32, so the pitch
        // approaches 0.82.
        if (enginePercentCombined > 0.01 || alwaysMaxPitch)
            pitch = Mathf.Clamp(pitch - (Time.deltaTime * 1), 0.5f, 1.8f);
        else
        {
            pitch = 0;
            pitchPercent = 0;
        }

        propSource.pitch = pitch + pitchPercent;
        propSource2.pitch = pitch + pitchPercent;

        // Used by FixedUpdate both to unlock the body and to time the HUD refresh.
        frameCount++;
    }

    /// <summary>
    /// Setting timeScale to 0 also stops FixedUpdate; the paused flag additionally blocks the
    /// flight code if a physics step still runs.
    /// </summary>
    public static void pause()
    {
        Time.timeScale = 0;

        if (self != null)
        {
            self.paused = true;
            self.propSource.volume = 0;
            self.propSource2.volume = 0;

            if (self.waterSource)
                self.waterSource.volume = 0;
        }
    }

    /// <summary>
    /// Restores timeScale to exactly 1 and every volume to full, whatever they were before pausing.
    /// </summary>
    public static void unpause()
    {
        Time.timeScale = 1;

        if (self != null)
        {
            self.paused = false;
            self.propSource.volume = 1;
            self.propSource2.volume = 1;

            if (self.waterSource)
                self.waterSource.volume = 1;
        }
    }

    /// <summary>
    /// Returns -1 when no player vehicle has been set up.
    /// </summary>
    public static int getFixedFrameCount()
    {
        if (self != null)
            return self.fixedFrameCount;

        return -1;
    }

    static string formatTime(float inVal)
    {
        string ret = inVal.ToString("#.#");
        if (inVal < 0.1f)
            ret = "0.0";

        if (inVal < 1)
            ret = "0" + ret;

        if (ret.IndexOf(".") == -1)
            ret += ".0";

        return ret;
    }

    bool had_a_small_period_where_nothing_was_getting_touched = false;

    bool paused = false;

    int fixedFrameCount = 0;

    [Header("Falling Speed")]
    float maxFallingSpeed = 8;

    bool forceUpdateCounter;

    /// <summary>
    /// Number of early physics steps that zero the chain and vehicle velocities; the first of them
    /// also releases or removes the chain parts.
    /// </summary>
    public int physicsDampenCount = 1;

    void FixedUpdate()
    {
        if (physicsDampenCount > 0)
        {
            physicsDampenCount--;

            // releasedChain makes the chain release happen only once, even if physicsDampenCount
            // is raised above 1.
            if (releasedChain == false)
            {
                releasedChain = true;

                unparentAndRemoveChainParts();
            }

            // Each piece is checked because destroyChain may already have removed it.
            if (chainTopA != null)
            {
                recursiveSlowVelo(chainTopA.transform);
            }

            if (chainTopB != null)
            {
                recursiveSlowVelo(chainTopB.transform);
            }


            if (chainBottomA != null)
            {
                recursiveSlowVelo(chainBottomA.transform);
            }

            if (chainBottomB != null)
            {
                recursiveSlowVelo(chainBottomB.transform);
            }
            // The vehicle itself is stopped without recursion, so its child objects keep their own
            // velocities.
            recursiveSlowVelo(transform, false);
        }

        // The two blend weights always add up to 1; osPlaneAmount 0.3 gives 30% aeroplane forces
        // and 70% helicopter forces.
        airplanePercent = ControlHandler.osPlaneAmount;
        helicopterPercent = 1 - airplanePercent;


        if (timeoutCount > -1)
        {
            timeoutCount--;

            if (timeoutCount == -1)
            {
                Debug.Log("2222");
                LevelManager.LevelComplete();
            }
        }

        if (paused == false)
        {
            // The unlock needs frameCount above 1, which means two Updates after the registration
            // frame. Engine sounds only start when a level was selected.
            if (locked && isControllable == false)
            {
                if (frameCount > 1)
                {
                    locked = false;
                    isControllable = true;
                    thisBody.constraints = RigidbodyConstraints.None;
                    if (LevelManager.has_selected_one_level)
                    {
                        propSource.Play();
                        propSource2.Play();
                    }
                }
            }

            if (isFake)
            {
                return;
            }

            // Drive missions skip the HUD text and all flight physics; this line needs a current
            // mission to be set.
            if (DeleteTestStuff.current.isDrive)
            {
                return;
            }

            if (goodToGo)
            {
                // Runs only on fixed steps divisible by 100, alternating two warnings by whether
                // the remaining count is even, and fails the level on the step the count reaches
                // -1.
                if (fixedFrameCount % 100 == 0 && noFlyTimer > -1)
                {
                    if (noFlyTimer % 2 == 0)
                    {
                        Persistent.Toast("转向! (" + noFlyTimer + ")");
                    }
                    else
                    {
                        Persistent.Toast("舱内压力低! (" + noFlyTimer + ")");
                    }

                    noFlyTimer--;

                    if (noFlyTimer == -1)
                    {
                        Persistent.crash_reason = Persistent.CRAASH_REASON_OOB;
                        Moo_LevelFailed.reasonString = "你放弃了任务!";
                        LevelManager.LevelCrash();
                    }
                }
                // Uses the Update frame counter, so the text refreshes on fixed steps that fall on
                // frames divisible by 10; one such frame can refresh it several times.
                if (frameCount % 10 == 0 || forceUpdateCounter)
                {
                    forceUpdateCounter = false;

                    // Several mission blocks may each set the text; the last matching block in
                    // this order wins.
                    if (AirportManager.currentEndPoint != null)
                    {
                        if(LevelManager.isDriving)
                        {
                            MooHud.setText("Drive Time!");
                        }
                        if (LevelManager.isFreeplay)
                        {
                            MooHud.setText("Free Play");
                        }
                        if (DeleteTestStuff.current.isHoopy)
                        {
                            // Loop ids start at 0, so highestId 4 means 5 loops in total.
                            int numLoops = LoopScript.highestId + 1;
                            int ourLoop = LoopScript.currentId;

                            string blargh = "[点:" + TT.blue(((ourLoop) + string.Empty)) + "/" + TT.blue((numLoops + string.Empty)) + "]";

                            MooHud.setText(blargh);
                        }

                        if (DeleteTestStuff.current.isRescue)
                        {
                            // Three cases: passengers still hanging on show the saved count; once
                            // all are saved the distance to the end point is shown; otherwise the
                            // saved count is shown with the distance to the midpoint.
                            if (Game_Passenger.numHangersOn > 0 && !pastMidPoint)
                            {
                                MooHud.setText("保存: " + TT.red((Game_Passenger.numCollected) + string.Empty) + "/" + TT.blue((Game_Passenger.maxPassengers) + string.Empty));
                            }
                            else if (pastMidPoint)
                            {
                                float distance = (AirportManager.currentEndPoint.transform.position - self.transform.position).magnitude;
                                MooHud.setText(String.Format("距离: {0}", (TT.blue(TT.formatDistance(distance) + "米"))));
                            }
                            else
                            {
                                // The midpoint distance ignores height by zeroing y, unlike the
                                // other distances, which are full 3D.
                                Vector3 distanceV = AirportManager.currentMidPoint.transform.position - self.transform.position;
                                distanceV.Scale(new Vector3(1, 0, 1));
                                float distance = distanceV.magnitude;

                                string blargh = "保存: " + TT.red((Game_Passenger.numCollected) + string.Empty) + "/" + TT.blue((Game_Passenger.maxPassengers) + string.Empty);

                                blargh += "\n" + "距离: " + TT.blue(TT.formatDistance(distance)) + "米";

                                MooHud.setText(blargh);
                            }
                        }

                        if (DeleteTestStuff.current.isTransport)
                        {
                            // Once every target object has been dropped the text switches to the
                            // distance to the exit trigger.
                            if (Game_Grabbing.numDropped == DeleteTestStuff.current.targetObjects.Count)
                            {
                                float distance = (transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude;
                                MooHud.setText(String.Format("返程: {0}", (TT.blue(TT.formatDistance(distance) + "米"))));
                            }
                            else
                            {
                                // targetIndex is zero-based, hence the +1.
                                string blargh = "任务物体 " + (Game_Grabbing.targetIndex + 1) + " / " + DeleteTestStuff.current.targetObjects.Count + "\n";

                                // With nothing grabbed the distance is to the next target; while
                                // carrying, it is to the drop point.
                                if (Game_Grabbing.currentGrabbable == null)
                                {
                                    if (Game_Grabbing.currentTarget != null)
                                    {
                                        float distance = (transform.position - Game_Grabbing.currentTarget.transform.position).magnitude;
                                        MooHud.setText(blargh + String.Format("距离: {0}", (TT.blue(TT.formatDistance(distance) + "米"))));
                                    }
                                    else
                                    {
                                        MooHud.setText("...");
                                    }
                                }
                                else
                                {
                                    float distance = (transform.position - DeleteTestStuff.current.droppoint.transform.position).magnitude;
                                    MooHud.setText(blargh + String.Format("距离: {0}", (TT.blue(TT.formatDistance(distance) + "米"))));
                                }
                            }
                        }
                        if (DeleteTestStuff.current.isMagnet)
                        {
                            // After all pins are lifted the text shows the distance to the drop
                            // point until a valid drop-off, then the distance to the exit.
                            if (Game_Magnet.numLifted == Game_Magnet.maxPins)
                            {
                                if (Game_Magnet.hadValidDropoff)
                                {
                                    float distance = (transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude;
                                    MooHud.setText(String.Format("返程: {0}", (TT.blue(TT.formatDistance(distance) + "米"))));
                                }
                                else
                                {
                                    float distance = (transform.position - DeleteTestStuff.current.droppoint.transform.position).magnitude;
                                    MooHud.setText(String.Format("放置点: {0}", (TT.blue(TT.formatDistance(distance) + "米"))));
                                }
                            }
                            else
                            {
                                string blargh = String.Format("尖刺: {0}/{1}", (TT.blue((Game_Magnet.numLifted).ToString())), (TT.blue((Game_Magnet.maxPins).ToString())));
                                MooHud.setText(blargh);
                            }
                        }
                        if (DeleteTestStuff.current.isNudge)
                        {
                            if (Game_Nudge.numNudged == Game_Nudge.maxNudges)
                            {
                                float distance = (transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude;
                                MooHud.setText(String.Format("放置点: {0}", (TT.blue(TT.formatDistance(distance) + "米"))));
                            }
                            else
                            {
                                string blargh = String.Format("目标: {0}/{1}", (TT.blue((Game_Nudge.numNudged).ToString())), (TT.blue((Game_Nudge.maxNudges).ToString())));
                                MooHud.setText(blargh);
                            }
                        }

                        if (DeleteTestStuff.current.isMissile)
                        {
                            // Both branches print the same exploded/total count.
                            if (TargetLocator.numTargsExploded() < TargetLocator.numTargs())
                            {
                                string blargh = String.Format("目标: {0}/{1}", (TT.blue((TargetLocator.numTargsExploded()).ToString())), (TT.blue((TargetLocator.numTargs()).ToString())));
                                MooHud.setText(blargh);
                            }
                            else
                            {
                                string blargh = String.Format("目标: {0}/{1}", (TT.blue((TargetLocator.numTargsExploded()).ToString())), (TT.blue((TargetLocator.numTargs()).ToString())));
                                MooHud.setText(blargh);
                            }
                        }
                    }
                }
            }

            // Order matters: damping first, then engines, wheels and altitude, which the
            // aeroplane, helicopter and animation steps read.
            if (crash == false)
            {
                dampenPlane();

                doCombined();

                doAirplane();

                doHelicopter();

                doAnimations();
            }
        }

        fixedFrameCount++;
    }

    /// <summary>
    /// x scales sideways strafing and the boundary pull-back, y scales hover force above 0.55
    /// throttle, and z scales forward/back helicopter drive.
    /// </summary>
    public Vector3 heliSpeeds = new Vector3(0.14f, 1, 0.4f);
    /// <summary>
    /// Multiplies the hover force whenever the throttle is below 0.4.
    /// </summary>
    public float descentSpeed = 4;

    /// <summary>
    /// Per-step multiplicative damping. In the air velocity keeps 95% per step, so after 10 steps
    /// about 60% remains; after two grounded steps in a row it keeps 94%. Angular velocity keeps
    /// 80% either way.
    /// </summary>
    void dampenPlane()
    {
        if (cancelHeliForces || cancelPlaneForces)
            return;

        if (crash)
        {
            body.angularVelocity = body.angularVelocity * 0.1f;
            body.velocity *= 0.1f;
        }
        else
        {
            if (onGround && lastOnGround)
            {
                body.angularVelocity = body.angularVelocity * 0.8f;
                body.velocity *= 0.94f;
            }
            else
            {
                body.angularVelocity = body.angularVelocity * 0.8f;
                body.velocity *= 0.95f;
            }
        }
    }

    void doAnimations()
    {
        aileronLtarg = 0;
        aileronRtarg = 0;
        rudderTarg = 0;
        elevatorsTarg = 0;

        float val = 40;
        float side = 20;

        // Left gives dir 1: the ailerons go to ±20 degrees in opposite directions and the rudder
        // to 20 × 0.4444 ≈ 8.9.
        if (ControlHandler.leftDown || ControlHandler.rightDown)
        {
            float dir = ControlHandler.leftDown ? 1 : -1;

            aileronLtarg = side * dir;
            aileronRtarg = side * -dir;
            rudderTarg = side * 0.4444f * dir;
        }

        // Pitch input overrides the roll ailerons. Up with left held gives left -40 and right -20;
        // up alone gives both -40, and the elevators go to -20 for up.
        if (ControlHandler.upDown || ControlHandler.downDown)
        {
            float dir = ControlHandler.upDown ? 1 : -1;

            if (ControlHandler.leftDown)
            {
                aileronLtarg = val * -dir;
                aileronRtarg = side * -dir;
            }
            else if (ControlHandler.rightDown)
            {
                aileronLtarg = side * - dir;
                aileronRtarg = val * -dir;
            }
            else
            {
                aileronLtarg = val * -dir;
                aileronRtarg = val * -dir;
            }

            elevatorsTarg = side * -dir;
        }

        aileronLactual += (aileronLtarg - aileronLactual) / 10;
        aileronRactual += (aileronRtarg - aileronRactual) / 10;
        rudderActual += (rudderTarg - rudderActual) / 10;
        elevatorsActual += (elevatorsTarg - elevatorsActual) / 10;

        if (wingFlaps_Left != null && wingFlaps_Right != null)
        {
            // Later flaps move less: indexes 0, 1 and 2 use factors 0.7, 0.35 and 0.175. The loop
            // runs over the left array's length, so the right array must be at least as long.
            for (int i = 0; i < wingFlaps_Left.Length; i++)
            {
                float factor = 0.7f;

                if (i == 1)
                    factor *= 0.5f;
                if (i == 2)
                    factor *= 0.25f;

                wingFlaps_Left[i].transform.localEulerAngles = new Vector3(aileronLactual * factor, wingFlaps_Left[i].transform.localEulerAngles.y, wingFlaps_Left[i].transform.localEulerAngles.z);
                wingFlaps_Right[i].transform.localEulerAngles = new Vector3(aileronRactual * factor, wingFlaps_Right[i].transform.localEulerAngles.y, wingFlaps_Right[i].transform.localEulerAngles.z);
            }
        }
        if (rudder)
            rudder.transform.localEulerAngles = new Vector3(0, rudderActual, 0);
        if (rudder2)
            rudder2.transform.localEulerAngles = new Vector3(0, rudderActual, 0);

        // The front wheels steer opposite the rudder at a quarter of its angle.
        if (wheel_front_left)
            wheel_front_left.transform.localEulerAngles = new Vector3(0, rudderActual * -0.25f, 0);
        if (wheel_front_right)
            wheel_front_right.transform.localEulerAngles = new Vector3(0, rudderActual * -0.25f, 0);
        if (elevators)
            elevators.transform.localEulerAngles = new Vector3(elevatorsActual, elevators.transform.localEulerAngles.y, elevators.transform.localEulerAngles.z);
        if (elevators2)
            elevators2.transform.localEulerAngles = new Vector3(elevatorsActual, elevators2.transform.localEulerAngles.y, elevators2.transform.localEulerAngles.z);

        float enginePercent = enginePercentHelicopter;

        if (ControlHandler.osplane_enabled)
            enginePercent = enginePercentAeroplane;

        // This last assignment decides the value: propeller spin uses the absolute combined engine
        // level, floored at 0.02.
        enginePercent = Mathf.Clamp(Mathf.Abs(enginePercentCombined), 0.02f, 1000);

        // Adds 100 × the engine level in degrees per step, plus a tiny random amount; combined 0.5
        // turns 50 degrees per step.
        if (propellor1)
            propellor1.transform.localEulerAngles += new Vector3(0, enginePercent * 100 + UnityEngine.Random.value * 0.01f, 0);
        if (propellor2)
            propellor2.transform.localEulerAngles += new Vector3(0, enginePercent * 100 + UnityEngine.Random.value * 0.01f, 0);

        if (propellor3 && propellor4)
        {
            // The extra propellers show while the aeroplane engine is above 0.1, or during the
            // first 4 seconds.
            bool propsActive = enginePercentAeroplane > 0.1f || timeSinceStart < 4f;
            if (propellor3.gameObject.activeSelf != propsActive)
                propellor3.gameObject.SetActive(propsActive);
            if (propellor4.gameObject.activeSelf != propsActive)
                propellor4.gameObject.SetActive(propsActive);
        }

        // Tilts from 0 to 90 degrees as osPlaneAmount goes from 0 to 1.
        if (engineBit)
            engineBit.transform.localEulerAngles = new Vector3(ControlHandler.osPlaneAmount * 90, 0, 0);

        lastFoldActual = fold_actual;
        fold_actual += (fold_targ - fold_actual) / 14;
        flap_actual += (flap_targ - flap_actual) / 20;

        var lastActual = rearDoorActual;

        rearDoorActual += (rearDoorTarg - rearDoorActual) / 14;

        // The previous door angle must be read before the update so the crossing of -10 (closing)
        // is seen only on the step it happens.
        if (DeleteTestStuff.current.isHerc && lastActual < -10f && rearDoorActual >= -10f)
        {
            self.hideBackGuys();
        }


        

        if (DeleteTestStuff.current.isHerc)
        {
            if (rearDoorActual > -1 && lastActual <= -1)
            {
                cockpitObject.gameObject.SetActive(false);

                hideBackGuys();
            }

            if (rearDoorActual < -1 && lastActual >= -1)
            {
                cockpitObject.gameObject.SetActive(true);
            }
        }

        Vector3 vel = thisBody.velocity;
        vel.y = 0;


        bool wasJerking = Game_Herc.wasPinchingLastFrame;

        // The door needs horizontal speed under 1 with no pinch last frame; the gear needs
        // horizontal speed under √20 ≈ 4.47. Vertical speed is ignored by zeroing y.
        bool stillForDoor = vel.sqrMagnitude < 1f && !wasJerking;
        bool slowForGear = vel.sqrMagnitude < 20f;


        // Grounded altitude is 0, and otherwise it is at least about 2.48, so a slow vehicle on
        // the ground or just above it drops the gear and lowers the flaps.
        if (altitude < 4.24f && slowForGear)
        {
            fold_targ = 0f;
            flap_targ = 90f;
        }
        else
        {
            fold_targ = 90;
            flap_targ = 0f;
        }

        // The door target and folding flags reset every step, so the door closes again as soon as
        // any open condition stops holding.
        rearDoorTarg = 0;
        foldingIn = true;
        foldingOut = false;

        // Because altitude is 0 only when grounded, below 1.24 means on the ground; the door opens
        // only in the pickup or exit area that the mission enables.
        if (altitude < 1.24f && DeleteTestStuff.current.isHerc && stillForDoor)
        {
            if ((DeleteTestStuff.current.openDoorOnPickup && BoardingTriggers.inPickupArea) || (DeleteTestStuff.current.openDoorOnDropoff && BoardingTriggers.inExitArea))
            {
                rearDoorTarg = -46;
                foldingOut = true;
                foldingIn = false;
            }
        }

        if (rearDoorObject != null)
            rearDoorObject.transform.localEulerAngles = new Vector3(rearDoorActual, 0, 0);

		// Left flaps turn on negative z, right flaps on positive z, and middle flaps on x at twice
		// the angle.
		foreach (GameObject go in flap_left)
		{
			go.transform.localEulerAngles = new Vector3(0, 0, -flap_actual);
		}

		foreach (GameObject go in flap_right)
		{
			go.transform.localEulerAngles = new Vector3(0, 0, flap_actual);
		}

		foreach (GameObject go in flap_mid)
		{
			go.transform.localEulerAngles = new Vector3(flap_actual * 2, 0, 0);
		}

        if (fold_left != null)
        {
            foreach (GameObject go in fold_left)
            {
                go.transform.localEulerAngles = new Vector3(0, 0, fold_actual);
            }
        }

        if (fold_right != null)
        {
            foreach (GameObject go in fold_right)
            {
                go.transform.localEulerAngles = new Vector3(0, 0, -fold_actual);
            }
        }

        if (fold_mid != null)
        {
            foreach (GameObject go in fold_mid)
            {
                go.transform.localEulerAngles = new Vector3(fold_actual, 0, 0);
            }
        }

        // Middle fold parts shrink as the gear folds (90 gives 0) and hide under 10%. Scale is
        // only written when it differs from the target.
        float scaleSet = (90 - fold_actual) / 90;
        bool active = scaleSet > 0.1f;

        if (fold_mid != null)
        {
            foreach (GameObject go in fold_mid)
            {
                if (go.activeSelf != active)
                    go.SetActive(active);

                if (go.transform.localScale.x != scaleSet)
                {
                    go.transform.localScale = Vector3.one * scaleSet;
                }
            }
        }

        // The sounds play on rising edges only. lastFoldingOut starts true, so no gear-down sound
        // plays on the first step, while the gear-up sound does.
        if (foldingIn && lastFoldingIn == false)
        {
            SoundHandler.playClip(SoundHandler.self.clip_gear_up, true, 0.15f);
        }

        if (foldingOut && lastFoldingOut == false)
        {
            SoundHandler.playClip(SoundHandler.self.clip_gear_down,true, 0.15f);
        }

        lastFoldingIn = foldingIn;
        lastFoldingOut = foldingOut;


        if (hasFinished == false && hasCrashed == false)
        {
            // While counting down, a toast and stall sound fire at 50, 30 and 10 and are cleared
            // at 40, 20 and 0; the count stops at -1.
            if (low_alt_timer > -1)
            {
                low_alt_timer--;

                if (low_alt_timer == 50 || low_alt_timer == 30 || low_alt_timer == 10)
                {
                    Persistent.Toast("低的高度!");
                    SoundHandler.playClip(SoundHandler.self.clip_stall, true, 1);
                }

                if (low_alt_timer == 40 || low_alt_timer == 20 || low_alt_timer == 0)
                {
                    Persistent.Toast(" ");
                    SoundHandler.playClip(SoundHandler.self.clip_stall, false, 1);
                }
            }
            else
            {
                if (altitude > 2.5)
                {
                    has_been_high = true;
                }

                if (has_been_high && altitude < 2 && last_altitude >= 2)
                {
                    if (onGround == false && fixedFrameCount > 200)
                    {
                        low_alt_timer = 51;
                    }
                }
            }
        }

        if (finished == false && hasCrashed == false)
        {
            if (DeleteTestStuff.current.isRescue)
            {
                // The rope shows by default and is hidden once nobody is left to pick up, everyone
                // is collected, or the vehicle is above 20 with no one hanging on.
                pickupState = true;

                if (Game_Passenger.numHangersOnOrWalkers == 0)
                {
                    pickupState = false;
                }

                if (Game_Passenger.numCollected == Game_Passenger.maxPassengers)
                {
                    pickupState = false;
                }

                if (altitude > 20 && Game_Passenger.numHangersOnOrWalkers == 0)
                {
                    pickupState = false;
                }
                if (pickupState != lastPickupState)
                {
                    rope.gameObject.SetActive(pickupState);
                    ropeMarker.gameObject.SetActive(pickupState);
                    if (pickupState == false)
                    {
                        rope.gameObject.transform.localPosition = Vector3.zero;
                        ropeMarker.gameObject.transform.localPosition = Vector3.zero;
                    }
                }

                if (pickupState == true)
                {
                    int groundterrainLayer = (1 << LayerMask.NameToLayer("ground_terrain")) | (1 << LayerMask.NameToLayer("based")) | (1 << LayerMask.NameToLayer("Water"));

                    // The rope marker is placed on the first ground, base or water surface within
                    // 120 units below the rope, or back at its local origin if there is none.
                    if (Physics.Raycast(rope.transform.position, Vector3.up * -1, out hit, 120, groundterrainLayer))
                    {
                        ropeMarker.transform.position = hit.point;
                    }
                    else
                    {
                        ropeMarker.transform.localPosition = Vector3.zero;
                    }

                    rope.transform.eulerAngles = Vector3.zero;
                    ropeMarker.transform.eulerAngles = Vector3.zero;
                }
            }

            lastPickupState = pickupState;

            // Tracer visibility is compared with lastTracerState so the objects are only toggled
            // on a change.
            bool showTracers = altitude < 0.8888f && onGround == false;

            for (int i = 0; i < tracers.Length; i++)
            {
                if (showTracers != lastTracerState)
                {
                    tracers[i].SetActive(showTracers);
                    tracerMarkers[i].SetActive(showTracers);

                    if (showTracers == false)
                    {
                        tracerMarkers[i].transform.localPosition = Vector3.zero;
                    }
                }


                if (showTracers)
                {
                    int groundterrainLayer = (1 << LayerMask.NameToLayer("ground_terrain")) | (1 << LayerMask.NameToLayer("based")) | (1 << LayerMask.NameToLayer("Water"));

                    if (Physics.Raycast(tracers[i].transform.position, Vector3.up * -1, out hit, 8, groundterrainLayer))
                    {
                        tracerMarkers[i].transform.position = hit.point;
                    }
                    else
                    {
                        tracerMarkers[i].transform.localPosition = Vector3.zero;
                    }
                    tracers[i].transform.eulerAngles = Vector3.zero;
                    // The marker pulses around its initial scale by ±0.1 following sin(Time.time).
                    tracerMarkers[i].transform.localScale = Vector3.one * (tracerMarkerInitialScale + Mathf.Sin(Time.time) * 0.1f);
                    tracerMarkers[i].transform.eulerAngles = Vector3.zero;
                }
            }

   
                // The puffers sit 0.1 above the ground point found within 20 units below; they are
                // hidden if the ray misses or the vehicle is higher than that.
                if (altitude < 20)
                {
                    int groundterrainLayer = 5136;

                    if (Physics.Raycast(transform.position, Vector3.up * -1, out hit, 20, groundterrainLayer))
                    {
                        HeliPuffer.transform.position = hit.point + Vector3.up * 0.1f;


                        WaterPuffer.transform.position = hit.point + Vector3.up * 0.1f;

                        if(HeliPuffer.activeSelf == false)
                        HeliPuffer.SetActive(true);

                        if (overWater)
                        {
                            if(WaterPuffer.activeSelf == false)
                                WaterPuffer.SetActive(true);
                        }else if(WaterPuffer.activeSelf)
                        {
                            WaterPuffer.SetActive(false);

                        }
                    }
                    else
                    {
                        if (HeliPuffer.activeSelf)
                            HeliPuffer.SetActive(false);
                        if (WaterPuffer.activeSelf)
                            WaterPuffer.SetActive(false);
                    }
                }
                else
                {
                    if (HeliPuffer.activeSelf)
                        HeliPuffer.SetActive(false);
                    if (WaterPuffer.activeSelf)
                        WaterPuffer.SetActive(false);
                }
            

            if (showTracers)
            {
                // Scrolls the tracer texture sideways with sin(Time.time) while tracers are shown.
                tracerMat.mainTextureOffset = new Vector2(Mathf.Sin(Time.time), 0);
            }

            lastTracerState = showTracers;
        }
    }

    float sidewaysCurveTarg;

    float sidewaysCurveActual;

    public float forwardsCurveTarg;

    public float forwardsCurveActual;

    float antiGravActual;

    /// <summary>
    /// Set at the end of doCombined to the altitude it just computed.
    /// </summary>
    float last_altitude = 0;

    void doCombined()
    {
        if (hasFinished == false)
        {
            // On the ground the aeroplane target is 0, 0.8 with the throttle held, or -0.4 with
            // the brake, which wins if both are held; it is then scaled by throttleAmount, so
            // throttle held at 0.5 gives 0.4.
            if (onGround)
            {
                engineTargAeroplane = 0;


                if (ControlHandler.throttleDown)
                {
                    engineTargAeroplane = 0.8f;
                }
                if (ControlHandler.brakeDown)
                {
                    engineTargAeroplane = -0.4f;
                }

                engineTargAeroplane *= ControlHandler.throttleAmount;
            }
            else
            {
                // In the air the target never drops below 0.14: 0.14 + 0.86 × throttle, so
                // throttle 0.5 gives 0.57 and braking halves that to 0.285.
                float planePartThrottle = 0.86f * ControlHandler.throttleAmount;

                engineTargAeroplane = 0.14f + planePartThrottle;

                if (ControlHandler.brakeDown)
                    engineTargAeroplane *= 0.5f;
            }
        }
        else
        {
            // After finishing, the aeroplane engine runs full in the air and stops on the ground,
            // and the helicopter engine is cut.
            if (onGround == false)
            {
                engineTargAeroplane = 1;
            }
            else {
                engineTargAeroplane = 0;
            }
            engineTargHelicopter = 0;
        }

        if (hasFinished == false && onGround == false)
        {
            if (AirportManager.currentWindPoint != null)
            {
                if (cancelHeliForces == false && cancelPlaneForces == false)
                {
                    // Wind pushes along the wind point's forward direction, scaled by its x scale
                    // and by helicopterPercent. With a step of 0.02, scale 1 and full helicopter
                    // weight the force is about 0.02 × 1284.8 ≈ 25.7.
                    body.AddForce((AirportManager.currentWindPoint.transform.forward * AirportManager.currentWindPoint.transform.localScale.x) * Time.deltaTime * helicopterPercent * 128.4824f * 5 * 2);
                }
            }
        }

        // Grounded helicopter mode grips (stiffness 1) unless that axis has input. Aeroplane mode
        // rolls freely forward with 0.8 side grip and brakes only below 0.1 throttle.
        if (onGround)
        {
            if (ControlHandler.osplane_enabled == false)
            {
                sidewaysCurveTarg = 1;
                forwardsCurveTarg = 1;

                if (ControlHandler.upDown || ControlHandler.downDown)
                {
                    forwardsCurveTarg = 0;
                }

                if (ControlHandler.leftDown || ControlHandler.rightDown)
                {
                    sidewaysCurveTarg = 0;
                }
            }
            else
            {
                sidewaysCurveTarg = 0.8f;
                forwardsCurveTarg = 0;

                if (ControlHandler.throttleAmount < 0.1)
                {
                    forwardsCurveTarg = 1;
                }
            }
        }
        else
        {
            // In the air the grip is cleared at once rather than eased, so it rebuilds from 0
            // after landing.
            sidewaysCurveActual = 0;
            sidewaysCurveTarg = 0;

            forwardsCurveActual = 0;
            forwardsCurveTarg = 0;
        }

        forwardsCurveActual += (forwardsCurveTarg - forwardsCurveActual) * Time.deltaTime * 1;

        // Side grip falls four times faster than it rises, so steering lets the wheels slide
        // quickly.
        if (sidewaysCurveTarg < sidewaysCurveActual)
        {
            sidewaysCurveActual += (sidewaysCurveTarg - sidewaysCurveActual) * Time.deltaTime * 4;
        }
        else {

            sidewaysCurveActual += (sidewaysCurveTarg - sidewaysCurveActual) * Time.deltaTime * 1;
        }


        // One curve is copied to all four wheels; WheelFrictionCurve is a struct, so it has to be
        // assigned back.
        WheelFrictionCurve wfs = wheel_front_left.forwardFriction;
        wfs.stiffness = forwardsCurveActual;
        wheel_front_left.forwardFriction = wfs;

        wheel_front_right.forwardFriction = wfs;

        wheel_rear_left.forwardFriction = wfs;

        wheel_rear_right.forwardFriction = wfs;

        WheelFrictionCurve wfss = wheel_front_left.sidewaysFriction;
        wfss.stiffness = sidewaysCurveActual;
        wheel_front_left.sidewaysFriction = wfss;

        wheel_front_right.sidewaysFriction = wfss;

        wheel_rear_left.sidewaysFriction = wfss;

        wheel_rear_right.sidewaysFriction = wfss;


        // Brake torque follows forward grip: full grip gives 1000 and free rolling gives 0.
        wheel_front_left.brakeTorque = forwardsCurveActual * 1000;
        wheel_front_right.brakeTorque = forwardsCurveActual * 1000;
        wheel_rear_left.brakeTorque = forwardsCurveActual * 1000;
        wheel_rear_right.brakeTorque = forwardsCurveActual * 1000;





        // Engine easing: reversing from forward covers 1/120 of the gap per step. A non-zero
        // target covers 1/400, or 1/200 on the ground below 0.2. A zero target falls by 1/100
        // above 0.55, 1/50 above 0.1 and 1/10 below. For example, a grounded target of 0.8 from 0
        // first gains 0.8/200 = 0.004.
        if ((engineTargAeroplane < 0) && enginePercentAeroplane > 0)
        {
            enginePercentAeroplane += ((engineTargAeroplane - enginePercentAeroplane) / (120));
        }
        else
        {
            if (engineTargAeroplane != 0)
            {
                if (onGround)
                {
                    if (enginePercentAeroplane > 0.2f)
                    {
                        enginePercentAeroplane += ((engineTargAeroplane - enginePercentAeroplane) / (400));
                    }
                    else {
                        enginePercentAeroplane += ((engineTargAeroplane - enginePercentAeroplane) / (200));
                    }
                }
                else
                {
                    enginePercentAeroplane += ((engineTargAeroplane - enginePercentAeroplane) / (400));
                }
            }
            else
            {
                if (enginePercentAeroplane > 0.55f)
                {
                    if (engineTargAeroplane < enginePercentAeroplane)
                    {
                        enginePercentAeroplane += ((engineTargAeroplane - enginePercentAeroplane) / (100));
                    }
                    else {
                        enginePercentAeroplane += ((engineTargAeroplane - enginePercentAeroplane) / (400));
                    }
                }
                else if (enginePercentAeroplane > 0.1f)
                {
                    enginePercentAeroplane += ((engineTargAeroplane - enginePercentAeroplane) / (50));
                }
                else
                {
                    enginePercentAeroplane += ((engineTargAeroplane - enginePercentAeroplane) / (10));
                }

            }
        }

        // The helicopter engine covers a tenth of its gap each step.
        enginePercentHelicopter += ((engineTargHelicopter - enginePercentHelicopter) / (10));

        enginePercentCombined = (enginePercentHelicopter + enginePercentAeroplane) * 0.5f;

        altitude = 0;

        // The mask of the ground_terrain, based and Water layers.
        int groundterrainLayer = (1 << LayerMask.NameToLayer("ground_terrain")) | (1 << LayerMask.NameToLayer("based")) | (1 << LayerMask.NameToLayer("Water"));

        onGround = false;

        overWater = false;
        onWater = false;

        // Rays go down up to 304 units from the midpoints of the front and rear axles; a ray that
        // hits water marks overWater.
        Vector3 start = (wheel_front_left.transform.position + wheel_front_right.transform.position) * 0.5f;

        float alt1 = 0;

        if (Physics.Raycast(start, Vector3.up * -1, out hit, 100 * 3.04f, groundterrainLayer))
        {
            alt1 = hit.distance;

            if (hit.collider != null && hit.collider.tag == "Water")
            {
                overWater = true;
            }
        }

        Vector3 start2 = (wheel_rear_left.transform.position + wheel_rear_right.transform.position) * 0.5f;

        float alt2 = 0;

        if (Physics.Raycast(start2, Vector3.up * -1, out hit, 100 * 3.04f, groundterrainLayer))
        {
            alt2 = hit.distance;

            if (hit.collider != null && hit.collider.tag == "Water")
            {
                overWater = true;
            }
        }

        // The lower of the two readings is used, less 0.05 and clamped at 0. If neither ray hits,
        // both are 0 and the vehicle counts as grounded.
        if (alt2 < alt1)
        {
            altitude = alt2;
        }
        else {
            altitude = alt1;
        }

        altitude -= 0.805f - 0.755f;

        if (altitude < 0)
            altitude = 0;

        // Anything under 2.4842 counts as grounded and reads as altitude 0: a hit at 2.0 gives
        // 1.95, grounded; a hit at 3.0 gives 2.95, airborne.
        if (altitude < 0.8189f + 1.6653f)
            onGround = true;

        if (onGround)
            altitude = 0;

        // Leaving the ground switches the gear back to forward.
        if (onGround == false && ControlHandler.gear_forwards == false)
        {
            ControlHandler.setForward(true);
        }


        // Dropping below y ≈ 2.448 fails the level.
        if (transform.position.y < 6 - 3.552f)
        {
            Moo_LevelFailed.reasonString = "Waterlogged!";
            LevelManager.LevelCrash();
        }


        if (overWater == false)
        {
            if (altitude < 2)
            {
                // When grounded and not already over water, each rear wheel casts its own ray to
                // catch water the axle rays missed.
                if (Physics.Raycast(wheel_rear_left.transform.position, Vector3.up * -1, out hit, wheel_rear_left.GetComponent<Collider>().bounds.extents.y + 130, groundterrainLayer))
                {
                    if (hit.collider != null && hit.collider.tag == "Water")
                    {
                        overWater = true;
                    }
                }

                if (Physics.Raycast(wheel_rear_right.transform.position, Vector3.up * -1, out hit, wheel_rear_right.GetComponent<Collider>().bounds.extents.y + 130, groundterrainLayer))
                {
                    if (hit.collider != null && hit.collider.tag == "Water")
                    {
                        overWater = true;
                    }
                }
            }
        }

        // Floating on water needs the vehicle grounded over water with the aeroplane engine above
        // 0.025.
        if (overWater)
        {
            if (onGround)
            {
                if (enginePercentAeroplane > 0.005f * 5)
                {
                    onWater = true;
                }
            }
        }

        if (onWater)
        {
            waterTrail1.gameObject.SetActive(true);
            waterTrail2.gameObject.SetActive(true);
            waterTrailMiddle.gameObject.SetActive(true);
        }
        else {
            waterTrail1.gameObject.SetActive(false);
            waterTrail2.gameObject.SetActive(false);
            waterTrailMiddle.gameObject.SetActive(false);
        }


        // A touchdown on land plays the landing sound except the first time, which
        // ignoreLandingSoundOnce skips; touching water plays nothing.
        if ((onGround && lastOnGround == false) || (onWater && lastOnWater == false))
        {
            if (onWater == false)
            {
                if (ignoreLandingSoundOnce)
                {
                    ignoreLandingSoundOnce = false;
                }
                else {
                    SoundHandler.playClip(SoundHandler.self.clip_touch, true, 1);
                }
            }
        }

            // The camera targets are re-sent every step unless driving, an instructor is busy, or
            // forces are cancelled.
            if (DeleteTestStuff.current.isDrive == false && Instructor.isBusy == false && cancelHeliForces == false && cancelPlaneForces == false)
        {

            CameraFollow2D.updatePositions(body.transform, camTargPosUP.transform, false, camTargPosFixed.transform);
            CameraFollow2D.inCinematic = false;
        }

        if (onGround == false)
        {
            timeOffGround++;
        }
        else {
            timeOffGround = 0;
        }

        lastOnGround = onGround;

        lastFallingSpeed = fallingSpeed;

        last_altitude = altitude;
    }

    bool overWater = false;

    bool has_been_high = false;

    public float enginePercentCombined;
    public float enginePercentAeroplane;
    public float enginePercentHelicopter;

    public float engineTargAeroplane;
    public float engineTargHelicopter;

    float pitchTarg;
    float pitchPercent;
    float fallingSpeed;
    float hoverForceActual;
    float lastFallingSpeed;

    [Header("Readonly Folding")]
    public bool foldingOut;
    public bool foldingIn;
    public bool lastFoldingIn;
    public bool lastFoldingOut = true;

    /// <summary>
    /// -1 means no low-altitude warning is running; doAnimations counts it down.
    /// </summary>
    int low_alt_timer = -1;

    float maxSpeed = 6;
    float forwardForce = 1200;
    /// <summary>
    /// hoverForce is the field hoverForceActual eases toward in doHelicopter, where a local of the
    /// same name holds the per-step lift.
    /// </summary>
    public float upwardForce = 420;
    public float hoverForce = 50;

    void doAirplane()
    {

        Quaternion q = Quaternion.identity;

        // The square of the engine level, capped at 0.45: 0.5 gives 0.25 and 0.8 gives 0.64, which
        // is capped.
        float planeRootPercent = Mathf.Clamp(enginePercentAeroplane * enginePercentAeroplane, 0, 0.45f);




        // Thrust along the nose with the vertical part removed. A step of 0.02, engine 0.5 and
        // full aeroplane weight give 0.02 × 1200 × 0.5 = 12.
        Vector3 force = body.transform.forward * Time.fixedDeltaTime * forwardForce * enginePercentAeroplane * airplanePercent;
        force.y = 0;

        if (cancelPlaneForces == false)
            body.AddForce(force);

        // All spin rates scale with the squared engine level, sluggishnessOverride and the
        // aeroplane weight, so a stalled engine barely turns the craft.
        float rotationModPlane = 0.35f * planeRootPercent * 0.35f * sluggishnessOverride * airplanePercent;
        float rotationModHeli = 0.25f * planeRootPercent * 0.5f * sluggishnessOverride * airplanePercent;
        float rotationModHeli2 = 0.15f * planeRootPercent * 0.5f * sluggishnessOverride * airplanePercent;

        if (ControlHandler.leftDown || ControlHandler.rightDown)
        {
            float dir = ControlHandler.leftDown ? 1 : -1;

            if (!onGround)
            {
                // The roll target is 12 × |horzAmount| degrees (four times that under
                // frustration), and a tenth of the error is applied about the nose axis along with
                // small pitch and yaw nudges.
                float targAirRot = 12 * dir * Mathf.Abs(ControlHandler.horzAmount);

                if (Persistent.frustration)
                {
                    targAirRot *= 4;
                }

                float actualAirRot = getRollDegrees();

                float airRotDif = (targAirRot - actualAirRot) / 10;

                if (cancelPlaneForces == false)
                {
                    body.angularVelocity += q * (body.transform.forward * rotationModHeli * airRotDif);
                }


                if (cancelPlaneForces == false)
                {
                    body.angularVelocity += q * (body.transform.right * (-rotationModHeli2 * 0.1f) * ControlHandler.horzAmount * dir);
                }




                if (cancelPlaneForces == false)
                {
                    body.angularVelocity += q * (Vector3.up * (rotationModPlane * 0.3f) * ControlHandler.horzAmount * -dir);
                }
            }
            else
            {
                // On the ground the input only yaws, reversed while the engine runs backwards,
                // with the engine part capped at 0.2.
                float dir2 = 1;

                if (enginePercentAeroplane < 0)
                    dir2 = -1;

                if (cancelPlaneForces == false)
                {
                    body.angularVelocity += q * (dir2 * Vector3.up * 0.3f * -dir * Mathf.Clamp(Mathf.Abs(enginePercentAeroplane), 0, 0.2f) * airplanePercent);
                }

            }
        }
        if (ControlHandler.upDown || ControlHandler.downDown)
        {
            float dir = ControlHandler.upDown ? 1 : -1;

            float targAirRot = 25 * dir * Mathf.Abs(ControlHandler.vertAmount);

            if (Persistent.frustration)
            {
                targAirRot *= 2;
            }

            float actualAirRot = getPitchDegrees();

            float airRotDif = (targAirRot - actualAirRot) / 10;

            // On the ground only nose-down input acts, since pushing up there is ignored.
            if (onGround == false || ControlHandler.upDown == false)
            {
                if (cancelPlaneForces == false)
                {
                    body.angularVelocity += q * (body.transform.right * rotationModHeli2 * airRotDif);
                }
            }

        }

        float rollDegrees = getRollDegrees();
        float pitchDegrees = getPitchDegrees();

        // With no input, roll and pitch are pushed back toward level. The push is degrees / 180
        // but never smaller than 0.1 in size, so anything from 0.2 to 36 degrees uses 0.1; for
        // example 90 degrees uses 0.5.
        if (!ControlHandler.leftDown && !ControlHandler.rightDown && !ControlHandler.upDown && !ControlHandler.downDown)
        {
            if (rollDegrees < -0.2f || rollDegrees > 0.2f)
            {
                float val = rollDegrees / 180;

                if (val < 0 && val > -0.2f)
                    val = -0.1f;
                if (val > 0 && val < 0.2f)
                    val = 0.1f;

                if (cancelPlaneForces == false)
                {
                    body.angularVelocity += q * (body.transform.forward * 1 * -val) * airplanePercent;
                }
            }
            if (pitchDegrees < -0.2f || pitchDegrees > 0.2f)
            {
                float val = pitchDegrees / 180;

                if (val < 0 && val > -0.2f)
                    val = -0.1f;
                if (val > 0 && val < 0.2f)
                    val = 0.1f;

                if (cancelPlaneForces == false)
                {
                    body.angularVelocity += q * (body.transform.right * 0.1f * -val) * airplanePercent;
                }
            }
        }

        Vector3 localV = body.transform.InverseTransformDirection(body.velocity);
        sideSpeed = localV.x;
        forwardSpeed = localV.z;
        fallingSpeed = localV.y;

        // Lift grows with forward speed up to 6: forward 3 with engine 0.3 gives 0.5 × 9.8 × 0.3 ×
        // 6.4 ≈ 9.41, and larger results are capped at 9.8. Flying backwards makes it negative and
        // pushes down.
        float fSpeed = forwardSpeed;
        if (fSpeed > maxSpeed)
            fSpeed = maxSpeed;

        float fFactor = fSpeed / maxSpeed;

        float anitGravTarget = fFactor * 9.8f * enginePercentAeroplane * 6.4f;

        if (anitGravTarget > 9.8f)
            anitGravTarget = 9.8f;

        anitGravTarget *= airplanePercent;

       

        antiGravActual += (anitGravTarget - antiGravActual) * ((Time.fixedDeltaTime) * 0.25f);

        // The lift is applied as an acceleration unless the vehicle is both finished and on the
        // ground.
        if (hasFinished == false || onGround == false)
        {
            if (cancelPlaneForces == false)
            {
                body.AddForce(Vector3.up * anitGravTarget, ForceMode.Acceleration);
            }
        }
    }

    void doHelicopter()
    {
        Quaternion q = Quaternion.identity;

        float planeRootPercent = Mathf.Clamp(enginePercentAeroplane * enginePercentAeroplane, 0, 0.45f);
        float hoverForce = 0;

        // Idling on the ground gives no hover force and lets the helicopter engine wind down.
        if (ControlHandler.throttleAmount < 0.01f && onGround)
        {
            float cutOff = 0;
            hoverForce = cutOff;
            engineTargHelicopter = 0;
        }
        else if (ControlHandler.throttleAmount < 0.4f)
        {
            if (ControlHandler.throttleAmount < 0.1)
            {
                hoverForce = (hoverVal) * 0.7f;
            }
            else if (ControlHandler.throttleAmount < 0.2)
            {
                hoverForce = (hoverVal) * 0.7f;
            }
            else if (ControlHandler.throttleAmount < 0.22f)
            {
                hoverForce = (hoverVal) * 0.7f;
            }
            else if (ControlHandler.throttleAmount < 0.3f)
            {
                hoverForce = (hoverVal) * 0.74f;
            }
            else if (ControlHandler.throttleAmount < 0.34f)
            {
                hoverForce = (hoverVal) * 0.8f;
            }
            else if (ControlHandler.throttleAmount < 0.4f)
            {
                hoverForce = (hoverVal) * 0.84f;
            }
            else if (ControlHandler.throttleAmount < 0.44f)
            {
                hoverForce = (hoverVal) * 0.9f;
            }
            else if (ControlHandler.throttleAmount < 0.5f)
            {
                hoverForce = (hoverVal) * 0.94f;
            }
            else if (ControlHandler.throttleAmount < 0.54f)
            {
                hoverForce = (hoverVal) * 0.99f;
            }

            hoverForce *= descentSpeed;

            engineTargHelicopter = 1;
        }
        else if (ControlHandler.throttleAmount < 0.55f)
        {
            hoverForce = hoverVal;
            engineTargHelicopter = 1;
        }
        else
        {
            // Above 0.55 the extra force grows linearly: throttle 1 gives 394 + 184.284 = 578.284,
            // which is then scaled by heliSpeeds.y.
            float planeExtra = (ControlHandler.throttleAmount - 0.55f) / 0.45f;
            hoverForce = hoverVal + hoverModifier * planeExtra;

            engineTargHelicopter = 1;

            hoverForce *= heliSpeeds.y;
        }




        // Lift along the body's up axis: a step of 0.02, force 394 and full engine and weight give
        // 7.88.
        Vector3 force = body.transform.up * Time.fixedDeltaTime * hoverForce * enginePercentHelicopter * helicopterPercent;
        if (cancelHeliForces == false)
            body.AddForce(force);

        float rotationModHeli = 0.5f * sluggishnessOverride * helicopterPercent;
        float rotationModHeli2 = 0.25f * planeRootPercent * 0.5f * sluggishnessOverride * helicopterPercent;
        float rotationModHeli3 = 0.15f * planeRootPercent * 0.5f * sluggishnessOverride * helicopterPercent;

        // Eases the smoothed force toward the hoverForce field (not the local) by 1/80 per step;
        // it drives the forward and strafe forces.
        hoverForceActual += (this.hoverForce - hoverForceActual) / 80;

        Vector3 directionYZ = body.transform.forward;
        directionYZ.Scale(new Vector3(1, 0, 1));

        float dir = ControlHandler.upDown ? 1 : -1;

        // Forward/back drive along the flattened nose direction, with direction from upDown and
        // size from vertAmount and heliSpeeds.z.
        Vector3 force2 = (directionYZ * hoverForceActual * enginePercentHelicopter * helicopterPercent) * ControlHandler.vertAmount * dir * heliSpeeds.z;

        force2.y = 0;
        if (cancelHeliForces == false)
            body.AddForce(force2);

        if (ControlHandler.leftDown || ControlHandler.rightDown)
        {
            float dir2 = ControlHandler.leftDown ? 1 : -1;

            // The strafe amount is signed by the side and scaled by horzAmount, and cut to 44% on
            // the ground.
            dir2 *= ControlHandler.horzAmount;

            if (onGround)
                dir2 *= 0.44f;

            if (cancelHeliForces == false)
            {
                float targAirRot = 14 * dir2;
                float actualAirRot = getRollDegrees();

                // Rolls toward 14 × the strafe amount degrees, covering a quarter of the error per
                // step, while the force pushes along the flattened right axis.
                float airRotDif = (targAirRot - actualAirRot) / 4;

                body.angularVelocity += q * (body.transform.forward * rotationModHeli2 * airRotDif);

                Vector3 directionYX = body.transform.right;

                directionYX.Scale(new Vector3(1, 0, 1));

                Vector3 force3 = (directionYX * hoverForceActual * enginePercentHelicopter * helicopterPercent) * -dir2 * heliSpeeds.x;
                body.AddForce(force3);
            }

        }
        else
        {
            if (cancelHeliForces == false)
            {
                // With no side input the roll eases back toward 0 at the same quarter rate.
                float targAirRot = 0;
                float actualAirRot = getRollDegrees();

                float airRotDif = (targAirRot - actualAirRot) / 4;

                body.angularVelocity += q * (body.transform.forward * rotationModHeli2 * airRotDif);
            }
        }

        if (ControlHandler.rotLeftDown || ControlHandler.rotRightDown)
        {
            float dir2 = ControlHandler.rotLeftDown ? 1 : -1;

            if (onGround)
                dir2 *= 0.44f;

            if (cancelHeliForces == false)
            {
                float targAirRot = 20 * dir2;
                float actualAirRot = getRollDegrees();

                float airRotDif = (targAirRot - actualAirRot) / 10;

                body.angularVelocity += q * (body.transform.forward * rotationModHeli2 * airRotDif);
                // Rotation input both tilts the roll toward 20 degrees and yaws about world up.
                body.angularVelocity += q * (Vector3.up * (rotationModHeli * 0.48f) * -dir2);
            }
        }

        if (ControlHandler.upDown || ControlHandler.downDown)
        {
            float dir2 = ControlHandler.upDown ? 1 : -1;

            float targAirRot = 10 * dir2 * Mathf.Abs(ControlHandler.vertAmount);

            if (Persistent.frustration)
            {
                targAirRot *= 2;
            }

            float actualAirRot = getPitchDegrees();

            // Pitch leans toward 10 × |vertAmount| degrees (doubled under frustration), covering
            // an eighth of the error per step.
            float airRotDif = (targAirRot - actualAirRot) / 8;

            if (onGround == false || ControlHandler.upDown == false)
            {
                if (cancelHeliForces == false)
                {
                    body.angularVelocity += q * (body.transform.right * rotationModHeli3 * airRotDif);
                }
            }

        }
        else
        {
            if (cancelHeliForces == false)
            {
                float targAirRot = 0;
                float actualAirRot = getPitchDegrees();

                float airRotDif = (targAirRot - actualAirRot) / 10;

                // With no pitch input the nose levels at four times a tenth of the error.
                body.angularVelocity += q * (body.transform.right * rotationModHeli3 * airRotDif * 4);
            }
        }
        // These values overwrite the ones doAirplane just wrote, so readers see the
        // helicopter-step velocity.
        Vector3 localV = body.transform.InverseTransformDirection(body.velocity);
        forwardSpeed = localV.z;
        sideSpeed = localV.x;
        fallingSpeed = localV.y;
    }

    /// <summary>
    /// Maps an angle into (-180, 180]: 350 gives -10, 370 gives 10 and -30 stays -30.
    /// </summary>
    private float fixDegrees(float iVal)
    {
        float val = iVal;

        while (val < 0)
            val += 360;

        while (val > 360)
            val -= 360;

        if (val > 180)
            val -= 360;

        return val;
    }

    /// <summary>
    /// True when the pitch is inside 25 × |vertAmount| degrees; with no vertical input it is always
    /// false.
    /// </summary>
    public bool validPitch()
    {
        float val = fixDegrees(body.transform.localEulerAngles.x);

        return (Mathf.Abs(val) < 25 * Mathf.Abs(ControlHandler.vertAmount));
    }

    /// <summary>
    /// fixDegrees never returns more than 180, so this is false only at exactly 180 degrees.
    /// </summary>
    public bool validYaw()
    {
        float val = fixDegrees(body.transform.localEulerAngles.y);

        return (Mathf.Abs(val) < 180);
    }

    public bool validRoll()
    {
        float val = fixDegrees(body.transform.localEulerAngles.z);

        return (Mathf.Abs(val) < 12);
    }

    public float getYawDegrees()
    {
        return fixDegrees(body.transform.localEulerAngles.y);
    }

    public float getRollDegrees()
    {
        return fixDegrees(body.transform.localEulerAngles.z);
    }

    public float getPitchDegrees()
    {
        return fixDegrees(body.transform.localEulerAngles.x);
    }


    /// <summary>
    /// Base hover force used by doHelicopter; hoverModifier is the extra added at full throttle.
    /// </summary>
    public float hoverVal = 394;
    public float hoverModifier = 184.284f;

    public float chaseOverride = 3;
    /// <summary>
    /// Multiplies every rotation rate in both flight models.
    /// </summary>
    public float sluggishnessOverride = 1;

    /// <summary>
    /// Starts true so the first touchdown after spawning is silent.
    /// </summary>
    bool ignoreLandingSoundOnce = true;

    [HideInInspector]
    public bool locked = true;

    public void setSkin(int inVal)
    {
    }

    void setSkinRecursive(GameObject g, Material sourceMaterials)
    {
        if (g.name.IndexOf("p_") == 0)
        {
            if (g.GetComponent<Renderer>() != null)
            {
                g.GetComponent<Renderer>().material = sourceMaterials;
            }
        }

        foreach (Transform t in g.transform)
        {
            GameObject g2 = t.gameObject;
            setSkinRecursive(g2, sourceMaterials);
        }
    }

    public static Motorcycle_Controller getMCFromParent(GameObject go)
    {
        return getMCFromParent(go.transform);
    }

    /// <summary>
    /// Walks up the hierarchy and returns the first controller found on the transform or any
    /// ancestor, or null at the root.
    /// </summary>
    public static Motorcycle_Controller getMCFromParent(Transform t)
    {
        if (t.GetComponent<Motorcycle_Controller>() != null)
            return t.GetComponent<Motorcycle_Controller>();

        if (t.parent != null)
            return getMCFromParent(t.parent);

        return null;
    }

    bool didWarmStart = false;

    /// <summary>
    /// -1 means no no-fly countdown; inNoFlyZone sets it to 10.
    /// </summary>
    private int noFlyTimer = -1;

    /// <summary>
    /// Starts at 1 and is overwritten from osPlaneAmount on every FixedUpdate.
    /// </summary>
    private float helicopterPercent = 1;

    private float airplanePercent;

    /// <summary>
    /// Makes the chain release in FixedUpdate happen only once.
    /// </summary>
    bool releasedChain = false;

    bool lastOnGround = false;

    bool lastOnWater = false;

    public bool onGround = false;

    public bool onWater = false;

    int timeOffGround = 0;

    bool lastTracerState = false;

    bool lastPickupState = false;

    bool didRegister = false;


    public static float timeAllowed = 120;

    public static float timeLeft = 120;

    int crashCounter = 0;

    /// <summary>
    /// Counts Update frames after registration; FixedUpdate reads it to unlock the body and to time
    /// the HUD.
    /// </summary>
    int frameCount = 0;

    [Header("Cahched sphere collider (Readonly)")]
    public CapsuleCollider cachedColliderA;
    public CapsuleCollider cachedColliderB;
}
