/*
 * Runs a pick-up-and-deliver mission. Each grabbable object adds itself to a shared static list.
 * When the vehicle comes close, the current target is lifted, held just below the midpoint of two
 * chain points and carried to a drop point. Dropping moves the shared target index forward, moves
 * the vehicle onto the drop point and starts static countdowns that later reveal the next target
 * or open the exit. Only the first object in the list counts those timers down in FixedUpdate, so
 * each timer drops by one per physics tick however many objects exist. cleanUp resets all shared
 * state between rounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game_Grabbing : MonoBase
{
	public const float DangleHeight = 0.74f;
	
	/// <summary>
	/// The object being carried, or null when nothing is held. Because it is static, only one
	/// object can be held at a time. FixedUpdate sets it on grab; drop and cleanUp clear it.
	/// </summary>
	public static Game_Grabbing currentGrabbable;
	public GameObject landingObject;
	
	/// <summary>
	/// Filled by Start with each instance once. Index 0 drives the shared timers, and cleanUp
	/// destroys the entries.
	/// </summary>
	public static List<Game_Grabbing> cleanupList = new List<Game_Grabbing>();
	
	private bool isDropping = false;
	public string carriedBy = string.Empty;
	/// <summary>
	/// Once true, being close can no longer make this object grab again.
	/// </summary>
	private bool succesfullyDropped = false;
	/// <summary>
	/// These two flags are set on grab so that the first held frame snaps to the hold pose instead
	/// of lerping or using MovePosition.
	/// </summary>
	private bool instantRotation = false;
	private bool instantPosition = false;
	public bool changeLayerOnDrop = false;
	
	public static int numLifted = 0;
	public static int numDropped = 0;
	/// <summary>
	/// Countdown timers in fixed ticks: -1 means idle, a positive value counts down and the action
	/// fires on the tick it reaches -1. Only the first object of cleanupList counts them down.
	/// </summary>
	private static int triggerTakeItMessage = -1;
	private static int triggerLandSafely = -1;
	private static int triggerNextOne = -1;
	/// <summary>
	/// Starts at 60, so the intro fires on the 61st fixedTick that passes the guards.
	/// </summary>
	public static int triggerShowIntro = 60;
	/// <summary>
	/// Index into DeleteTestStuff.current.targetObjects. drop increments it, and currentTarget
	/// reads it.
	/// </summary>
	public static int targetIndex = 0;
	
	/// <summary>
	/// Per-instance count of FixedUpdate calls that passed the guard. It is used only until the
	/// delayed radar registration runs.
	/// </summary>
	private int frameCount = 0;
	private static bool firstFrame = true;
	private static bool didDelay = false;
	
	public static GameObject currentTarget
	{
		get
		{
			// Returns null when there is no level data or the index has run past the list. drop
			// relies on that null to detect the last delivery.
			if(DeleteTestStuff.current != null)
				if(targetIndex < DeleteTestStuff.current.targetObjects.Count)
					return DeleteTestStuff.current.targetObjects[targetIndex];
			return null;
		}
	}
	public bool isCurrent
	{
		get
		{
			return gameObject == currentTarget;
	}
	}
	
	public static void clearCurrent()
	{
	}
	
	public void Start()
	{
		// The IndexOf check keeps an instance from being listed twice.
		if(cleanupList.IndexOf(this) == -1)
			cleanupList.Add(this);
	}
	
	public static void cleanUp()
	{
		currentGrabbable = null;
		
		// Destroys every listed object whose name does not contain "static" (a case-sensitive
		// match), then resets every counter and timer to its starting value.
		for(int i = 0; i < cleanupList.Count; i++)
			if(cleanupList[i] != null)
				if(cleanupList[i].name.IndexOf("static") == -1)
					Destroy(cleanupList[i].gameObject);
					
		triggerShowIntro = 60;
		cleanupList.Clear();
		
		numLifted = 0;
		numDropped = 0;
		targetIndex = 0;
		didDelay = false;
		targetIndex = 0;
		triggerTakeItMessage = -1;
		triggerLandSafely = -1;
		triggerNextOne = -1;
		firstFrame = true;
	}
	
	public static void fixedTick()
	{
		
		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isTransport|| Motorcycle_Controller.self == null)
			return;

		// On the first qualifying tick, hides the drop point and the exit trigger. cleanUp sets
		// firstFrame again.
		if(firstFrame)
		{
			firstFrame = false;
			DeleteTestStuff.current.droppoint.SetActive(false);
			BoardingTriggers.exitTrigger.SetActive(false);
		}
		if(triggerShowIntro > -1)
		{
			triggerShowIntro--;
			if(triggerShowIntro == -1)
			{
				if(DeleteTestStuff.current.doShowIntro || DeleteTestStuff.current.doShowTutorial)
				{
					Instructor.hideAllInstruction();
					string msg = string.Empty;
					msg = DeleteTestStuff.current.instructionText;
					Instructor.flashTimed(msg, 104, string.Empty);
					CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_intro_looktarg.transform, DeleteTestStuff.current.cam_intro_targpos.transform, true, null);
					
					if(DeleteTestStuff.current.doHeavy_intro)
						CameraFollow2D.doHeavyReturn();
				}
			}
		}
	}
	
	public void drop()
	{
		// Acts only when this object is held, the instructor is idle and this object is still the
		// current target. The wrong-object path in FixedUpdate calls this while nothing is held,
		// so the guard returns without changes there.
		if(currentGrabbable == this && Instructor.isBusy == false && isCurrent)
		{
			currentGrabbable = null;
			if(DeleteTestStuff.current != null && DeleteTestStuff.current.fasterTransportDrops)
				Instructor.flashTimed(string.Empty, 88, string.Empty);
			else
				Instructor.flashTimed(string.Empty, 180, string.Empty);
			CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_dropping_looktarg.transform, DeleteTestStuff.current.cam_dropping_targpos.transform, true, null);
			if(DeleteTestStuff.current.doHeavy_dropping)
				CameraFollow2D.doHeavyReturn();
			numDropped++;
			// After this increment, isCurrent is false for this object, so it is no longer steered
			// or grabbed.
			targetIndex++;
			succesfullyDropped = true;
			MeshRadar.removeTarget(DeleteTestStuff.current.droppoint);
		    MeshRadar.removeTarget(gameObject);
			
			// Parenting before moving the vehicle carries the object along with it to the drop
			// point, keeping its offset. Unparenting then releases it.
			transform.parent = Motorcycle_Controller.self.transform;
			Motorcycle_Controller.self.transform.position = DeleteTestStuff.current.droppoint.transform.position;
			transform.parent =  null;
			// After the first drop, numDropped is 1, so index 0 of altDropPoints becomes the next
			// drop point. Once drops outnumber the alternates, the drop point stays where it is.
			int dropNum = numDropped-1;
			if(dropNum < DeleteTestStuff.current.altDropPoints.Count)
			{
				DeleteTestStuff.current.droppoint.transform.position = DeleteTestStuff.current.altDropPoints[dropNum].transform.position;
				DeleteTestStuff.current.cam_dropping_looktarg.transform.position = DeleteTestStuff.current.altDropPoints[dropNum].transform.position;
			}
			
			//if I'm setting this, DON'T do this!
			if(landingObject != null)
			{
				// With a landing object, the body stays kinematic so Update can glide it into
				// place. Without one, the body falls from rest.
				thisBody.isKinematic = true;
			}
			else
			{
				thisBody.velocity = Vector3.zero;
				thisBody.angularVelocity = Vector3.zero;
			}
			// Reads the already-incremented index. If another target exists, it is revealed after
			// 120 ticks. Otherwise the drop point hides and landing opens after 180 ticks.
			if(currentTarget != null)
				triggerNextOne = 120;
			else
			{
				DeleteTestStuff.current.droppoint.gameObject.SetActive(false);
				triggerLandSafely = 180;
			}
			isDropping = landingObject != null;
			
		}
	}
	
	void FixedUpdate ()
	{
		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isTransport || Motorcycle_Controller.self == null)
			return;
		if(triggerTakeItMessage > -1 && cleanupList.IndexOf(this) == 0)
		{
			triggerTakeItMessage--;
			if(triggerTakeItMessage == -1)
			{
				DeleteTestStuff.current.droppoint.SetActive(true);
				if(DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowDropzone)
				{
					CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_dropzone_looktarg.transform, DeleteTestStuff.current.cam_dropzone_targpos.transform, true, null);
					if(DeleteTestStuff.current.doHeavy_dropzone)
						CameraFollow2D.doHeavyReturn();
					Instructor.flashTimed("把他带到降落区!", 104, string.Empty);
				}
				else
					Persistent.Toast("把他带到降落区");
			}
		}
		if(currentGrabbable == this)
		{
			// Hold point is the midpoint of the two chain ends. Below altitude 0.8 it is raised by
			// the shortfall (altitude 0.5 raises it by 0.3), then lowered by 0.24.
			Vector3 targetPosition = (Motorcycle_Controller.self.chainBottomA.transform.position + Motorcycle_Controller.self.chainBottomB.transform.position)*0.5f;
			//don't go under ground!
			if(Motorcycle_Controller.altitude < 0.8f)
				targetPosition.y += 0.8f - Motorcycle_Controller.altitude;
				
			targetPosition += Vector3.up*-0.24f;
			
			if(instantPosition)
			{
				instantPosition = false;
				transform.position = targetPosition;
			}
			else
			{
				// Moving the kinematic body with MovePosition lets interpolation smooth the
				// motion. Only the first held tick teleports.
				thisBody.MovePosition(targetPosition);
			}
		}
		// This timer and the next-one timer only tick while the instructor is idle, so a showing
		// message pauses them.
		if(Instructor.isBusy == false && triggerLandSafely > -1 && cleanupList.IndexOf(this) == 0)
		{
			triggerLandSafely--;
			if(triggerLandSafely == -1)
			{
				LevelScript.canLand = true;
				BoardingTriggers.exitTrigger.gameObject.SetActive(true);
				// Puts the pickup trigger on the exit and opens landing, which ends the
				// deliveries.
				BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;
				DeleteTestStuff.current.droppoint.gameObject.SetActive(false);
				MeshRadar.registerTarget(BoardingTriggers.exitTrigger, false, false, true, false, false);
				if(DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowExit)
				{
					CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_exit_looktarg.transform, DeleteTestStuff.current.cam_exit_targpos.transform, true, null);
					if(DeleteTestStuff.current.doHeavy_land)
						CameraFollow2D.doHeavyReturn();
					Instructor.flashTimed("现在安全着陆!", 104, string.Empty);
				}
				else
					Persistent.Toast("现在安全着陆!");
			}
		}
		if(Instructor.isBusy == false && triggerNextOne > -1 && cleanupList.IndexOf(this) == 0)
		{
			triggerNextOne--;
			if(triggerNextOne == -1)
			{
				// Registers the new target on radar and places the pickup trigger 2 units below
				// it.
				MeshRadar.registerTarget(currentTarget.gameObject, true, false, false, false, false);
				BoardingTriggers.pickupTrigger.transform.position = currentTarget.transform.position + (Vector3.up*-2);
				if(DeleteTestStuff.current != null && DeleteTestStuff.current.useAlternatePickupMessage)
					Persistent.Toast(DeleteTestStuff.current.alternatePickupMessage);
				else
					Persistent.Toast("获取下一项...");
			}
		}
		
		//workaround to registering target 0 for some reason????
		if(didDelay == false)
		{
			// The check happens before the increment, so it first passes on the 7th guarded call.
			// didDelay is static, so only target 0 registers once per round.
			if(frameCount > 5)
			{
				if(targetIndex == 0 && isCurrent)
				{
					didDelay = true;
					Debug.Log ("Did delayed radar register for target 0...");
					MeshRadar.registerTarget(gameObject, true, false, false, false, false);
				}
			}
			frameCount++;
		}
		
		if(currentGrabbable == null)
		{
			if(Instructor.isBusy == false)
			{
				// A grab needs nothing held, an idle instructor, proximity and no earlier
				// successful drop of this object.
				bool shouldGrab = (succesfullyDropped == false && isClose);
				//if debug, check for just pressing T
				if(Persistent.inEditor && Input.GetKey(KeyCode.T) && isCurrent)
					shouldGrab = true;
				if(shouldGrab)
				{
					if(isCurrent)
					{
						if(carriedBy != string.Empty)
						{
							// carriedBy names a GameObject found by name; that object is taken off
							// the radar.
							GameObject animalGO = GameObject.Find(carriedBy);
							if(carriedBy != null)
							    MeshRadar.removeTarget(animalGO);
						}
						
						Motorcycle_Controller.playerCar.altitudeCheck();
					
						DeleteTestStuff.unparentJeep(name);
						DeleteTestStuff.enableStatic(gameObject, false);
						currentGrabbable = this;
						MeshRadar.removeTarget(gameObject);
                        thisBody.isKinematic = true;
						thisBody.interpolation = RigidbodyInterpolation.Interpolate;
						numLifted++;
                        Persistent.Toast(string.Empty);
						MeshRadar.removeTarget(gameObject);
						MeshRadar.registerTarget(DeleteTestStuff.current.droppoint, false, true, false, false, false);
						BoardingTriggers.pickupTrigger.transform.position = DeleteTestStuff.current.droppoint.transform.position + (Vector3.up*-2);
						instantRotation = true;
						instantPosition = true;
                        // Raises the object 0.2 units. The snap flags then make the next
                        // FixedUpdate and Update jump it to the hold pose.
                        transform.position = transform.position + (Vector3.up*0.2f);
                        // Only the first lift starts the 60-tick drop-zone message. Later lifts
                        // just show a short toast.
                        if(numLifted == 1)
							triggerTakeItMessage = 60;
						else
							Persistent.Toast("已连接!");
					}
					else
					{
						Persistent.Toast("错误的对象!");
						drop();
					}
						
				}
			}
		}
		// The pickup trigger sits 2 units below the drop point while this object is carried, and 2
		// units below this object otherwise.
		if(isCurrent && BoardingTriggers.pickupTrigger != null)
		{
			if(currentGrabbable == this)
			{
				BoardingTriggers.pickupTrigger.transform.position = DeleteTestStuff.current.droppoint.transform.position + (Vector3.up*-2);
			}
			else
			{
				BoardingTriggers.pickupTrigger.transform.position = transform.position + (Vector3.up*-2);
			}
		}
	}
	//realtime - only movements
	void Update()
	{
		if(currentGrabbable == this)
		{
			// The held object faces along the vector from chain end B to chain end A. A lerp
			// factor of deltaTime*10 covers about 17% of the remaining angle per frame at 60 fps.
			Vector3 linePoint = (Motorcycle_Controller.self.chainBottomA.transform.position - Motorcycle_Controller.self.chainBottomB.transform.position);
			Quaternion targetRotation = Quaternion.LookRotation(linePoint);
			if(instantRotation)
			{
				instantRotation = false;
				transform.rotation = targetRotation;
			}
			else
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime*10);
			}
		}
		
		if(isDropping)
		{
			// Each frame closes 4*deltaTime of the remaining gap. When the squared distance drops
			// under 0.1 (a distance of about 0.32), the object snaps into place, a puff plays and
			// the layer may change.
			Quaternion targetRotation = landingObject.transform.rotation;
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime*10);
			transform.position += (landingObject.transform.position - transform.position) * Time.deltaTime*4;
			
			if((transform.position - landingObject.transform.position).sqrMagnitude < 0.1f)
			{
				isDropping = false;
				Puff.makeCone(transform.position, Vector3.zero);
				transform.position = landingObject.transform.position;
				if(changeLayerOnDrop)
					gameObject.layer = LayerMask.NameToLayer("Default");
			}
				
		}
	}
	
	public bool isClose
	{
		get
		{
			if(Motorcycle_Controller.self != null)
			if(Motorcycle_Controller.self.chainBottomA != null)
			{
				// Box test around the vehicle: under 12 units on x and z and under 18 units on y.
				// The chain-end check only gates the test; the distance uses the vehicle's own
				// position.
				Vector3 dist = Motorcycle_Controller.self.transform.position - transform.position;
				float maxDistH = 12f;
				float maxDistV = 18f;
				if(Mathf.Abs(dist.x) < maxDistH && Mathf.Abs (dist.z) < maxDistH && Mathf.Abs(dist.y) < maxDistV)
					return true;
			}
			return false;
		}
	}
}
