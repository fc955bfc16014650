/*
 * Runs the missile mode, and also serves as the component on each target. The static fixedTick
 * hides the exit and shows an intro camera once, then shows the fire hint and allows firing the
 * first time the bike comes within range. After that, checkMissile reads the launch button and
 * fireMissile spawns a pair of pooled missiles. A target's health setter destroys it once, when
 * health reaches zero, and counts it in explodedTags by myTag. preShowEnd schedules showEnd to
 * open the exit after a delay, and cleanup resets the static state between missions.
 */
using UnityEngine;

public class Game_Missile : MonoBehaviour {

	/// <summary>
	/// Fixed ticks until the next launch is allowed, or -1 when ready; fireMissile sets it to 40.
	/// </summary>
	public static int missileTimer = -1;
	/// <summary>
	/// checkMissile refuses a new pair while this is above zero.
	/// </summary>
	public static int numPendingMissiles = 0;
	public static float missileCameraTime = 0.0f;
	/// <summary>
	/// Closeness on the previous tick, so the fire hint fires on the change from far to near rather
	/// than on every near tick.
	/// </summary>
	static bool last_closeEnough = false;
	static bool shownFireHint = false;
	static bool hiddenStuff = false;

	public static void cleanup()
	{
		Game_Missile.numPendingMissiles = 0;
		Game_Missile.missileTimer = -1;
		Game_Missile.missileCameraTime = 0;
		Game_Missile.last_closeEnough = false;
		Game_Missile.shownFireHint = false;
		Game_Missile.hiddenStuff = false;
		Game_Missile.didShowIntro = false;
		Game_Missile.endTimer = -1;
		Game_Missile.didShowFireMessage = false;
        // The array is created here on first cleanup, so cleanup must run before any target is
        // destroyed, and each myTag must lie in 0 to 49.
        if(explodedTags == null)
        {
            explodedTags = new int[explodedTagsMax];
        }
		for( int k = 0; k < Game_Missile.explodedTagsMax; k++)
        {
            explodedTags[k] = 0;
        }
    }
    /// <summary>
    /// Returns the array size only for the exact argument 4242424 and 0 for anything else.
    /// </summary>
    public static int getMaxTargs(int magicVal)
    {
        if( magicVal == 4242424)
        {
            return Game_Missile.explodedTagsMax;
        }
        return 0;
    }

    private static int explodedTagsMax = 50;
    public static int[] explodedTags;
    static int endTimer = -1;
    public static bool didShowIntro = false;
    public static bool didShowFireMessage = false;

    public static void fixedTick()
	{
		if (DeleteTestStuff.current == null) {
			return;
		}
		
		if (Motorcycle_Controller.self == null) {
			return;
		}

		if(DeleteTestStuff.current.isMissile == false && DeleteTestStuff.current.hercAlsoMissile == false )
		{
			return;
		}

		if( LevelScript.validState() ){
            // preShowEnd sets 44, and showEnd runs on the 45th decrement.
            if ( endTimer > -1)
            {
                endTimer--;
                if(endTimer == -1)
                {
                    showEnd();
                }
            }
			// Hides the exit and removes the pickup marker from the radar once per mission.
			if( hiddenStuff == false ){
				hiddenStuff = true;
				BoardingTriggers.exitTrigger.SetActive( false );
				MeshRadar.removeTarget( BoardingTriggers.pickupTrigger.gameObject );
			}
			// Targets are displayed and the launch button read only after the fire hint has been
			// given.
			if ( didShowFireMessage) {
				TargetDisplay.showTargets (Motorcycle_Controller.self.gameObject, Motorcycle_Controller.self.transform.forward, Motorcycle_Controller.self.transform.up * -1);
				checkMissile ();
			}

			if( didShowIntro == false && DeleteTestStuff.current.isHerc == false )
			{
				didShowIntro = true;
				Instructor.hideAllInstruction();
				string hitWords = string.Empty;
				hitWords = DeleteTestStuff.current.instructionText;
				Instructor.flashTimed( hitWords, 104, string.Empty );
				if ( DeleteTestStuff.current.isHerc == false ){
					missileCameraTime = 1.0f;
					CameraFollow2D.updatePositions( DeleteTestStuff.current.cam_intro_looktarg.transform , DeleteTestStuff.current.cam_intro_targpos.transform, true );
					if( DeleteTestStuff.current.doHeavy_intro ){
						CameraFollow2D.doHeavyReturn ();
					}
					missileCameraTime = 0.0f;
				}
			}
		    // The hint is offered only until the first target is destroyed.
		    if( shownFireHint == false && TargetLocator.numTargsExploded() == 0 )
			{
				bool isHerc = DeleteTestStuff.current.isHerc;
				
				// Range is 88 units to the airport midpoint, or 80 units to the exit trigger in
				// herc mode without missiles.
				bool closeEnough = (Motorcycle_Controller.self.transform.position - AirportManager.currentMidPoint.transform.position).magnitude < 88;
				if( isHerc && DeleteTestStuff.current.hercAlsoMissile == false){
					closeEnough = (Motorcycle_Controller.self.transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude < 80;
				}
			
				if( closeEnough && last_closeEnough == false )
				{
					if( isHerc && DeleteTestStuff.current.hercAlsoMissile == false ){
						Game_Missile.didShowFireMessage = true;
						if ( DeleteTestStuff.current.doShowTutorial ){
							Motorcycle_Controller.self.transform.LookAt (BoardingTriggers.exitTrigger.transform );
							Instructor.flashTimed( "摇动或轻敲以清除阻塞物!", 160, string.Empty );
							ControlHandler.self.throttleStick.pushup(true);
							ControlHandler.self.btn_fire.gameObject.SetActive(true);
						}else{
							ControlHandler.showControls( false );
						}
					}else{
						Game_Missile.didShowFireMessage = true;
						if( DeleteTestStuff.showTutorial ){
							Motorcycle_Controller.self.transform.LookAt( AirportManager.currentMidPoint.transform );
							Instructor.flashTimed( "摇一摇或敲一敲点火!", 60, string.Empty );
                            ControlHandler.self.throttleStick.pushup(true);
                            ControlHandler.self.btn_fire.gameObject.SetActive(true);
                        }else{
							ControlHandler.showControls( false );
						}
					}//show the message 
					shownFireHint = true;
				}
				
				last_closeEnough = closeEnough;
			}
		}
	}
	
	private static void checkMissile()
	{
		// This countdown advances only through checkMissile, so the reload time runs only while
		// firing is enabled.
		if( Game_Missile.missileTimer > -1 ){
			Game_Missile.missileTimer--;
		}
		if( Game_Missile.missileCameraTime > 0.0f ){
			Game_Missile.missileCameraTime -= Time.deltaTime;
			if( Game_Missile.missileCameraTime < 0.0f ){
				Game_Missile.missileCameraTime = 0.0f;
			}
		}

		// Both missiles go only when the reload is done and none are pending. For example, a timer
		// of 12 gives the reload toast, while a ready timer with one missile pending gives the
		// wait toast.
		if( ControlHandler.launchButtonPushed() ){
			if( Game_Missile.missileTimer == -1 ){
				if( Game_Missile.numPendingMissiles == 0 ){
					fireMissile( 1.0f );
					fireMissile( -1.0f );
				}else{
					if( Instructor.isBusy == false ){
						Persistent.Toast( "稍等 ..." );
					}
				}
			}else{
				if( Instructor.isBusy == false ){
					Persistent.Toast( "重新加载..." );
				}
			}
		}
	}
	
	static void fireMissile( float inSign )
	{
        // Below this altitude nothing spawns and the timers are not touched.
        if (Motorcycle_Controller.altitude < 2.4816f)
        {
            Persistent.Toast("太低了!");
            return;
        }
		// Each launch restarts the 40-tick reload and sets 2.8 seconds of missile camera time.
		Game_Missile.missileTimer = 40;
		Game_Missile.missileCameraTime = 2.8f;
		GameObject missileObj = PoolManager.make ("missile");
		Missile miss = missileObj.GetComponent<Missile> ();
		// Spawns 4.4 units to the side chosen by inSign (+1 right, -1 left), 1.4 units below and
		// 0.24 units ahead of the bike, aimed the way it faces.
		miss.transform.position = Motorcycle_Controller.self.transform.position + Motorcycle_Controller.self.transform.right * inSign * 4.4f + Motorcycle_Controller.self.transform.up * -1.4f + Motorcycle_Controller.self.transform.forward * 0.24f;
		miss.transform.forward = Motorcycle_Controller.self.transform.forward;
		miss.gameObject.SetActive ( true );
		// Prefers the most central target and falls back to the last valid one shown.
		Game_Missile targ = TargetLocator.most_central_target;
		if( targ == null ){
			targ = TargetDisplay.lastValidMissileTarget;
		}
		miss.launch( targ );
		Game_Missile.numPendingMissiles++;
	}

	public static void preShowEnd()
	{
		// Ignored while the countdown runs, so repeated calls do not push the end back.
		if(endTimer == -1)
        {
            endTimer = 44;
        }
    }

    public static void showEnd()
    {
		// In herc mode the end only lights the exit beacons and clears isMissile; otherwise it
		// enables landing, moves the pickup marker to the exit and marks it on the radar.
		if ( DeleteTestStuff.current.isHerc ) {
			BoardingTriggers.exitTrigger.SetActive(true);
			BoardingTriggers.exitTrigger.showBeacons();
			DeleteTestStuff.current.isMissile = false;
		} else {
			LevelScript.canLand = true;
			BoardingTriggers.exitTrigger.gameObject.SetActive( true );
			BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;
			MeshRadar.registerTarget( BoardingTriggers.exitTrigger, false, false, true, false, false );
		}

		if( DeleteTestStuff.current.isHerc == false ){
			if( DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowExit ){
				CameraFollow2D.updatePositions( DeleteTestStuff.current.cam_exit_looktarg.transform , DeleteTestStuff.current.cam_exit_targpos.transform, true );
				if( DeleteTestStuff.current.doHeavy_land ){
					CameraFollow2D.doHeavyReturn ();
				}
				Persistent.Toast( string.Empty );
				Instructor.flashTimed( "现在安全降落!", 104, string.Empty );
			}else{
				Persistent.Toast( "现在安全降落!" );
			}
		}else{
			Persistent.Toast( "现在安全降落!" );
		}
	}

	/// <summary>
	/// On the first set to zero or below, the setter fires an explosion at the target and takes it
	/// off the radar. It hides the target and its children and makes its collider a trigger. It
	/// puts smoke on the AIDriver of the object named by the parent's SnapTo, and counts the hit in
	/// explodedTags. bombed keeps this to once, and later sets only store the value.
	/// </summary>
	float _health;
	public float health{
		set{
			this._health = value;
			if( this._health <= 0 ){
				if( this.bombed == false ){
					MissileHandler.fireAt( this.transform.position, this.transform.parent );
					MeshRadar.removeTarget( this.gameObject );
					this.GetComponent<Renderer>().enabled = false;
					this.GetComponent<Collider>().isTrigger = true;
					foreach( Transform t in this.transform ){
						t.gameObject.SetActive( false );
					}
					if( this.transform.parent != null ){
						SnapTo snap = this.transform.parent.GetComponent<SnapTo>();
						if( snap != null ){
							GameObject linkedObject = GameObject.Find( snap.bubbleNuts );
							if( linkedObject != null ){
								MeshRadar.removeTarget( linkedObject );
								AIDriver ai = linkedObject.GetComponent<AIDriver>();
								if( ai != null ){
									ai.setSmokeState( true );
								}
							}
						}
					}
                    explodedTags[myTag]++;
				}
				this.bombed = true;
			}
		}
		get{
			return this._health;
		}
	}
	public float startHealth = 10f;
	public bool bombed;
	public int myTag;

	/// <summary>
	/// Registers with TargetLocator so firing can pick this target, and starts at full health.
	/// </summary>
	void Start()
	{
		TargetLocator.registerTarget( this );
		this.bombed = false;
		this._health = this.startHealth;
	}

	/// <summary>
	/// Restores the target to unhit and full health so it can be destroyed again.
	/// </summary>
	public void cleanup_self()
	{
		this.bombed = false;
		this._health = this.startHealth;
		
		if( this != null && this.gameObject != null ){
			MeshRadar.removeTarget( this.gameObject );
		}
	}




}
