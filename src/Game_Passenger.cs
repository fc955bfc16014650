/*
 * Drives the rescue-level passengers: each instance runs a per-frame state machine that turns
 * toward the bike, walks under its rope marker, grabs the rope and is reeled up, then hides
 * itself. Static members hold the level-wide rescue progress and stay shared across instances
 * until cleanUp resets them. Start adds each passenger to cleanupList, and its count is the number
 * of people that must be lifted. When every one is lifted, Update enables the drop point,
 * attemptDrop then spawns parachuters and moves the bike, and fixedTick counts frames down for the
 * intro and exit camera and instruction cues.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game_Passenger : MonoBehaviour {
    /// <summary>
    /// States advance in order: idle goes to running when the bike is close, then to gettingRope,
    /// doingRope and finally donesies. Running can drop back to idle while something is grabbable.
    /// </summary>
    public enum charState {
        idle, // just sit around
        waving, // playing the waving anim
        running,
        gettingRope,
        doingRope,
        donesies
    }
   
    /// <summary>
    /// hasRegisteredSelf and unregistered each guard a MeshRadar call, so it runs at most once per
    /// passenger. animDirty marks a state change whose animation has not been applied yet.
    /// </summary>
    private bool hasRegisteredSelf;
    private bool animDirty;
    private bool unregistered;
    
    /// <summary>
    /// When true, a running passenger skips the ground raycast and only turns toward the rope
    /// marker, without moving.
    /// </summary>
    public bool waterBound;

    /// <summary>
    /// Every assignment through this property sets animDirty, even when the state is unchanged, so
    /// the matching block in Update replays its animation setup on the next pass.
    /// </summary>
    public charState myState {
        get { return _myState;}
        set {
            animDirty = true;
            _myState = value;
        }
    }

    /// <summary>
    /// Makes the wave-to-idle switch happen only once, when the bike first comes within five times
    /// willingDistance.
    /// </summary>
    private bool didStopWaving;
    private charState _myState;
    /// <summary>
    /// Flat distance within which an idle passenger starts running. It also bounds how far away a
    /// running passenger keeps walking.
    /// </summary>
    public float willingDistance = 15f;


    /// <summary>
    /// Exit cue countdown, inactive at -1. attemptDrop sets it to 1, and fixedTick lowers it by one
    /// per tick while Instructor is not busy: 1, 0, then -1 fires the cue.
    /// </summary>
    public static float triggerShowExit = -1f;
    /// <summary>
    /// Intro countdown in fixedTick: starting from 60, the value reaches -1 on the 61st tick and
    /// the intro shows.
    /// </summary>
    public static int triggerShowIntro = 60;
    /// <summary>
    /// Latches after a successful attemptDrop so that repeated calls do nothing until cleanUp.
    /// </summary>
    static bool doneEnding = false;

    /// <summary>
    /// Incremented once per passenger as it finishes the rope ride. Compared with maxPassengers to
    /// detect the end of the rescue.
    /// </summary>
    public static int numLifted = 0;


    /// <summary>
    /// Counts every passenger that has run Start, including entries already destroyed, so it does
    /// not shrink as people are lifted.
    /// </summary>
    public static int maxPassengers {
        get {
            return cleanupList.Count;
        }
    }

    /// <summary>
    /// Returns 0 outside a rescue level. Otherwise it counts passengers in the two rope states,
    /// skipping destroyed entries.
    /// </summary>
    public static int numHangersOn {
        get {
            int total_children = 0;
            if ( DeleteTestStuff.current != null && DeleteTestStuff.current.isRescue) {
                foreach( Game_Passenger pass in cleanupList ) {
                    if ( pass != null ) {
                        if ( pass.myState == Game_Passenger.charState.gettingRope ||
                            pass.myState == Game_Passenger.charState.doingRope ) {
                            total_children++;
                        }
                    }
                }
            }

            return total_children;
                        
        }
    }

    /// <summary>
    /// Same count as numHangersOn, plus passengers still running toward the rope.
    /// </summary>
    public static int numHangersOnOrWalkers {
        get {
            int total_children = 0;
            if ( DeleteTestStuff.current != null && DeleteTestStuff.current.isRescue) {
                foreach( Game_Passenger pass in cleanupList ) {
                    if ( pass != null ) {
                        if ( pass.myState == Game_Passenger.charState.gettingRope ||
                            pass.myState == Game_Passenger.charState.doingRope ||
                            pass.myState == charState.running ) {
                            total_children++;
                        }
                    }
                }
            }

            return total_children;
                        
        }
    }
    
    /// <summary>
    /// Number of passengers that reached donesies. Returns 0 when the current level is missing or
    /// is not a rescue level.
    /// </summary>
    public static int numCollected {
        get {
            int total_children = 0;
            if ( DeleteTestStuff.current != null && DeleteTestStuff.current.isRescue) {
                foreach( Game_Passenger pass in cleanupList ) {
                    if ( pass != null ) {
                        if ( pass.myState == Game_Passenger.charState.donesies ) {
                            total_children++;
                        }
                    }
                }
            }

            return total_children;
            
        }
    }
    
    /// <summary>
    /// Shared registry of spawned passengers. cleanUp destroys these objects and empties the list.
    /// </summary>
    public static List<Game_Passenger> cleanupList = new List<Game_Passenger>();

    /// <summary>
    /// Makes fixedTick hide the drop point and exit trigger once per level. cleanUp sets it back to
    /// true.
    /// </summary>
    public static bool firstFrame = true;

    /// <summary>
    /// Last frame's walking flag, so walk and idle clips are replayed only when walking starts or
    /// stops.
    /// </summary>
    private bool lastWalking;
    
    /// <summary>
    /// Spawns one parachuter per passenger and passes the timeout on to each. Nothing spawns while
    /// there is no bike.
    /// </summary>
    public static void createParachuters(int timeoutTime) {

        if (Motorcycle_Controller.self != null ) {
            
            for( int i = 0; i < Game_Passenger.maxPassengers; i++ ) {
                GameObject parachute = (GameObject)Instantiate(Resources.Load("parachuter", typeof(GameObject)));
                
                parachute.GetComponent<Parachuter>().timeoutTime = timeoutTime;
                
                // Each parachuter lands at a random offset of 0 to 40 on X and Z and 0 to -4 on Y,
                // relative to the base point chosen below.
                float spread = 40;

                float angle = (float)i/(float)Game_Passenger.maxPassengers / Mathf.PI * 2f;
                float x =  Random.value * spread;
                float z =  Random.value * spread;
                float y = Random.value * -4.0f;
                
                parachute.transform.position = new Vector3(x, y, z);
                
                // Uses the drop point as the base when the level has one, otherwise the bike's
                // position.
                if (DeleteTestStuff.current.droppoint != null )
                    parachute.transform.position += DeleteTestStuff.current.droppoint.transform.position;
                else
                    parachute.transform.position += Motorcycle_Controller.self.transform.position;

                parachute.transform.localEulerAngles = Vector3.up*360;
            }
        }
        
    }
    
    /// <summary>
    /// Ends the rescue. It only proceeds once numLifted equals maxPassengers, and only the first
    /// time, through doneEnding.
    /// </summary>
    public static void attemptDrop() {

        // if we've already dropped, don't do anything.
        if (doneEnding)
            return;
        
        // With three passengers, nothing happens until all three have finished the rope ride and
        // numLifted is 3.
        if ( numLifted == Game_Passenger.maxPassengers ) {
            
            doneEnding = true;
            int parachuteTimeout = 120;

            // The exit trigger is enabled, and the pickup trigger is moved onto it so both share
            // one position.
            BoardingTriggers.exitTrigger.gameObject.SetActive(true);
            BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;

            // teleport the bike to the vehicle land point
            Motorcycle_Controller.self.transform.position = DeleteTestStuff.current.droppoint.transform.position;
            DeleteTestStuff.current.droppoint.gameObject.SetActive(false);

            LevelManager.showTutorialBits = true;
            CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_dropping_looktarg.transform, DeleteTestStuff.current.cam_dropping_targpos.transform, false);
            CameraFollow2D.instantUpdate(false);
            if (DeleteTestStuff.current.doHeavy_dropping )
                CameraFollow2D.doHeavyReturn();

            // The 120 here is also the parachuters' timeout, so the instruction flash and the
            // parachute drop use the same duration.
            Instructor.flashTimed(string.Empty,parachuteTimeout,string.Empty);

            // After spawning, triggerShowExit is set to 1 so fixedTick shows the exit cue two
            // ticks later, counting only ticks when Instructor is not busy.
            createParachuters(parachuteTimeout);

            // and we wait a little bit for you to finish dropping
            triggerShowExit = 1f;
        }
        else {
            // The player is not yet done: a toast message is shown and no state changes.
            Persistent.Toast("首先营救所有人!");
        }
        
    }
    
    
    
    /// <summary>
    /// Static per-tick driver for level-wide cues. It does nothing outside a rescue level or
    /// without a bike, and its countdowns pause in that case.
    /// </summary>
    public static void fixedTick() {

        // shortcuts
        if ( DeleteTestStuff.current == null || !DeleteTestStuff.current.isRescue || Motorcycle_Controller.self == null)
            return;
        
        // On the first tick of a level, the drop point and exit are hidden and the pickup trigger
        // is removed from the radar.
        if ( firstFrame ) {
            firstFrame = false;
            
            DeleteTestStuff.current.droppoint.gameObject.SetActive(false);
            BoardingTriggers.exitTrigger.clearBeacons();
            BoardingTriggers.exitTrigger.SetActive(false);
            MeshRadar.removeTarget(BoardingTriggers.pickupTrigger.gameObject);
        }

        // Once the countdown reaches -1, the intro shows only if the level asks for it or is a
        // tutorial. Either way the counter stays at -1 until cleanUp.
        if (triggerShowIntro>-1) {
            triggerShowIntro--;
            
            if ( triggerShowIntro == -1 ) {
                
                if ( DeleteTestStuff.current.doShowIntro || DeleteTestStuff.current.isTutorial ) {
                    Instructor.hideAllInstruction();
                    string instrText = string.Empty;

                    instrText = DeleteTestStuff.current.instructionText;

                    Instructor.flashTimed(instrText,104,string.Empty);
                
                    CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_intro_looktarg.transform, DeleteTestStuff.current.cam_intro_targpos.transform, true);
                
                    if (DeleteTestStuff.current.doHeavy_intro )
                        CameraFollow2D.doHeavyReturn();
                }
                
            }
        }
        
        
        // This countdown only advances while no instruction is showing, so the exit cue waits for
        // the drop flash to finish.
        if ( !Instructor.isBusy && triggerShowExit > -1.0f ) {
            triggerShowExit--;

            // Exact float comparison works because the value steps down by whole numbers from 1.
            if ( triggerShowExit == -1.0f ) {

                LevelScript.canLand = true;
                if (DeleteTestStuff.showTutorial) {
                    CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_exit_looktarg.transform, DeleteTestStuff.current.cam_exit_targpos.transform, true);
                    Instructor.flashTimed("到出口着陆区!",104,string.Empty);
                } else {
                    Persistent.Toast("到达降落区域!");
                }
                BoardingTriggers.exitTrigger.SetActive(true);
                BoardingTriggers.exitTrigger.showBeacons();
                
                MeshRadar.removeTarget(DeleteTestStuff.current.droppoint);
                MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject,false,false,true);
            }
        }
    }

    /// <summary>
    /// Resets every static to its starting value for the next level and destroys the passenger
    /// objects still listed.
    /// </summary>
    public static void cleanUp() {
        firstFrame = true;
        for( int i = 0; i < cleanupList.Count; i++ ) {
            if ( cleanupList[i] != null ) {
                Destroy(cleanupList[i].gameObject);
            }
        }

        cleanupList.Clear();
        numLifted = 0;
        triggerShowExit = -1f;
        doneEnding = false;
        triggerShowIntro = 60;
    }
    
    /// <summary>
    /// Adds the passenger only if it is not listed yet, so a repeated Start cannot count the same
    /// passenger twice in maxPassengers.
    /// </summary>
    public void Start () {
        if ( cleanupList.IndexOf(this) == -1 )
            cleanupList.Add(this);
        
        animDirty = true;
    }

    /// <summary>
    /// Time at which the rope-grab animation is treated as finished. -1 means no grab has started.
    /// </summary>
    private float ropeAnimTime = -1f;
    
    // Update is called once per frame
    public void Update () {

        // Every behaviour pauses while the level is not a rescue level or there is no bike.
        if ( DeleteTestStuff.current == null || !DeleteTestStuff.current.isRescue || Motorcycle_Controller.self == null)
            return;
        
        if (LevelManager.playing && Motorcycle_Controller.self != null ) {
            
            // always register until we are picked up.
            if ( !hasRegisteredSelf ) {
                // Done once, on the first playing frame. unRegister takes the passenger off the
                // radar when it grabs the rope.
                hasRegisteredSelf = true;

                MeshRadar.registerTarget( gameObject,true );
            }

            // Idle: face the bike and check whether it is close enough to run to.
            if (myState == charState.idle) {

                // Each passenger gets a random waving speed between 0.74 and 1.14 so a group does
                // not wave in sync.
                if (animDirty) {
                    if (GetComponent<Animation>()["WavingHelp"] != null) {
                        GetComponent<Animation>()["WavingHelp"].speed = (0.74f + Random.value * 0.4f);
                    }
                    animDirty = false;
                }

                // The bike's X and Z are used with the passenger's own height, so it turns only
                // about the vertical axis.
                Vector3 temp_target_compare = new Vector3(Motorcycle_Controller.self.transform.position.x,transform.position.y,Motorcycle_Controller.self.transform.position.z);
                
                transform.LookAt(temp_target_compare);
                Vector3 vectorToTarget = Motorcycle_Controller.self.ropeMarker.transform.position -  transform.position;
                // Zeroing Y makes flatDist a ground-plane distance to the rope marker. Height is
                // checked separately against the bike body.
                vectorToTarget.Scale(new Vector3(1,0,1));

                float flatDist = vectorToTarget.magnitude;

                float heightDist = Mathf.Abs(Motorcycle_Controller.self.transform.position.y - transform.position.y);
                
                if ( DeleteTestStuff.current.isRescue ) {
                    // Example with willingDistance at 15: at a flat distance of 10 and a height
                    // gap of 12, the passenger runs. At 40, it only stops waving.
                    if ( flatDist < willingDistance && heightDist < 17.444f ) {
                        // don't enforce, just let them run underneath...
                        myState = charState.running;
                    }
                    else
                    if ( flatDist < willingDistance*5 && !didStopWaving ) {
                        // Stopping the wave does not change state, so this passes through the
                        // setter's animDirty logic untouched.
                        didStopWaving = true;
                        GetComponent<Animation>().Play("idle");
                    }
                }
                
            }
            
            // Running: walk along the ground toward the rope marker until within 0.8 units of it.
            if ( myState == charState.running ) {
                if (animDirty) {
                    animDirty = false;
                    
                    
                    GetComponent<Animation>().Play("walk");
                }

          // Flat distance and height are recomputed because the idle block above may have just
          // switched to running in this same frame.
          Vector3 vectorToTarget = Motorcycle_Controller.self.ropeMarker.transform.position -  transform.position;
                vectorToTarget.Scale(new Vector3(1,0,1));

                float flatDist = vectorToTarget.magnitude;
                float heightDist = Mathf.Abs(Motorcycle_Controller.self.transform.position.y - transform.position.y);

                // Writing _myState directly still sets animDirty by hand. The rest of this block
                // still runs this frame, so a passenger already under the rope can move on to
                // gettingRope.
                if ( Game_Grabbing.currentGrabbable != null ) {
                    animDirty = true;
                    _myState = charState.idle;
                    
                }

                bool walking = false;
                
                // The 17.444 height limit matches the idle check, so the passenger grabs only
                // while the bike is in that vertical range.
                if ( flatDist < 0.8f && heightDist < 17.444f  ) {
                    myState = charState.gettingRope;
                }
                else if ( flatDist < willingDistance )  {
                    // make sure you're actually moving on the ground!
                    
                    
                    float water_height = transform.position.y;
                    
                    // Grounded passengers move only after a downward raycast finds ground. If it
                    // finds none, they turn but stay in place.
                    if ( !waterBound ) {
                        // Mask for physics layers 10 and 12.
                        int layerMask = (1 << 10) | (1 << 12);

                            RaycastHit hit;
                            // The ray starts 2 units up and one frame's step ahead, and casts 140
                            // units down to find the height of the next step.
                            if (Physics.Raycast(transform.position + Vector3.up*2.0f + transform.forward*Time.deltaTime*4.0f, Vector3.up*-1.0f, out hit, 140.0f ,layerMask)) {
                                water_height = hit.point.y;
                                
                                // Steps are taken only when the ground there is within 1 unit of
                                // the current height. The passenger snaps to that height first, so
                                // it stops at cliffs and drops instead of floating.
                                if (Mathf.Abs(water_height - transform.position.y) < 1.0f) {
                                    transform.position = new Vector3(transform.position.x, water_height, transform.position.z);
                                    
                                    // only update X/Z if we're in position.
                                    transform.position += transform.forward*Time.deltaTime*4.0f;
                                    
                                    walking = true;
                                }
                            }
                    }


                    // Turning happens even when no step was taken, so a stalled passenger still
                    // faces the rope.
                    Vector3 temp_target_compare2 = Motorcycle_Controller.self.ropeMarker.transform.position;
                    transform.LookAt(new Vector3(temp_target_compare2.x, transform.position.y, temp_target_compare2.z));
                    
                    
                }

                // update animation correct status
                if ( walking && !lastWalking )
                    GetComponent<Animation>().Play("walk");
                else if ( !walking && lastWalking)
                    GetComponent<Animation>().Play("idle");
                
                // Stored after the clip switch so the next frame compares against this frame's
                // result.
                lastWalking = walking;

                if ( !Motorcycle_Controller.self.pickupState ) {
                }
                
            }

            // gettingRope: plays the grab clip once, then after 0.4 seconds moves to doingRope.
            if ( myState == charState.gettingRope ) {
                if (animDirty) {
                    animDirty = false;
                    
                    // The deadline is set with the clip so the grab gets a fixed 0.4 seconds
                    // whatever the clip length.
                    ropeAnimTime = Time.time + 0.4f;
                    GetComponent<Animation>().Play("RopeGrab");
                    // Leaves the radar as soon as the rope is grabbed, since the passenger no
                    // longer needs finding.
                    unRegister();
                    
                }
                
                // Once the deadline passes, the starting gap to the bike body is stored in
                // ropeHeightOffset.
                if ( ropeAnimTime > -1f && Time.time > ropeAnimTime ) {
                    GetComponent<Animation>().Stop();
                    // stop animating
                    
                    myState = charState.doingRope;

                    // Example: body at height 12 and passenger at 2 gives an offset of 10, so the
                    // climb lasts about one second.
                    ropeHeightOffset =	Motorcycle_Controller.self.body.transform.position.y - transform.position.y;
                    
                }
                
            }
            
            
            // doingRope: the passenger hangs below the bike and is pulled up by shrinking the
            // offset.
            if ( myState == charState.doingRope ) {
                animDirty = false;

                // The position follows the bike each frame, so the passenger moves with it while
                // being reeled in.
                transform.position = Motorcycle_Controller.self.transform.position-new Vector3(0,ropeHeightOffset,0);
                // Shrinks by 10 units per second regardless of frame rate.
                ropeHeightOffset -= Time.deltaTime*10;

                // Below 0.1 the passenger counts as lifted and is hidden. A disabled object stops
                // getting Update, so this block runs once.
                if ( ropeHeightOffset < 0.1f ) {
                    myState = charState.donesies;

                    gameObject.SetActive(false);
                    
                    // Each passenger adds to numLifted at most once, because it leaves doingRope
                    // right away.
                    numLifted++;
                    
                    // Only the last passenger lifted opens the drop point. attemptDrop later
                    // checks the same equality.
                    if ( numLifted == Game_Passenger.maxPassengers ) {
                        DeleteTestStuff.current.droppoint.gameObject.SetActive(true);
                        MeshRadar.registerTarget(DeleteTestStuff.current.droppoint,false,true);
                        // The pickup trigger is moved onto the drop point instead of using another
                        // trigger.
                        BoardingTriggers.pickupTrigger.transform.position = DeleteTestStuff.current.droppoint.transform.position; // re-use the same pickup trigger!

                        if (DeleteTestStuff.showTutorial) {
                            CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_dropzone_looktarg.transform, DeleteTestStuff.current.cam_dropzone_targpos.transform, true);
                            
                            if (DeleteTestStuff.current.doHeavy_dropzone )
                                CameraFollow2D.doHeavyReturn();
                            Instructor.flashTimed("到达降落区域!",104,string.Empty);
                        } else {
                            Persistent.Toast("到达降落区域!");
                        }
                        
                    }
                    
                    
                }
                
            }
            
            
        }
    }
    
    /// <summary>
    /// Vertical gap between bike and passenger during the rope ride. Set on entering doingRope and
    /// lowered each frame after that.
    /// </summary>
    private float ropeHeightOffset;
    
    /// <summary>
    /// Removes the radar target only once, guarded by unregistered.
    /// </summary>
    private void unRegister() {
        if ( !unregistered ) {
            unregistered = true;
            MeshRadar.removeTarget(gameObject);
        }
    }
}
