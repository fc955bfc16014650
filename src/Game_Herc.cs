/*
 * Runs the passenger-boarding levels. A static state machine, advanced once per fixedTick, walks
 * the plane through these stages: the approach to the pickup trigger, a scripted pinch onto it,
 * boarding, flight to the exit or drop point, a pinch onto the exit trigger, and dropoff until the
 * level completes. Each passenger instance adds itself to the shared cleanupList on Start, and its
 * Update animates it standing, running along the plane's named walk points, vanishing into the
 * plane, or walking back out. The two sides meet through statics: control_pinch_time releases
 * waiting passengers, numPassengersBoarded counts arrivals against the list size, and gState tells
 * targeting when to re-pick a point. cleanUp destroys the passengers and resets the hint, sound
 * and delay flags so the next level begins at gameState.start.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each instance is one passenger; the static members hold the level-wide state machine that all
/// instances share.
/// </summary>
public class Game_Herc : MonoBase {

	/// <summary>
	/// Number of fixedTick calls that delay() waits before delayOver turns true.
	/// </summary>
	public const int standard_delay = 60;
	
	/// <summary>
	/// Update only moves instances in idle, running and exiting; numHangersOn counts gettingRope
	/// and doingRope.
	/// </summary>
	public enum charState {
		idle,
		waving,
		running,
		inside,
		exiting,
		gettingRope,
		doingRope,
		donesies
	}
	/// <summary>
	/// Incremented by stickToPlane while boarding and by Update when a passenger reaches the
	/// walk-out point; fixedTick compares it with maxPassengers and zeroes it between the pickup
	/// and dropoff phases.
	/// </summary>
	public static int numPassengersBoarded = 0;

	// keep a record of all game_hercs in the scene
	public static int maxPassengers { get { return cleanupList.Count; } }

	// optional, only applies for the rescue level
	public static int numHangersOn {
		get {
			int count = 0;
			// Returns zero outside a rescue level; null entries are skipped, which in Unity also
			// covers destroyed passengers still in the list.
			if (DeleteTestStuff.current != null) {
				if (DeleteTestStuff.current.isRescue) {
					foreach (Game_Herc h in cleanupList) {
						if (h != null) {
							if (h.myState == Game_Herc.charState.gettingRope || h.myState == Game_Herc.charState.doingRope) { 
								count++;
							}
						}
					}
				}
			}
			return count;
		}
	}

	// this also includes the ones on the ground running towards the plane
	public static int numHangersOnOrWalkers {
		get {
			int count = 0;
			if (DeleteTestStuff.current != null) {
				if (DeleteTestStuff.current.isRescue) {
					foreach (Game_Herc h in cleanupList) {
						if (h != null) {
							// Same count as numHangersOn, plus passengers in the running state.
							if (h.myState == Game_Herc.charState.gettingRope || h.myState == Game_Herc.charState.doingRope || h.myState == Game_Herc.charState.running) { 
								count++;
							}
						}
					}
				}
			}
			return count;
		}
	}
	
	/// <summary>
	/// Tick countdown set by delay or delayLong and lowered at the end of each fixedTick; -1 means
	/// no delay is pending, which is what delayOver tests. delay() sets 60, so the count reaches -1
	/// after 61 fixedTick calls, counting the one that set it.
	/// </summary>
	static int control_frame_count = 0;
	static bool delayOver { get { return control_frame_count == -1; } }

	static float control_pinch_time = -1f;
	/// <summary>
	/// True for one fixedTick: the one after the countdown reached -1, so code keyed on it runs
	/// once per delay.
	/// </summary>
	static bool firstFrameAfterDelay = false;

	static bool setMissileMode = false;
	static bool unSetMissileMode = false;
	
	static bool shownWiggle = false, shownBrake = false, hiddenReBrake = false;
	public static bool shownReThrottle = false;
	static bool didThisOnce = false;
	static bool shownPullup = false, hiddenPullup = false, shownCollect = false;
	static bool shownReBrake = false;
	static bool shownReverse = false, hiddenReverse = false;
	static bool shownSlowDown = false, hiddenSlowDown = false;
	static bool shownHintGoBack = false;
	static bool altMesg = false;

	static bool didSound1 = false, didSound2 = false, didSound3 = false, didSound4 = false;
	
	/// <summary>
	/// Callers run this on a state's firstFrame so that the state's delayOver checks wait out the
	/// countdown.
	/// </summary>
	static void delay() {
		control_frame_count = standard_delay;
	}
	
	/// <summary>
	/// 240-tick countdown, used to hold the intro instruction in the start state.
	/// </summary>
	static void delayLong() {
		control_frame_count = 240;
	}

	/// <summary>
	/// Spawns one parachuter prefab per registered passenger, each given the same timeout,
	/// scattered randomly over a 40 by 40 square and up to 4 units below the drop point, or below
	/// the plane when the level has no drop point.
	/// </summary>
	public static void createParachuters(int timeoutTime) {
		// Does nothing while no plane controller exists.
		if (Motorcycle_Controller.self != null) {
			for (int i = 0; i < maxPassengers; i++) {
				GameObject chute = (GameObject)Instantiate(Resources.Load("parachuter", typeof(GameObject)));
				chute.GetComponent<Parachuter>().timeoutTime = timeoutTime;
				float spread = 40f;
				float offr = (float)i / (float)maxPassengers / Mathf.PI*2f;
				float offx = Random.value * spread;
				float offz = Random.value * spread;
				float offy = Random.value * -4f;
				chute.transform.position = new Vector3 (offx, offy, offz);
                // The random offsets are relative: they are added to the drop point position when
                // one is set, otherwise to the plane's position.
                if (DeleteTestStuff.current.droppoint != null) {
                	chute.transform.position += DeleteTestStuff.current.droppoint.transform.position;
				}
				else {
					chute.transform.position += Motorcycle_Controller.self.transform.position;
				}
				chute.transform.localEulerAngles = Vector3.up * 360f;
			}
		}
	}

	/// <summary>
	/// Raised by every gState assignment and cleared at the end of fixedTick. Because state blocks
	/// run in order within one tick, a change from start to start2 lets start2's firstFrame block
	/// run in that same tick.
	/// </summary>
	public static bool firstFrame = true;
	
	public enum gameState {
		start,
		start2,
		pinching,
		pickup,
		flight,
		unpinching,
		dropoff,
		finished
	}

	/// <summary>
	/// Read and written through gState; writing gState instead of this field also raises
	/// firstFrame.
	/// </summary>
	public static gameState _gState = gameState.start;

    public static gameState gState {
		get {
			return _gState;
		}
		set {
			_gState = value;
            firstFrame = true;
		}
	}

	[Header("Readonly")]
	public charState _myState;

	public bool waterBound;
	bool animDirty;
	bool didStopWaving;
	public int myId;

    /// <summary>
    /// Assigning through this marks animDirty so Update replays the matching animation; Update's
    /// direct write to _myState for the idle-to-running change skips that and relies on
    /// doingWalking instead.
    /// </summary>
    public charState myState {
		get {
			return _myState;
		}
		set {
			animDirty = true;
			_myState = value;
		}
	}
	
	static bool lastInPickupArea = false;
	static bool lastInExitArea = false;

	/// <summary>
	/// Loaded from PlayerPrefs only when the start state skips the tutorial; it is later compared
	/// with the live tilt setting to decide whether to show the skip hint after a control change.
	/// </summary>
	static bool originalControlSchemeWasTilt = false;
	static bool originalControlSchemeChanged = false;

	/// <summary>
	/// Countdown for the exit reveal after a drop. attemptDrop sets it to 1, and fixedTick lowers
	/// it by 1 on each tick with no busy instructor, firing at exactly -1, which is the second such
	/// tick.
	/// </summary>
	public static float triggerShowExit = -1f;

	/// <summary>
	/// Keeps attemptDrop to one run per level until cleanUp clears it.
	/// </summary>
	static bool doneEnding = false;

	// ??? Not sure why I have this
	public static int numLifted = 0;

	// here's a list of all game_herc's in the current scene. lets us know we need to keep going.
	public static List<Game_Herc> cleanupList = new List<Game_Herc>();

	// desc: creates a bunch of parachuters around the drop point
	// called: on reaching the drop point in the flight gameState
	public static void attemptDrop() {

		if (doneEnding) {
			return;
		}
		
		// Levels that do not use a drop point never spawn parachuters here.
		if (!DeleteTestStuff.current.hercUsesDropPoint) {
			return;
		}
		
		doneEnding = true;
		doneEnding = true;

		int timeoutTime = 120;
		
		// The plane is snapped onto the drop point before that point is hidden; hiding it also
		// makes the flight state's distance test fail, so attemptDrop is not called again from
		// there.
		BoardingTriggers.exitTrigger.gameObject.SetActive(true);
		BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;
		Motorcycle_Controller.self. transform.position = DeleteTestStuff.current.droppoint.transform.position;
		DeleteTestStuff.current.droppoint.gameObject.SetActive(false);

		LevelManager.showTutorialBits = true;
		CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_dropping_looktarg.transform, DeleteTestStuff.current.cam_dropping_targpos.transform, false, null);
		CameraFollow2D.instantUpdate(false);

		if (DeleteTestStuff.current.doHeavy_dropping) {
			CameraFollow2D.doHeavyReturn();
		}

		// timeoutTime is shared by this flash and by every parachuter spawned below.
		Instructor.flashTimed(string.Empty, timeoutTime, string.Empty);
		
		createParachuters(timeoutTime);
		
		triggerShowExit = 1f;

	}

	// once all pickups have been completed,
	// we delay before moving onto the next gamestate (flight)
	// we don't stop it altogether in case of movement issues into the area (one hw missed?)
	// side note could show the other hercs animating

	// desc: called in fixedUpdate on Game_Herc.cs to generally control all of the gamestates
	// called: fixedUpdate
	public static void fixedTick() {
		
		// cancel if we're getting swallowed by a parent game object
		if (DeleteTestStuff.current == null) {
			return;
		}

		// exit if we're at the wrong level
		if (!DeleteTestStuff.current.isHerc || Motorcycle_Controller.self == null) {
			return;
		}

		// Nothing advances until the intro hint has been shown, loading has finished and the plane
		// reports it is ready.
		if (!LevelScript.shown_hint_intro)
			return;	

		if (LevelManager.loading || !Motorcycle_Controller.goodToGo)
			return;

		// The exit reveal countdown only advances while no instruction is on screen.
		if (!Instructor.isBusy) {
			if (triggerShowExit > -1f) {
				triggerShowExit -= 1f;
				// Runs once: after reaching -1, the outer test triggerShowExit > -1 fails.
				if (triggerShowExit == -1f) {
					
					
					LevelScript.canLand = true;

					if (AirportManager.currentMidPoint != null) {
						MeshRadar.removeTarget(AirportManager.currentMidPoint);
					}

					if (BoardingTriggers.pickupTrigger != null) {
						MeshRadar.removeTarget(BoardingTriggers.pickupTrigger.gameObject);
					}
					
					// A camera fly-to is used with tutorials or when forced, otherwise only a
					// toast; in both cases the radar switches from the drop point to the exit
					// trigger.
					if (DeleteTestStuff.showTutorial || DeleteTestStuff.current.doForceShowExit) {
						CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_exit_looktarg.transform, DeleteTestStuff.current.cam_exit_targpos.transform, true, null);
						if (DeleteTestStuff.current.doHeavy_land) {
							CameraFollow2D.doHeavyReturn();
						}
						BoardingTriggers.exitTrigger.SetActive(true);
						BoardingTriggers.exitTrigger.showBeacons();
						Instructor.flashTimed("向出口着陆区前进!", 104);
					}
					else {
						Persistent.Toast("到达降落点!");
					}
					
					MeshRadar.removeTarget(DeleteTestStuff.current.droppoint);
					MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject, false, false, true, false, false);
				}
			}			 
		}
		
		// Editor-only shortcuts: X and Z set and clear missile mode, V jumps onto the pickup
		// trigger and starts pinching, and B jumps onto the exit trigger and starts unpinching
		// unless left shift is held.
		if (Persistent.inEditor) {

			if (Input.GetKey (KeyCode.X)) {
				DeleteTestStuff.current.isMissile = true;
			}

			if (Input.GetKey (KeyCode.Z)) {
				DeleteTestStuff.current.isMissile = false;
			}
			
			if (Input.GetKey (KeyCode.V)) {
				Instructor.hideAllInstruction ();
				Motorcycle_Controller.self.transform.position = BoardingTriggers.pickupTrigger.transform.position + Vector3.up;
                BoardingTriggers.pickupTrigger.clearBeacons();
				gState = gameState.pinching;
			}
			if (Input.GetKey (KeyCode.B)) {
				Instructor.hideAllInstruction ();
				Motorcycle_Controller.self.transform.position = BoardingTriggers.exitTrigger.transform.position + Vector3.up * 0.5f + new Vector3(0.1f, 0, 0.1f);
				if (!Input.GetKey (KeyCode.LeftShift)) {
                    BoardingTriggers.exitTrigger.clearBeacons();
                    gState = gameState.unpinching;
				}
			}
			
		}

		if (gState == gameState.start) {
			// On entry the pickup trigger is shown, the exit trigger and drop point are hidden,
			// and on hoop levels the loops are hidden too.
			if (firstFrame) {
				BoardingTriggers.pickupTrigger.showBeacons();
				BoardingTriggers.pickupTrigger.SetActive(true);
				BoardingTriggers.exitTrigger.clearBeacons();
				BoardingTriggers.exitTrigger.SetActive(false);
				DeleteTestStuff.current.droppoint.gameObject.SetActive(false);
                if (DeleteTestStuff.current.isHoopy) {
                    LoopScript.hideAllLoops();
                }
            }
			
			// Without the tutorial, start hands over to start2 in the same tick; this is the only
			// place the saved tilt preference is read.
			if (!DeleteTestStuff.current.doShowTutorial) {
				gState = gameState.start2;

				if (PlayerPrefs.GetInt 	("originalControlSchemeWasTilt", 0) == 1) {
					originalControlSchemeWasTilt = true;
				}
			
			}
			else {
				
				if (firstFrame) {

					BoardingTriggers.pickupTrigger.showBeacons();
					if (DeleteTestStuff.current.doShowIntro || DeleteTestStuff.current.doShowTutorial) {

						Instructor.flashTimed (DeleteTestStuff.current.instructionText, 160);

						CameraFollow2D.updatePositions (DeleteTestStuff.current.cam_intro_looktarg.transform, 
						                                DeleteTestStuff.current.cam_intro_targpos.transform, true, null);

						if (DeleteTestStuff.current.doHeavy_intro) {
							CameraFollow2D.doHeavyReturn ();
						}
						// The 240-tick delay caps how long start waits; the throttle test below
						// can end it sooner.
						delayLong();
					}
				}
				
				// slightly hacky, but checking that we're not on the first track, and we're throttling should be a good way to ascertain if the player is
				// good with the controls and doesn't need the hint
				if (delayOver || ControlHandler.throttleAmount > 0.44f && LevelManager.currentLevelID > 1) {
					gState = gameState.start2;
				}
			}
		}
		
		if (gState == gameState.start2) {
			if (firstFrame) {
				// Waits 60 ticks before the hints and the pickup check become active.
				delay ();
			}

			// The wind warning fires once, on the tick after that delay, from level 2 on, and only
			// when a wind point exists.
			if (firstFrameAfterDelay && LevelManager.currentLevelID >= 2 && AirportManager.currentWindPoint != null) {
				Persistent.Toast(TT.red("警告: ") + "大风天气!");
			}

			if (delayOver) {

				// Below 1 unit per second the plane counts as stopped.
				bool stationary = Motorcycle_Controller.self.body.velocity.magnitude < 1f;

				// Levels below 2 show a one-time hint once the plane is more than 150 units from
				// the pickup trigger.
				if (LevelManager.currentLevelID < 2 && !shownHintGoBack) {
					float dist = (Motorcycle_Controller.self.transform.position - BoardingTriggers.pickupTrigger.transform.position).magnitude;
					if (dist > 150f) {
						shownHintGoBack = true;
						Instructor.flashTimed("回去接乘客!", 180);
					}
				}
			
				if (!BoardingTriggers.inPickupArea && ControlHandler.brakeDown) {
					Instructor.hideAllInstruction();
				}

				// Stopping inside the pickup area ends the approach: freeplay completes the level
				// at once, while other modes level the plane's pitch and roll, retire the pickup
				// trigger and start pinching.
				if (BoardingTriggers.inPickupArea && stationary) {
					Instructor.hideAllInstruction ();

					if (LevelManager.isFreeplay) {
						Debug.Log ("2222");
						LevelManager.LevelComplete ();
						gState = gameState.finished;
					} else {
						gState = gameState.pinching;
						Motorcycle_Controller.self.thisTransform.localEulerAngles = new Vector3 (0, Motorcycle_Controller.self.thisTransform.localEulerAngles.y, 0);
						BoardingTriggers.pickupTrigger.clearBeacons ();
						BoardingTriggers.pickupTrigger.SetActive (false);
						MeshRadar.removeTarget (BoardingTriggers.pickupTrigger.gameObject);
					}
				}
			}
		}
		
		if (gState == gameState.pinching) {

			// Joystick input is reset on every tick while the plane is being pinched.
			ControlHandler.resetJoysticks();
			bool arrived = subPinch(BoardingTriggers.pickupTrigger.gameObject);
		
			// On arrival the body goes back to physics and pickup begins; control_pinch_time then
			// starts Update's staggered release of the idle passengers.
			if (arrived) {
				finishSubPinch();
				gState = gameState.pickup;
				control_pinch_time = Time.time;

				// The camera sits on the side that matches the plane's facing, as worked out by
				// pinchTowardsTrigger.
				if (!planeIsBackwards) {
					CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camTargPosRight.transform;
				}
				else {
					CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camTargPosLeft.transform;
				}
			
			}
		}

		if (gState == gameState.pickup) {

			// did gear up
			if (!didSound1 && Time.time > control_pinch_time + 1.84f) {
				didSound1 = true;
				SoundHandler.playClip(SoundHandler.self.clip_gear_up, true, 0.28416f);
			}
		 
			// On the tick the pickup delay ends, a control scheme that differs from the saved
			// preference sets altMesg, but only if that PlayerPrefs key has not been set before.
			if (firstFrameAfterDelay) {

				// check if control scheme changed
				originalControlSchemeChanged = originalControlSchemeWasTilt != ControlHandler.tilt_enabled;

				if (originalControlSchemeChanged && PlayerPrefs.GetInt("shownAltControlsMessage1", 0) == 0) {
					PlayerPrefs.SetInt("shownAltControlsMessage1", 1);
					altMesg = true;
				}

			}

			// Level 2 always shows the skip hint, as does any later level after a scheme change;
			// the HUD quads are hidden in both branches.
			if (LevelManager.currentLevelID == 2 || (LevelManager.currentLevelID >= 2 && altMesg) ) {

                if (MooHud.self.radar_quad != null) {
                    MooHud.self.radar_quad.SetActive(false);
                }

                if (MooHud.self.velo_quad != null) {
                    MooHud.self.velo_quad.SetActive(false);
                }

                if (MooHud.self.altimeter_quad != null) {
                    MooHud.self.altimeter_quad.SetActive(false);
                }
				if (ControlHandler.tilt_enabled) {
					Instructor.flash("摇动跳过!", string.Empty);
				}
				else {
					Instructor.flash("摆动跳过!", "joystick_horz");
				}
			}
			else {
				Instructor.flash("乘客正在登机!", string.Empty, false, true);
                if (MooHud.self.radar_quad != null) {
                    MooHud.self.radar_quad.SetActive(false);
                }

                if (MooHud.self.velo_quad != null) {
                    MooHud.self.velo_quad.SetActive(false);
                }

                if (MooHud.self.altimeter_quad != null) {
                    MooHud.self.altimeter_quad.SetActive(false);
                }
            }

			// The return value is ignored here; the call keeps the body kinematic and held on the
			// trigger while passengers board.
			ControlHandler.self.throttleStick.reset();
			subPinch(BoardingTriggers.pickupTrigger.gameObject);

			if (firstFrame) {

				// Reactivates every passenger, since stickToPlane deactivates each one as it
				// boards.
				foreach (Game_Herc h in cleanupList) {
					h.gameObject.SetActive(true);
				}

				ControlHandler.resetJoysticks();
				ControlHandler.hideControls(true);

				if (!ControlHandler.tilt_enabled && LevelManager.currentLevelID > 1) {
					ControlHandler.subSet(ControlHandler.self.joystick, true);
				}

				delay();
			}
		
			if (delayOver) {

				bool skip = false;
			
				// && binds tighter than ||, so this skips when the level ID is above 1 and
				// horizontal input exceeds 0.45, or on any level when vertical input exceeds 0.8;
				// on level 1, a horizontal of 0.9 alone does not skip.
				if (LevelManager.currentLevelID > 1 && ControlHandler.horzAmount > 0.45f || ControlHandler.vertAmount > 0.8f) {
					skip = true;
				}
			
				if (skip) {
				
					// Skipping boards everyone at once: stickToPlane increments the counter for
					// each passenger, and the counter is then set to maxPassengers regardless.
					foreach (Game_Herc h in cleanupList) {
						h.myState = charState.inside;
						h.stickToPlane();
					}
				
					numPassengersBoarded = maxPassengers;			
				
				}
			}
			
			// Once everyone is aboard, physics resumes, the counter is zeroed for the dropoff
			// count, and the next target is set up: the drop point, or else the exit trigger, or
			// the loops on hoop levels.
			if (numPassengersBoarded == maxPassengers) {
				
				finishSubPinch();
				
				Instructor.hideAllInstruction();
				ControlHandler.showControls(true);
				gState = gameState.flight;
				numPassengersBoarded = 0;
				
				MooHud.showGameStuff(true);

				if (DeleteTestStuff.current.hercUsesDropPoint) {
					DeleteTestStuff.current.droppoint.SetActive(true);
					MeshRadar.registerTarget (DeleteTestStuff.current.droppoint.gameObject);
				}
				else if (!DeleteTestStuff.current.isHoopy) {
					MeshRadar.registerTarget (BoardingTriggers.exitTrigger.gameObject);
					BoardingTriggers.exitTrigger.showBeacons();
					BoardingTriggers.exitTrigger.SetActive(true);
				}
				else {
					LoopScript.showAllLoops();
				}
				
				if (!didSound2) {
					didSound2 = true;
					SoundHandler.playClip(SoundHandler.self.clip_gear_down, true, 0.28416f);
				}

                Motorcycle_Controller.self.showBackGuys();
            }
		}
		
		if (gState == gameState.flight) {

			// Clearing this stops Update from releasing idle passengers during flight.
			control_pinch_time = -1;
			
			if (firstFrame) {
				delay ();
			}


			if (delayOver) {
				
				// One-time announcement of the flight target, made after the 60-tick delay.
				if (!shownReThrottle) {
					shownReThrottle = true;
					
					if (DeleteTestStuff.current.hercUsesDropPoint) {

						if (DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowDropzone) {
							CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_dropzone_looktarg.transform, 
							                               DeleteTestStuff.current.cam_dropzone_targpos.transform, true, null);
							if (DeleteTestStuff.current.doHeavy_dropzone) {
								CameraFollow2D.doHeavyReturn();
							}
							Instructor.flashTimed("到达降落区!", 104);
						}
						else {
							Persistent.Toast("到达降落区!");
						}
					}
					else {

						if (AirportManager.currentMidPoint != null) {
							MeshRadar.removeTarget(AirportManager.currentMidPoint);
						}
						
						if (BoardingTriggers.pickupTrigger != null) {
							MeshRadar.removeTarget(BoardingTriggers.pickupTrigger.gameObject);
						}

						string inString = "Get to the landing area!";
						
						if (DeleteTestStuff.current.isHoopy) {
							inString = "Follow the waypoints!";
						}
						
						if (DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowExit) {
							CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_exit_looktarg.transform, 
							                               DeleteTestStuff.current.cam_exit_targpos.transform, true, null);
							if (DeleteTestStuff.current.doHeavy_land) {
								CameraFollow2D.doHeavyReturn();
							}
							
							Instructor.flashTimed(inString, 104);
						}
						else {
							Persistent.Toast(inString);
						}
					}
				}
				
				// On levels that are also missiles, missile mode switches on once, when the plane
				// comes within 80.5 units of the exit trigger.
				if (DeleteTestStuff.current.hercAlsoMissile && !setMissileMode) {
					
					bool closeToExit = (Motorcycle_Controller.self.transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude < 80.5f;
					
					if (closeToExit) {
						setMissileMode = true;
						DeleteTestStuff.current.isMissile = true;
					}			
				}

				// The first horizontal input above 0.74 after the announcement clears the
				// instructions, once.
				if (!didThisOnce && shownReThrottle && !shownPullup && !shownBrake && ControlHandler.horzAmount > 0.74f) {
                    didThisOnce = true;
                    Instructor.hideAllInstruction();
                }

				if (shownPullup && !hiddenPullup && ControlHandler.downDown && ControlHandler.vertAmount > 0.5f) {
					hiddenPullup = true;
					Instructor.hideAllInstruction ();
					Debug.Log ("this is happening too");
				}


				if (hiddenPullup && !shownCollect && Motorcycle_Controller.altitude > 2f) {
					shownCollect = true;
					Instructor.flash ("击中每个航路点以获得奖励!", "radar");
				
				}

				if (shownReBrake && !hiddenReBrake && Motorcycle_Controller.self.onWater && ControlHandler.brakeDown) {
					Instructor.hideAllInstruction ();
					Debug.Log ("third thing is happening");
					hiddenReBrake = true;
				}

			}

			// The drop point is reached like a landing zone: within its half width (15), the
			// passengers are dropped.
			if (DeleteTestStuff.current.hercUsesDropPoint && DeleteTestStuff.current.droppoint.activeSelf &&
			    (Motorcycle_Controller.self.transform.position - DeleteTestStuff.current.droppoint.transform.position).magnitude < 15f) {
				attemptDrop();
			}

			// Stopping inside the exit area starts unpinching.
			bool stationary = Motorcycle_Controller.self.body.velocity.magnitude < 1f;
			
			if (BoardingTriggers.inExitArea && stationary) {
				Instructor.hideAllInstruction();
				gState = gameState.unpinching;
				BoardingTriggers.exitTrigger.clearBeacons();
				MeshRadar.removeTarget(BoardingTriggers.exitTrigger.gameObject);
			}
		}
		
		if (gState == gameState.unpinching) {

			ControlHandler.resetJoysticks();
			bool arrived = subPinch (BoardingTriggers.exitTrigger.gameObject);

			// Once the plane is aligned on the exit trigger, dropoff starts, and
			// control_pinch_time marks the start for the delayed gear sound.
			if (arrived) {
				finishSubPinch();
				Motorcycle_Controller.self.thisTransform.localEulerAngles = new Vector3 (0, Motorcycle_Controller.self.thisTransform.localEulerAngles.y, 0);
				gState = gameState.dropoff;
				MooHud.showGameStuff(true);
				
				control_pinch_time = Time.time;

                if (MooHud.self.radar_quad != null) {
                    MooHud.self.radar_quad.SetActive(false);
                }

                if (MooHud.self.velo_quad != null) {
                    MooHud.self.velo_quad.SetActive(false);
                }

                if (MooHud.self.altimeter_quad != null) {
                    MooHud.self.altimeter_quad.SetActive(false);
                }

                if (!didSound3) {
					didSound3 = true;
					SoundHandler.playClip(SoundHandler.self.clip_gear_up, true, 0.28416f);
				}
				
				if (!planeIsBackwards) {
					CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camTargPosRight.transform;
				}
				else {
					CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camTargPosLeft.transform;
				}
				
				// All passengers reappear at once at the plane's final target and walk out.
				foreach (Game_Herc h in cleanupList) {
					h.myState = charState.exiting;
					h.unparent();
				}

			}
		}
		
		if (gState == gameState.dropoff) {
			
			// The gear sound plays once, 4.4 seconds after dropoff began.
			if (!didSound4 && Time.time > control_pinch_time + 4.4f) {
				didSound4 = true;
				SoundHandler.playClip(SoundHandler.self.clip_gear_down, true, 0.28416f);
			}
			
			// Keeps the plane held on the exit trigger while passengers walk out.
			subPinch(BoardingTriggers.exitTrigger.gameObject);
			
			if (firstFrame) {
				ControlHandler.resetJoysticks();
				ControlHandler.hideControls(true);
				delay();
			}


			// Local, so after a scheme change the hint shows only on the single tick after the
			// delay; level 2 shows it on every tick.
			bool warnedAboutControlsChange = false;
			
			if (firstFrameAfterDelay && LevelManager.currentLevelID >= 2) {

				// check if control scheme changed
				originalControlSchemeChanged = originalControlSchemeWasTilt != ControlHandler.tilt_enabled;

				if (originalControlSchemeChanged && PlayerPrefs.GetInt("shownAltControlsMessage2", 0) == 0) {
					PlayerPrefs.SetInt("shownAltControlsMessage2", 1);
					warnedAboutControlsChange = true;
				}

			}

			if (LevelManager.currentLevelID == 2 || warnedAboutControlsChange) {
				if (ControlHandler.tilt_enabled) {
					Instructor.flash("摇晃跳过!", string.Empty);
				}
				else {
					Instructor.flash("摆动跳过!", "joystick_horz");
				}
			}
		
			// Level ID 1 or higher can skip with horizontal input above 0.74 or vertical input
			// above 0.8, with no wait for the delay.
			bool skip = LevelManager.currentLevelID >= 1 && (ControlHandler.horzAmount > 0.74f || ControlHandler.vertAmount > 0.8f);
			
			// The level completes when every passenger has reached the walk-out point, or on a
			// skip.
			if (numPassengersBoarded == maxPassengers || skip) {
				Debug.Log ("2222");
				
				finishSubPinch();
				gState = gameState.finished;
				LevelManager.LevelComplete();		
			}
		}


		// Runs after the state code, so a delay() set this tick is already one lower; reaching -1
		// raises firstFrameAfterDelay for the next tick's state code.
		firstFrameAfterDelay = false;
		if (control_frame_count > -1) {
			control_frame_count--;
			if (control_frame_count == -1) {
				firstFrameAfterDelay = true;
			}
		}

		// Cleared last, so every state block entered during this tick has seen firstFrame as true.
		firstFrame = false;
		lastInPickupArea = BoardingTriggers.inPickupArea;
		lastInExitArea = BoardingTriggers.inExitArea;
	}


	// desc: cleans up after gameState completion or early exit
	// called: on gameState complete
	public static void cleanUp() {
		firstFrame = true;

		// Destroys each remaining passenger object before the list is cleared, which drops
		// maxPassengers to zero.
		for (int i = 0; i < cleanupList.Count; i++) {
			if (cleanupList[i] != null) {
				Destroy(cleanupList[i].gameObject);			
			}
		}
		
		cleanupList.Clear();

		numLifted = 0;
		triggerShowExit = -1f;
		doneEnding = false;
		firstFrameAfterDelay = false;
		// -1 means no delay is pending, so delayOver is true until a state calls delay again.
		control_frame_count = -1;

		gState = gameState.start;
		numPassengersBoarded = 0;
		control_pinch_time = -1f;
		shownWiggle = false;
		shownBrake = false;
		hiddenReBrake = false;
		shownReThrottle = false;
		didThisOnce = false;
		shownPullup = false;
		hiddenPullup = false;
		shownCollect = false;
		shownReBrake = false;
		shownReverse = false;
		hiddenReverse = false;
		lastInExitArea = false;
		lastInExitArea = false;
		shownSlowDown = false;
		hiddenSlowDown = false;
		shownHintGoBack = false;
		altMesg = false;

		setMissileMode = false;
		unSetMissileMode = false;
		didSound1 = false;
		didSound2 = false;
		didSound3 = false;
		didSound4 = false;
	}

	/// <summary>
	/// Written by pinchTowardsTrigger: true when the plane faced more than 90 degrees away from the
	/// trigger's heading; fixedTick uses it to choose the camera side.
	/// </summary>
	public static bool planeIsBackwards = false;
	
	/// <summary>
	/// Puts the plane under scripted control by cancelling plane and heli forces and making the
	/// body kinematic, then takes one pinch step. It returns whether the plane is aligned and in
	/// place, and a false result sets pendingPinch.
	/// </summary>
	static bool subPinch(GameObject inGo) {
		
		Motorcycle_Controller.self.cancelPlaneForces = true;
		Motorcycle_Controller.self.cancelHeliForces = true;
		
		if (!Motorcycle_Controller.self.body.isKinematic) {
			Motorcycle_Controller.self.body.isKinematic = true;
		}
		
		bool ret = pinchTowardsTrigger(inGo, Motorcycle_Controller.self.body);
		
		if (!ret) {
			pendingPinch = true;
		}

		return ret;
	}
	
	/// <summary>
	/// Undoes subPinch's overrides so physics drives the plane again.
	/// </summary>
	static void finishSubPinch() {

		Motorcycle_Controller.self.cancelPlaneForces = false;
		Motorcycle_Controller.self.cancelHeliForces = false;
		
		if (Motorcycle_Controller.self.body.isKinematic) {
			Motorcycle_Controller.self.body.isKinematic = false;
		}
	}



	/// <summary>
	/// Set by subPinch on every tick that has not arrived; read and cleared by
	/// wasPinchingLastFrame.
	/// </summary>
	public static bool pendingPinch = false;

	// desc: weird wrap for the pinchTowardsTrigger function. not sure why I made this.
	public static bool wasPinchingLastFrame { get {
			// Returns true once per raise of pendingPinch and clears it, so a second read in the
			// same tick returns false.
			if (pendingPinch) {
				pendingPinch = false;
				return true;
			}
			
			return false;
		}
	}

	// wraps an angle into the range -180 to 180
	static float normalisedRotation(float inRotation) {
		float rot = inRotation;
		// For example, 270 becomes -90 and -450 becomes -90.
		while (rot < -180f) {
			rot += 360f;
		}
		while (rot > 180f) {
			rot -= 360f;
		}
		return rot;
	}

	// desc: this function is a mess, but pins the plane towards the trigger, normalizing and correcting the anglular position along the ground plane
	// called: pinching in gameState
	public static bool pinchTowardsTrigger(GameObject inTrigger, Rigidbody planeBody) {
		
		// tTrig is target rotation of the trigger gameObject
		float tTrig = normalisedRotation(inTrigger.transform.eulerAngles.y);

		// plane difference is difference between trigger rotation and the current rotation of the plane
		// (this is done to clamp and normalise the output between -180 and 180)
		float inPlaneRot = normalisedRotation(planeBody.transform.eulerAngles.y);
		float planeDifference = normalisedRotation(inPlaneRot - tTrig);
		
		bool forwards;
		// Headings more than 90 degrees apart mean the plane is pinched facing backwards. For
		// example, a plane at 170 and a trigger at -10 differ by 180, so the plane counts as
		// backwards.
		if (Mathf.Abs(planeDifference) > 90f) {
			forwards = false;				
			float counterLeanOffset = Mathf.Abs(planeDifference) - 180f;
			if (planeDifference > 0f) {
				counterLeanOffset *= -1f;
			}
	
		}
		else {
			forwards = true;
			float counterLeanOffset = -planeDifference;
		}

		planeIsBackwards = !forwards;
		
		// ptarg is plane target rotation
		Vector3 tempLocalEulers = Motorcycle_Controller.self.transform.localEulerAngles;
		// The target yaw is the trigger's heading, or that heading plus 180 when backwards; pitch
		// and roll are flattened to zero.
		Vector3 ptarg = new Vector3(0, !planeIsBackwards ? tTrig : tTrig + 180f, 0);
		// convert into quaternions, for easier blending of angle positions previous method of straight translation would go wrong if rotated beyond 180/-180		
		
		Quaternion fromRotationFixed = Quaternion.Euler(tempLocalEulers.x, tempLocalEulers.y, tempLocalEulers.z);
		Quaternion toRotationFixed = Quaternion.Euler(ptarg.x, ptarg.y, ptarg.z);
		
		// Each call covers 4 percent of the remaining rotation, so alignment eases in over many
		// ticks.
		Quaternion blendedRotation = Quaternion.Lerp (fromRotationFixed, toRotationFixed, 0.04f);

		Motorcycle_Controller.self.thisBody.MoveRotation(blendedRotation);	

		bool aligned = false;

		// Aligned means within 1 degree going forwards, or within 2 degrees of a half turn going
		// backwards, measured on the heading from before this tick's rotation.
		if (forwards) {
			aligned = Mathf.Abs(planeDifference) < 1f;
		}

		if (!forwards) {
			aligned = Mathf.Abs(planeDifference) > 178f;
		}

		// The target point is 0.15 units along the trigger's forward axis (behind it when
		// backwards) and 1 unit up.
		Vector3 targetPos = inTrigger.transform.position;
		
		if (forwards) {
			targetPos += inTrigger.transform.forward * 0.15f;	
		}
		else {
			targetPos += inTrigger.transform.forward * -0.15f;	
		}
		targetPos += Vector3.up * 1f;
		
		Vector3 normVec = (targetPos - planeBody.transform.position);
		float CMP = 0.1f; //compensation amount.  If the length of the normalised vec is low, will cause problems in unity interpolation
		// The plane moves at most 0.1 units per call. A plane 0.35 away moves to 0.25, 0.15 and
		// then 0.05, and arrival is reported on the fourth call, when the distance measured before
		// moving is within 0.1.
		if (normVec.magnitude > CMP) {
			Motorcycle_Controller.self.thisBody.MovePosition(Motorcycle_Controller.self.thisBody.position + normVec.normalized * CMP);
		}
		
		return (aligned && normVec.magnitude <= CMP);

	}
	
	public Game_Herc() {
	}

    // Called on Start

    public void Start() {

		// Registers once in the shared list, whose size is maxPassengers; animDirty makes the
		// first animation play.
		if (cleanupList.IndexOf(this) == -1) {
			cleanupList.Add(this);	
		}

		animDirty = true;
	}

	/// <summary>
	/// The current walk point, chosen by doTargeting.
	/// </summary>
	GameObject targetObject;
	/// <summary>
	/// Boarding: the passenger is hidden, counted in numPassengersBoarded, and flagged so that
	/// others stop waiting behind it.
	/// </summary>
	void stickToPlane() {
		
		gameObject.SetActive(false);
		myState = charState.inside;
		numPassengersBoarded++;
		stuckToPlane = true;
	}
	
	bool stuckToPlane = false;
	
	/// <summary>
	/// Reappears at the plane's final target object, where boarding walkers finished, to walk out
	/// to the first target object.
	/// </summary>
	void unparent() {
		
		gameObject.SetActive(true);

		transform.position = Motorcycle_Controller.self.finalTargetObject.transform.position;
		myState = charState.exiting;
		stuckToPlane = false;
		
		
	}
	
	/// <summary>
	/// Finds a walk point named ctarg_ plus waypointTargID among the plane's walkPoints. With
	/// decrement set, the ID first steps down when boarding or up when exiting, within 0 to 10.
	/// Missing IDs are skipped in the same direction, and when none is left it returns
	/// finalTargetObject for boarding or firstTartetObject for exiting.
	/// </summary>
	public GameObject getNearsetTargPoint(bool decrement=false, bool exiting=false) {
		
		if (exiting) {
			if (decrement) {
				if (waypointTargID < 10) {
					waypointTargID++;
				}
			}
		}
		else {
			if (decrement) {
				if (waypointTargID > 0) {
					waypointTargID--;
				}
			}
		}
		
		
		List<GameObject> choices = new List<GameObject>();
		
		do {
			
			foreach(GameObject g in Motorcycle_Controller.self.walkPoints) {
				string matchName =  "ctarg_" + waypointTargID.ToString();	
				if (g.name == matchName) {
					choices.Add(g);
				}
			}
			
			// Exiting gives up after ID 7. For example, boarding from 10 with only ctarg_9 and
			// ctarg_4 present misses 10 and then matches 9.
			if (choices.Count == 0) {
				
				if (exiting) {
					if (waypointTargID < 7) {
						waypointTargID++;
					}
					else {
						return Motorcycle_Controller.self.firstTartetObject;
					}
				}
				else {
					if (waypointTargID > 0) {
						waypointTargID--;
					}
					else {
						return Motorcycle_Controller.self.finalTargetObject;
						
					}
				}
			}
			
		} while (choices.Count == 0);
		
		
		// Only the first two matches are compared, by squared distance; a tie goes to the second.
		if (choices.Count == 1) {
			return choices[0];
		}
		else {
			float magnVisited0 = (choices[0].transform.position - transform.position).sqrMagnitude;
			float magnVisited1 = (choices[1].transform.position - transform.position).sqrMagnitude;
			
			if (magnVisited0 < magnVisited1) {
				return choices[0];
			}
			else {
				return choices[1];
			}
		}
	}
	
	List<GameObject> visitedObjects = new List<GameObject>();
	int waypointTargID = 10; //start at the middle
	
	/// <summary>
	/// Refreshes the target every 8th Update, or at once when there is none. A fresh nearest point
	/// is picked only when there is no target or during pinching; otherwise the target advances
	/// when the passenger is within about 0.7 units (squared distance under 0.5), and stops at the
	/// end point for its direction.
	/// </summary>
	void doTargeting(bool reverse=false) {
		
		bool firstTimeThrough = false;
		
		// While the plane is pinching, the target is re-picked on each refresh rather than kept.
		if (gState == gameState.pinching) {
			firstTimeThrough = true;
		}
		
		if (frameCount % 8 == 0 || targetObject == null) {
			
			if (targetObject == null || firstTimeThrough) {
				targetObject = getNearsetTargPoint(reverse);		
			}
			
			if (targetObject == null) {
				Debug.LogError("Game_Herc: Couldn't find a target object on obj:");
				Debug.Log(this);
			}
			else {
				
				float tarDist = (targetObject.transform.position - transform.position).sqrMagnitude;
				if (tarDist < 0.5f) {
					if (!reverse && targetObject != Motorcycle_Controller.self.finalTargetObject) {
						targetObject = getNearsetTargPoint(true);	
					}
					if (reverse && targetObject != Motorcycle_Controller.self.firstTartetObject) {
						targetObject = getNearsetTargPoint(true, reverse);	
					}
				}
			}
		}

	}
	
	int frameCount = 0;
	bool doingWalking = false;
	bool lastWalking = false;
	float ropeHeightOffset = 0f;
	float ropeAnimTime = -1f;
	
	float myWaitDelay = -1f;

	/// <summary>
	/// Starts the walk clip at once, at a random speed between 1.4 and 1.8.
	/// </summary>
	void doWalk() {
		
		float speed = 1.4f + Random.value * 0.4f;
		AnimationState a = thisAnimation.PlayQueued("walk", QueueMode.PlayNow);
		a.speed = speed;
	}
	
	/// <summary>
	/// Starts the idle clip at once, at a random speed between 0.74 and 1.14.
	/// </summary>
	void doIdle() {
		float speed = 0.74f + Random.value * 0.4f;
		AnimationState a = thisAnimation.PlayQueued("idle", QueueMode.PlayNow);
		a.speed = speed;
	}
	
	public void Update() {
		
		// cancel if we're getting swallowed by a parent game object
		if (DeleteTestStuff.current == null) {
			return;
		}
		
		// exit if we're at the wrong level
		if (!DeleteTestStuff.current.isHerc || Motorcycle_Controller.self == null) {
			return;
		}
		
		// Passengers only act while the level is playing; frameCount drives doTargeting's
		// every-8th-frame refresh.
		if (LevelManager.playing && Motorcycle_Controller.self != null) {
			
			frameCount++;
			
			if (_myState == charState.idle) {
				if (animDirty) {
					doIdle();
					animDirty = false;
				}
				
				// Standing passengers face their target on the horizontal plane.
				doTargeting();
				Vector3 targetPos = new Vector3(targetObject.transform.position.x, transform.position.y, targetObject.transform.position.z);
				transform.LookAt(targetPos);
				
				float yDist = Mathf.Abs(targetObject.transform.position.y - transform.position.y);
				
				// After pinching ends, passengers leave in ID order, 0.8 seconds apart; myId 3
				// starts 2.4 seconds after control_pinch_time.
				if (control_pinch_time != -1f) {
					if (Time.time > control_pinch_time + myId * 0.8f) {
						_myState = charState.running;
						doingWalking = true;
					}
				}
			}
			
			if (_myState == charState.running || _myState == charState.exiting) {
				
				if (animDirty) {
					animDirty = false;
					doWalk();
				}
				
				// The walk or idle clip is replayed only when doingWalking changes.
				if (doingWalking && !lastWalking) {
					doWalk();
				}
				else if (!doingWalking && lastWalking) {
					doIdle();
				}
				
				doTargeting(_myState == charState.exiting);
				
				// should we wait for a human in front?
				bool shouldWaitForHuman = false;
				
				// A passenger waits when another one with a lower myId is within 0.1 units and
				// still outside the plane; comparing against itself fails the myId test.
				foreach(Game_Herc h in cleanupList) {
					
					float dist = (transform.position - h.transform.position).magnitude;
					if (dist < 0.1f && h.myId < myId && !h.stuckToPlane) {
						shouldWaitForHuman = true;
					}
					
				}
				
				// Waiting opens a 0.1 second slow window rather than stopping the passenger.
				if (shouldWaitForHuman) {
					myWaitDelay = Time.time + 0.1f;
				}
				else {
					doingWalking = true;
				}
				
				
				// Actual speed is spd times 0.4: 5.6 units per second, or 2.96 inside the wait
				// window.
				float spd = 14f;
				
				if (myWaitDelay != -1f) {
					if (Time.time < myWaitDelay) {
						spd = 7.4f;
					}
				}
				
				Vector3 move = targetObject.transform.position - transform.position;
				transform.position += move.normalized * Time.deltaTime * spd * 0.4f;
				
				doingWalking = true;
				
				// Turns toward the target on the horizontal plane, covering 8 times deltaTime of
				// the remaining turn each frame.
				Vector3 targetDir = targetObject.transform.position - transform.position;
				targetDir.y = 0;
				
				Quaternion targetRot = Quaternion.LookRotation(targetDir);
				transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, Time.deltaTime * 8.0f);
				
				
				// Runners board once within 2 units of finalTargetObject.
				if (_myState == charState.running) {
					float dist = (Motorcycle_Controller.self.finalTargetObject.transform.position - transform.position).magnitude;
					if (dist < 2.0f) {
						stickToPlane();
					}
				}
				
				// Passengers walking out finish within 1 unit of firstTartetObject, adding to
				// numPassengersBoarded, which dropoff compares with maxPassengers.
				if (_myState == charState.exiting) {
					float dist = (Motorcycle_Controller.self.firstTartetObject.transform.position - transform.position).magnitude;
					if (dist < 1f) {
						numPassengersBoarded++;
						myState = charState.donesies;
					}
				}
				
				lastWalking = doingWalking;
			}
		}
	}

	/// <summary>
	/// Removes this passenger from the radar once; later calls do nothing.
	/// </summary>
	void unRegister() {
		if (!unregistered) {
			unregistered = true;
			MeshRadar.removeTarget(gameObject);
		}
	}

	
	bool unregistered = false;
}
