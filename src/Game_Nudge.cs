/*
 * Runs the nudge mode, in which the player knocks over marked objects. Each non-inert object joins
 * nudges and the radar in Start. Its FixedUpdate, from the 101st fixed frame on, marks it moved
 * after a large single-step shift or a hard collision. A moved object breaks into loose rigidbody
 * children, smokes and increments numNudged. The static fixedTick hides the exit and shows the
 * intro after 60 ticks. It points the pickup marker at the last remaining object and, 40 ticks
 * after the final one is moved, opens the exit for landing. cleanup destroys everything spawned
 * and resets the statics.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game_Nudge : MonoBehaviour {

	public int myTag;
	/// <summary>
	/// Holds every instance's object plus the children broken off later, so cleanup can destroy the
	/// loose pieces too.
	/// </summary>
	public static List<GameObject> cleanupList = new List<GameObject>();
	/// <summary>
	/// Only non-inert objects, so maxNudges counts just the objects that must be moved.
	/// </summary>
	public static List<Game_Nudge> nudges = new List<Game_Nudge>();
	public static int triggerShowIntro = 60;
	public static bool doneFinalNudge = false;
	/// <summary>
	/// Compared against squared movement per step: at 1.0 an object must shift more than about 1.41
	/// units, the square root of 2, in one fixed step.
	/// </summary>
	public float m_moveDistance = 1.0f;
	/// <summary>
	/// Minimum relative collision speed that counts as a knock.
	/// </summary>
	public float m_collisionMag = 2.8f;
	private Vector3 lastPoint;
	private bool hasBeenMoved;
	/// <summary>
	/// Movement checks start once this passes 100, skipping the first 101 fixed frames.
	/// </summary>
	private int fixedFrameCount;
	public static int maxNudges{
		get{
			return nudges.Count;
		}
	}
	public static int numNudged = 0;
	public static int exitTimer = -1;
	public static bool hiddenStuff = false;
	public bool inert;
	public GameObject mySmokeObject;

	public static void fixedTick()
	{
		if (DeleteTestStuff.current == null || 
			DeleteTestStuff.current.isNudge == false || 
		    Motorcycle_Controller.self == null) {
			return;
		}
		
		if( Game_Nudge.hiddenStuff == false ){
			hiddenStuff = true;
			if( BoardingTriggers.pickupTrigger != null ){
				MeshRadar.removeTarget( BoardingTriggers.pickupTrigger.gameObject );
			}
			if( BoardingTriggers.exitTrigger !=  null ){
				BoardingTriggers.exitTrigger.SetActive( false );
			}
		}
		if ( Game_Nudge.triggerShowIntro > -1 ) {
			Game_Nudge.triggerShowIntro--;
			if (Game_Nudge.triggerShowIntro == -1) {
				if (DeleteTestStuff.current.doShowIntro || DeleteTestStuff.current.isTutorial ) {
					Instructor.hideAllInstruction();
					string hitWords = string.Empty;
					hitWords = DeleteTestStuff.current.instructionText;
					Instructor.flashTimed( hitWords, 104, string.Empty );
					CameraFollow2D.updatePositions( DeleteTestStuff.current.cam_intro_looktarg.transform , DeleteTestStuff.current.cam_intro_targpos.transform, true );
					if ( DeleteTestStuff.current.doHeavy_intro ){
						CameraFollow2D.doHeavyReturn ();
					}
				}
			}
		}
		if ( Game_Nudge.numNudged == Game_Nudge.maxNudges - 1 ) {

			// Runs only once per mission, when one object is left: points the pickup marker at
			// the nearest unmoved object, or toasts if none is found.
			if(Game_Nudge.doneFinalNudge == false ){
				Game_Nudge.doneFinalNudge = true;
				// Squared distances keep the same order, so the nearest is found without square
				// roots; -1 marks none found yet.
				float closestCentralDistance = -1;
				Game_Nudge closestCentral = null;
				foreach (Game_Nudge curr in Game_Nudge.nudges) {
					if ( curr.hasBeenMoved == false ) {
						float cendist = (curr.transform.position - Motorcycle_Controller.self.transform.position).sqrMagnitude;
						if ( closestCentralDistance == -1 || cendist < closestCentralDistance) {
							closestCentral = curr;
							closestCentralDistance = cendist;
						}
					}
				}
				if( Motorcycle_Controller.self != null && Motorcycle_Controller.self.magnetObject != null ){
					Motorcycle_Controller.self.wreckingBall.transform.parent = Motorcycle_Controller.self.transform;
				}
				if( closestCentral != null ){
					if( BoardingTriggers.pickupTrigger != null ){
						BoardingTriggers.pickupTrigger.transform.position = closestCentral.transform.position;
					}
				}else{
					Persistent.Toast( "任务对象错误,请寻找..." );
				}
			}
		}
		// Set to 40 by the final nudge; the exit opens on the 41st decrement.
		if ( Game_Nudge.exitTimer > -1 ) {
			Game_Nudge.exitTimer--;
			if ( Game_Nudge.exitTimer == -1 ) {
				MeshRadar.registerTarget( BoardingTriggers.exitTrigger.gameObject, false, false, true, false, false );
				if( BoardingTriggers.pickupTrigger != null ){
					BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;
				}
				BoardingTriggers.exitTrigger.gameObject.SetActive ( true );
				LevelScript.canLand = true;

				Motorcycle_Controller.doStopDangling();
				
				if( DeleteTestStuff.showTutorial ){
					CameraFollow2D.updatePositions( DeleteTestStuff.current.cam_exit_looktarg.transform , DeleteTestStuff.current.cam_exit_targpos.transform, true );
					if( DeleteTestStuff.current.doHeavy_land ){
						CameraFollow2D.doHeavyReturn ();
					}
					Persistent.Toast( string.Empty );
					Instructor.flashTimed( "现在安全着陆!", 104, string.Empty );
				}else{
					Persistent.Toast( "现在安全着陆!" );
				}
			}
		}
	}
	
	/// <summary>
	/// Clears firstFrame's counterpart state, destroys every tracked object and lets the intro
	/// count down again from 60.
	/// </summary>
	public static void cleanup()
	{
		Game_Nudge.firstFrame = true;
		for( int i = 0; i < Game_Nudge.cleanupList.Count; i++ ){
			if( Game_Nudge.cleanupList[i] != null ){
				GameObject.Destroy( Game_Nudge.cleanupList[i] );
			}
		}
		Game_Nudge.cleanupList.Clear();
		Game_Nudge.nudges.Clear();
		Game_Nudge.numNudged = 0;
		Game_Nudge.doneFinalNudge = false;
		Game_Nudge.hiddenStuff = false;
		Game_Nudge.exitTimer = -1;
		Game_Nudge.triggerShowIntro = 60;
        // Created lazily here, so cleanup must run before any object is moved, and each myTag must
        // lie in 0 to 49.
        if(explodedTags == null)
        {
            explodedTags = new int[explodedTagsMax];
        }
		for(int i = 0; i < Game_Nudge.explodedTagsMax; i++)
        {
            explodedTags[i] = 0;
        }
    }

    private static int explodedTagsMax = 50;
    public static int[] explodedTags;
    public float lastBigCollMagnitude;
    public bool bigColl;


    /// <summary>
    /// Returns the array size only for the exact argument 4242424 and 0 for anything else.
    /// </summary>
    public static int getMaxTargs(int magicVal)
    {
        if (magicVal == 4242424)
        {
            return Game_Nudge.explodedTagsMax;
        }
        return 0;
    }

    void Start()
	{
		Game_Nudge.cleanupList.Add( this.gameObject );
		this.lastPoint = this.transform.position;
		if( this.mySmokeObject != null ){
			this.mySmokeObject.gameObject.SetActive( false );
		}
		if( this.inert == false )
		{
			Game_Nudge.nudges.Add( this );
			MeshRadar.registerTarget( this.gameObject, true, false, false, false, false );
		}
	}

	/// <summary>
	/// bigColl stays set once raised, so a hard hit during the first 100 frames still counts when
	/// checks begin.
	/// </summary>
	void OnCollisionEnter( Collision collision ){
		if( collision.relativeVelocity.magnitude > this.m_collisionMag ){
			this.lastBigCollMagnitude = collision.relativeVelocity.magnitude;
			this.bigColl = true;
		}
	}

	public static bool firstFrame = true;
	void FixedUpdate()
	{
		if (DeleteTestStuff.current == null || 
			DeleteTestStuff.current.isNudge == false || 
			Motorcycle_Controller.self == null) {
			return;
		}
		
		if( firstFrame ){
			firstFrame = false;
		}
		if( fixedFrameCount > 100 ){
			if( this.hasBeenMoved == false ){
				// lastPoint is refreshed every step, so this measures one step's movement, not the
				// total drift from the start.
				if( (this.lastPoint - this.transform.position).sqrMagnitude > this.m_moveDistance * 2 || this.bigColl ){
					MeshRadar.removeTarget( this.gameObject );
					this.hasBeenMoved = true;
					this.GetComponent<Collider>().material = Persistent.self.mat_notslippy;
                    explodedTags[this.myTag]++;

					// Walks the children backward because each one is unparented, which shifts the
					// indices of those after it.
					for( int i = this.transform.childCount - 1; i > -1; i-- ){
						Transform curr = this.transform.GetChild(i);
						Collider collider = curr.GetComponent<Collider>();
						if( collider != null ){
							collider.enabled = true;
						}
						curr.gameObject.AddComponent<Rigidbody>();
						// Keeps the loose piece on the cleanup list so it is destroyed with the
						// mission.
						Game_Nudge.cleanupList.Add( curr.gameObject );
						curr.parent = null;
					}
					// Inert objects break apart but never count toward the total.
					if( this.inert == false ){
						if( this.mySmokeObject != null ){
							this.mySmokeObject.gameObject.SetActive( true );
						}
						Game_Nudge.numNudged++;
						if( Game_Nudge.numNudged == Game_Nudge.maxNudges ){
							Game_Nudge.exitTimer = 40;
						}else{
							Persistent.Toast( "得到下一个!" );
                            MeshRadar.removeTarget(this.gameObject);
                        }
                    }
                }
            }
        }
		this.lastPoint = this.transform.position;
		fixedFrameCount++;
	}
}
