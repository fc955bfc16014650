/*
 * Runs the per-tick gameplay rules for the loaded level from shared static state. It calls the
 * game-mode tick for each mode flag set on the current level object, shows the intro hint once,
 * shows and hides a reverse hint in level 0, and completes the level when the plane stops on the
 * ground inside the exit area. clearMe resets the hint and area flags between levels, and
 * fixedTick does nothing until validState holds.
 */
using UnityEngine;

public class LevelScript : MonoBehaviour {
	
	//game state
	public static bool canLand = false;
	
	public static int state = 0;
	public const int STATE_STARTING = 0;
	public const int STATE_PINCHING = 1;
	public const int STATE_BOARDING = 2;
	public const int STATE_FLIGHT = 3;
	public const int STATE_PINCHING2 = 4;
	public const int STATE_ALIGHTING = 5;
	public const int STATE_FINISHED = 6;
	
	public static bool planeIsBackwards = false;
	private static bool inPickupArea = false;
	private static bool lastInPickupArea = false;
	private static bool inExitArea = false;
	private static bool lastInExitArea = false;
	
	private static bool shown_hint_reverse = false;
	private static bool hidden_hint_reverse = false;
	public static bool shown_hint_intro = false;
	
	private static int script_frame_count = 0;
	
	/// <summary>
	/// Wraps an angle in degrees into -180..180 by whole turns, e.g. 370 gives 10 and -190 gives
	/// 170.
	/// </summary>
	static float normalisedRotation (float inRotation) {
		float mRot = inRotation;
		for(; mRot < -180; mRot+=360) { }
		for(; mRot > 180; mRot-=360) { }
		return mRot;
	}
	
	/// <summary>
	/// Called from LevelManager.ClearLevel, so each level starts with no hints shown and the tick
	/// counter at zero.
	/// </summary>
	public static void clearMe()
	{
		lastInPickupArea = false;
		lastInExitArea = false;
		canLand = false;
		
		shown_hint_reverse = false;
		hidden_hint_reverse = false;
		shown_hint_intro = false;
		
		script_frame_count = 0;
	}
	
	public static bool validState () {
		
		if (!LevelManager.playing) return false;
		if (Motorcycle_Controller.self == null) return false;
		if (!Motorcycle_Controller.goodToGo) return false;
		if (DeleteTestStuff.current == null) return false;
		return true;
	}
	
	/// <summary>
	/// Hints run unless they are disabled, and forceTutorial turns them on even when disabled.
	/// </summary>
	static bool doingHints () {
		return !Persistent.disableHints || Persistent.forceTutorial;
	}
	
	public static void fixedTick () {
		
		if (!LevelManager.playing) {return;}
		
		if (!validState()) { return; }
			// The area flags are copied from BoardingTriggers once per tick so they can be
			// compared with the previous tick below.
			inPickupArea = BoardingTriggers.inPickupArea;
			inExitArea = BoardingTriggers.inExitArea;
			
			
			if (DeleteTestStuff.current.isTutorial){
				Game_Tutorial.fixedTick();
			}
			
			if (DeleteTestStuff.current.isRescue){
				Game_Passenger.fixedTick();
			}
			
			if (DeleteTestStuff.current.isMissile){
				Game_Missile.fixedTick();
			}
			
			// Missile levels tick both the game mode and the missiles themselves.
			if (DeleteTestStuff.current.isMissile){
				Missile.fixedTick();
			}
			
			if (DeleteTestStuff.current.isSeaplane){
				Game_Seaplane.fixedTick();
			}
			
			if (DeleteTestStuff.current.isHerc){
				Game_Herc.fixedTick();
			}
			
			if (doingHints() && !Persistent.disableIntroHints) {
				
				if (DeleteTestStuff.current.doShowIntro && DeleteTestStuff.current.instructionText != string.Empty)
				{
					// The intro waits until more than 60 ticks have passed since the counter was
					// last reset, then flashes the level text with the camera on the intro
					// targets. It runs once per level and restarts the counter at 0.
					if (script_frame_count > 60 && !shown_hint_intro) {
						Instructor.hideAllInstruction();
						string s = string.Empty;
						s = DeleteTestStuff.current.instructionText;
						
						Instructor.flashTimed(s, 104, string.Empty);
						
						CameraFollow2D.updatePositions (DeleteTestStuff.current.cam_intro_looktarg.transform, DeleteTestStuff.current.cam_intro_targpos.transform, true, null);
						if (DeleteTestStuff.current.doHeavy_intro) {
							CameraFollow2D.doHeavyReturn ();
						}
						
						shown_hint_intro = true;
						script_frame_count = 0;
					}
				}
				else
				{
					// Without an intro, or with hints off, the intro counts as shown at once.
					shown_hint_intro = true;
				}
				
			} else {
				shown_hint_intro = true;
			}
			
			
			
			///can land is if we are at the point where we can return
			if (canLand) {
				
				if (LevelManager.currentLevelID == 0) {
					if (ControlHandler.osplane_enabled) {
						// Fires on the tick the plane leaves the exit area, that is, inside on the
						// previous tick and outside now, and only once per level.
						if (lastInExitArea && !inExitArea && !shown_hint_reverse) {
							shown_hint_reverse = true;
							Instructor.flashIndefinite("如果你做过头了，就反转" , "throttle_down");
						}
						
						if (shown_hint_reverse && !hidden_hint_reverse) {
							// The hint hides once the gear is out of forward or the brake is held.
							if ( !ControlHandler.gear_forwards || ControlHandler.brakeDown) {
								Instructor.hideAllInstruction();
								hidden_hint_reverse = true;
							}
						}
					}
				}
				
				float mag = Motorcycle_Controller.self.body.velocity.magnitude;
				// Stopped means a speed below 1 while on the ground.
				bool stopped = mag< 1f && Motorcycle_Controller.self.onGround;
				if (inExitArea && stopped) {
					Debug.Log ("2222");
					
					LevelManager.LevelComplete ();
				}
					
					// Updated only while canLand is true, so the leave check compares with the
					// last tick in which landing was allowed.
					lastInExitArea = inExitArea;
					
			}
			
			
			
		
		
		// Counts the ticks that passed validState; the intro delay reads it.
		script_frame_count ++;
	}
}
