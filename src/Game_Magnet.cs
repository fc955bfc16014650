/*
 * Runs the magnet mode, in which the bike's magnet collects pins and drops them at a drop point.
 * Each pin adds itself to cleanupList in Start, and its FixedUpdate moves it from idle to flying
 * to stuck as the magnet passes near. When the last pin sticks, exitTimer starts a countdown that
 * the static fixedTick turns into showing the drop zone. attemptDrop then releases the pins, and
 * fixedTick opens the exit once the instructor is no longer busy. cleanUp destroys the pins and
 * resets the shared static state between missions.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game_Magnet : MonoBase
{

	/// <summary>
	/// A pin's states in order: idle until the magnet is close, flying while pulled, stuck once
	/// attached; nothing here moves a pin backward.
	/// </summary>
	public enum PinState{
		idle,
		flying,
		stuck,
	};

	/// <summary>
	/// Each pin appears once, so maxPins is the number of pins that started and numLifted reaching
	/// it means all are attached.
	/// </summary>
	public static List<Game_Magnet> cleanupList = new List<Game_Magnet>();
	/// <summary>
	/// Set when the drop zone is revealed; while false, a failed attemptDrop toasts a reminder.
	/// </summary>
	static bool collectedAll = false;
	public static int maxPins{
		get{
			return cleanupList.Count;
		}
	}
	public PinState currentState;
	public static int numLifted;
	public int pileID;
	/// <summary>
	/// Bounds the pile scan in fixedTick, which visits every id from 0 up to this value, so pile
	/// ids need not be contiguous.
	/// </summary>
	public static int highestPileID = 0;

	/// <summary>
	/// Set by a successful drop and consumed by fixedTick only when the instructor is idle, so the
	/// exit steps follow the drop camera move.
	/// </summary>
	public static bool doShowMessageAfterCinematic = false;
	public static bool hadValidDropoff = false;
	/// <summary>
	/// Fixed ticks left before the drop zone appears, or -1 when not counting.
	/// </summary>
	public static int exitTimer = -1;
	public static bool firstFrame = false;

	public static void clearCurrent(){
	}

	/// <summary>
	/// Succeeds at most once per mission, and only with every pin stuck: it moves the camera, snaps
	/// the bike onto the drop point and gives each pin its collider and a new Rigidbody, so the
	/// pins fall free of the magnet.
	/// </summary>
	public static void attemptDrop()
	{
		if (Instructor.isBusy) {
			return;
		}
		// With 5 pins and 4 lifted this fails, and the else branch decides whether to toast.
		if( hadValidDropoff == false && numLifted == maxPins )
		{
			hadValidDropoff = true;
			DeleteTestStuff.current.droppoint.transform.gameObject.SetActive( false );
			CameraFollow2D.updatePositions( DeleteTestStuff.current.cam_dropping_looktarg.transform , DeleteTestStuff.current.cam_dropping_targpos.transform, true );
			if( DeleteTestStuff.current.doHeavy_dropping ){
				CameraFollow2D.doHeavyReturn ();
			}
			Instructor.flashTimed( string.Empty , 90, string.Empty );
			doShowMessageAfterCinematic = true;
			Motorcycle_Controller.self.transform.position = DeleteTestStuff.current.droppoint.transform.position;
			Motorcycle_Controller.doStopDangling();
			foreach( Game_Magnet pin in cleanupList ){
				pin.thisBoxCollider.enabled = true;
				pin.thisTransform.parent = null;
				pin.gameObject.AddComponent<Rigidbody>();
			}
			Motorcycle_Controller.self.magnetObject.transform.parent = null;
		}
		else if( collectedAll == false )
		{
			Persistent.Toast( "首先收集所有东西!" );
		}
	}
	
	public void Start()
	{
		// Guards against the same pin being listed twice, which would inflate maxPins.
		if( cleanupList.IndexOf ( this ) == -1 ){
			cleanupList.Add ( this );
		}
		this.transform.parent = null;
		if( this.pileID > Game_Magnet.highestPileID ){
			Game_Magnet.highestPileID = this.pileID;
		}
		MeshRadar.registerTarget( this.gameObject, true, false, false, false, false );
	}
	
	/// <summary>
	/// Destroys any pins still alive and reattaches the magnet to the bike, undoing the detach in
	/// attemptDrop.
	/// </summary>
	public static void cleanUp()
	{
		Game_Magnet.exitTimer = -1;
		// Makes the next fixedTick hide the drop point again.
		Game_Magnet.firstFrame = true;
		for( int i = 0; i < cleanupList.Count; i++ ){
			if( cleanupList[i] != null ){
				Destroy( cleanupList[i].gameObject );
			}
		}
		if( Motorcycle_Controller.self != null && Motorcycle_Controller.self.magnetObject != null ){
			Motorcycle_Controller.self.magnetObject.transform.parent = Motorcycle_Controller.self.transform;
		}
		cleanupList.Clear();
		Game_Magnet.numLifted = 0;
		Game_Magnet.highestPileID = 0;
		Game_Magnet.doShowMessageAfterCinematic = false;
		Game_Magnet.hadValidDropoff = false;
		Game_Magnet.collectedAll = false;
	}
	
	public static void fixedTick()
	{
		if( DeleteTestStuff.current == null ||
			DeleteTestStuff.current.isMagnet == false ||
			Motorcycle_Controller.self == null ){
			return;
		}
		if( Game_Magnet.firstFrame ){
			Game_Magnet.firstFrame = false;
			DeleteTestStuff.current.droppoint.gameObject.SetActive( false );
		}
		// Holding this while the instructor is busy delays the exit reveal until the drop message
		// ends.
		if( Instructor.isBusy == false ){

			if( Game_Magnet.doShowMessageAfterCinematic )
			{
				Game_Magnet.doShowMessageAfterCinematic = false;
				if ( DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowExit ){
					Instructor.flashTimed( "向出口着陆区前进!", 104, string.Empty );
					CameraFollow2D.updatePositions( BoardingTriggers.exitTrigger.transform , DeleteTestStuff.current.cam_exit_targpos.transform, true );
					if( DeleteTestStuff.current.doHeavy_land ){
						CameraFollow2D.doHeavyReturn ();
					}
				}else{
					Persistent.Toast(  "现在安全着陆!" );
				}
				LevelScript.canLand = true;
				BoardingTriggers.exitTrigger.gameObject.SetActive( true );
				BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;
                MeshRadar.removeTarget(DeleteTestStuff.current.droppoint);
				MeshRadar.registerTarget( BoardingTriggers.exitTrigger.gameObject, false, false, true, false, false );
			}
		}
		// For each pile, the first idle pin is taken and the one nearest the bike wins; e.g. pile
		// 0 at 12 units and pile 2 at 5 moves the pickup marker to pile 2. closestDist starts at
		// -1 to mean none found yet.
		if( collectedAll == false ){
			if( DeleteTestStuff.current != null && DeleteTestStuff.current.isMagnet ){
				int closestPile = -1; 
				float closestDist = -1; 
				Game_Magnet closestMag = null;
				for( int p = 0; p <= highestPileID; p++ )
				{
					Game_Magnet mag = anyPinFromPile( p, false, true );
					if( mag != null ){
						float dist = (mag.transform.position - Motorcycle_Controller.self.transform.position).magnitude;
						if( closestDist == -1 || dist < closestDist ){
							closestPile = p;
							closestDist = dist;
							closestMag = mag;
						}
					}
				}
				if( closestPile != -1 ){
					BoardingTriggers.pickupTrigger.transform.position = closestMag.transform.position;
				}
				// After the last pin sets exitTimer to 40, the drop zone appears on the 41st
				// decrement, when the value reaches -1.
				if( Game_Magnet.exitTimer > -1 ){
					Game_Magnet.exitTimer--;
					if( Game_Magnet.exitTimer == -1 ){
						MeshRadar.registerTarget( DeleteTestStuff.current.droppoint, false, true, false, false, false );
						BoardingTriggers.pickupTrigger.transform.position =  DeleteTestStuff.current.droppoint.transform.position;
						DeleteTestStuff.current.droppoint.transform.gameObject.SetActive( true );
						if ( DeleteTestStuff.showTutorial || DeleteTestStuff.current.doForceShowDropzone ){
							CameraFollow2D.updatePositions( DeleteTestStuff.current.droppoint.transform , DeleteTestStuff.current.cam_dropzone_targpos.transform, true );
							if( DeleteTestStuff.current.doHeavy_dropzone ){
								CameraFollow2D.doHeavyReturn ();
							}
							Instructor.flashTimed( "进入降落区!", 104, string.Empty );
						}else{
							Persistent.Toast( "进入降落区!" );
						}
						collectedAll = true;
					}
				}
			}
		}

	}
	
	/// <summary>
	/// Returns the first pin in the pile that passes the filter, or null if none does or the pile
	/// is empty. mustBePickedUp takes precedence over mustBeUntouched, and with both false any pin
	/// of the pile is returned.
	/// </summary>
	public static Game_Magnet anyPinFromPile( int inPile, bool mustBePickedUp, bool mustBeUntouched )
	{
		foreach( Game_Magnet mag in cleanupList ){
			if( mag.pileID == inPile ){
				if( mustBePickedUp ){
					if( mag.currentState == PinState.stuck ){
						return mag;
					}
				}else if( mustBeUntouched ){
					if( mag.currentState == PinState.idle ){
						return mag;
					}
				}else{
					return mag;
				}
			}
		}
		return null;
	}

	private void FixedUpdate()
	{
		if( DeleteTestStuff.current == null ||
		   DeleteTestStuff.current.isMagnet == false ||
		   Motorcycle_Controller.self == null ){
			return;
		}
		if( this.currentState == PinState.idle )
		{
			Vector3 distance = (Motorcycle_Controller.self.magnetObject.transform.position - this.transform.position);
			// Only idle pins are checked, so entering this radius of the magnet starts the pull
			// once.
			bool closeEnough = distance.magnitude < 1.2481632;
			if( closeEnough  )
			{
				MeshRadar.removeTarget( this.gameObject );
				this.currentState = PinState.flying;
				// Hides the pin's child objects once it is captured.
				foreach( Transform t in this.thisTransform ){
					t.gameObject.SetActive( false );
				}
			}
		}

		if( this.currentState == PinState.flying )
		{
			Vector3 magForce = Motorcycle_Controller.self.magnetObject.transform.position - this.transform.position;
			// Speed scales with the gap: 2 units away gives 40 units per second, and 0.5 units
			// gives 10.
			this.thisBody.velocity = magForce * 20;
			if( magForce.magnitude < 0.1f ){


				// Removing the body and collider stops physics, so the pin rides the magnet as its
				// child. numLifted is counted once per pin because stuck pins skip both branches.
				this.currentState = PinState.stuck;
				Destroy( this.thisBody );

				this.thisCollider.enabled = false;

				this.transform.parent = Motorcycle_Controller.self.magnetObject.transform;
				Game_Magnet.numLifted++;
				if( Game_Magnet.numLifted == Game_Magnet.maxPins ){
					Game_Magnet.exitTimer = 40;
				}
			}
		}

	}
}
