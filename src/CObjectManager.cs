/*
 * Files every world object into per-cell lists keyed by GridCulling cell index, and each fixed
 * step shows, hides and ticks those cells around the camera-follow target. registerObject builds
 * the cells lazily and places each object by its position, and moveObject re-files it. FixedUpdate
 * records the player position and ticks always-enabled objects. It then marks the cells wanted
 * this step, refills their timers and counts the others down. Wanted cells go through enableGrid
 * every step, which ticks their moving objects; the others only when their on/off state flips or
 * after a refresh request. Static helpers also reset lane-changing traffic, change quality,
 * restore or destroy flagged objects and find the nearest pickup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CObjectManager : MonoBehaviour
{
	public static bool disableEverything = false;

	/// <summary>
	/// These objects belong to no cell and are ticked every fixed step whenever ticking is allowed.
	/// </summary>
	public static List<CObject> alwaysEnabledObjects = new List<CObject>();
	/// <summary>
	/// One list of static objects per cell; they are shown or hidden only when their cell changes
	/// state.
	/// </summary>
	public static List<List<CObject> > gridObjects = new List<List<CObject> >();
	public static List<List<CObject> > movingObjects = new List<List<CObject> >();
	public static int carGrid = 0;

	/// <summary>
	/// Seconds left before each cell hides: -1 after creation, 2.28 while wanted, then counting
	/// down to 0; above 0 means active.
	/// </summary>
	public static List<float> gridTimes = new List<float>();
	
	static List<bool> gridInitialised = new List<bool>();

	public static List<int> activeGridSections = new List<int>();

	static bool canTick = false;
	/// <summary>
	/// Makes the next FixedUpdate push every cell's current state through enableGrid; cleared at
	/// the end of that step.
	/// </summary>
	static bool refreshVisibleGrids = false;

	static bool createdGrids = false;

	public static CObjectManager self;

	public bool debugEverything = false;

	void Start()
	{
		// Only the first instance to start becomes self; later ones just log an error.
		if (self != null)
		{
			Debug.LogError("Duplicate CObjectManager instance...");
		}
		else
		{
			self = this;
		}
	}

	// Used for debugging and profiling
	public static int numActiveGrids
	{
		get
		{
			int numActive = 0;

			for (int i = 0; i < gridTimes.Count; ++i)
			{
				if (gridTimes[i] > 0)
				{
					numActive++;
				}
			}

			return numActive;
		}
	}
	
	/// <summary>
	/// Draws the grid one row per line, showing the first character of an active cell's timer or a
	/// dot for an inactive cell; each finished row is prepended, so the highest-index row prints
	/// first.
	/// </summary>
	public static string getDebugString
	{
		get
		{
			string debugString = string.Empty;
			string split = string.Empty;

			for (int i = 0; i < gridTimes.Count; ++i)
			{
				
				bool isActive = gridTimes[i] > 0;
				
				if(isActive)
				{
					split += gridTimes[i].ToString()[0].ToString();
				}
				else
				{
					split += ". ";
				}
				
				split += " ";
				
				if (i % GridCulling.xGridSegs == GridCulling.xGridSegs-1)
				{
					split += "\n";
					debugString = split + debugString;
					split = string.Empty;
				}
			}

			return debugString;
		}
	}

	public static void doRefresh()
	{
		refreshVisibleGrids = true;
	}

	/// <summary>
	/// Collects lane-changing vehicles from every cell first and resets them afterwards, so the
	/// loops over movingObjects finish before any reset runs.
	/// </summary>
	public static void ResetTraffic()
	{
		List<CObject> trafficToReset = new List<CObject>();

		for (int i = 0; i < movingObjects.Count; ++i)
		{
			for (int ii = 0; ii < movingObjects[i].Count; ++ii)
			{
				if (movingObjects[i][ii] != null && movingObjects[i][ii].isVehicleWihchChangesLanes)
				{
					trafficToReset.Add(movingObjects[i][ii]);
				}
			}
		}

		foreach (CObject traffic in trafficToReset)
		{
			traffic.ResetObject();
		}
	}

	/// <summary>
	/// Ignores -1 and out-of-range cells. Moving objects are shown or hidden and possibly ticked,
	/// while static objects are touched only when the cell's state has changed.
	/// </summary>
	static void enableGrid(int inGrid, bool inVal, bool doTick=false, bool gridStateChanged=false)
	{
		if (inGrid == -1)
		{
			return;
		}

		// Get some bounds checking added for grid regions
		if (inGrid >= gridObjects.Count)
		{
			return;
		}

		List<CObject> movers = movingObjects[inGrid];

		for (int i = 0; i < movers.Count; ++i)
		{
			if (movers[i]==null)
			{
				movers.RemoveAt(i);
				// Steps back so the entry that slid into slot i is not skipped.
				--i;
				continue;
			}
			
			bool res = movers[i].showMesh(inVal);

			// A moving object whose hide call returns false during a real state change is put back
			// to its reset state.
			if (!inVal && !res && gridStateChanged)
			{
				movers[i].ResetObject();
			}

			if (canTick && doTick && res)
			{
				movers[i].Tick();
			}
		}
		
		if(gridStateChanged)
		{		
			List<CObject> statics = gridObjects[inGrid];
			
			for (int i = 0; i < statics.Count; ++i)
			{
				if (statics[i]==null)
				{
					statics.RemoveAt(i);
					--i;
					continue;
				}
				
				bool res = statics[i].showMesh(inVal, true);
			}
		}

		gridInitialised[inGrid] = true;

	}
	
	public static bool shouldDebugEverything
	{
		get
		{
			if (self == null) return false;

			return self.debugEverything;
		}
	}

	public void FixedUpdate()
	{
		// Update the last known player position
		if(CObject.goodToGo)
		{
			CObject.lastPlayerX = CameraFollow2D.self.transform.position.x;
			CObject.lastPlayerZ = CameraFollow2D.self.transform.position.z;

			CObject.lastPlayerVec = CameraFollow2D.self.transform.position;
		}
		// Update the player position even in Moo_Detect when the camera is active
		else if (Moo_Detect.isActive && CameraFollow2D.self != null)
		{
			CObject.lastPlayerX = CameraFollow2D.self.transform.position.x;
			CObject.lastPlayerZ = CameraFollow2D.self.transform.position.z;

			CObject.lastPlayerVec = CameraFollow2D.self.transform.position;
		}
		else
		{
			// With no camera source, the mover list is reset instead of updating the player
			// position.
			CObject.resetMoverList();
		}

		canTick = false;
		
		
		// We don't tick whilst the loading scrren is active as there will be no car to get a grid reference from
		if (StateManager.carSelectAvailable || Moo_Detect.isActive)
		{
			canTick = true;
		}
		
		if (canTick)
		{
			// Tick the non grid baesd Objects
			for (int i = alwaysEnabledObjects.Count-1; i >= 0; --i)
			{
				// Skip objects that have been destroyed
				if (alwaysEnabledObjects[i] == null) continue;

				alwaysEnabledObjects[i].Tick();
			} 
		}

		Camera cam = CameraFollow2D.self != null ? CameraFollow2D.self.thisCamera : null;
		
		if (cam && !disableEverything)
		{
			Vector3 cameraPos = cam.transform.position;
			Vector3 direction = cam.transform.forward;
			
			float viewDist = 40f;
			
			carGrid = GridCulling.getGridForPosition(CameraFollow2D.self.transform.position.x, CameraFollow2D.self.transform.position.z);
			
			// Perform more extensive testing in an area in the direction of the camera
			int specialGrid0 = GridCulling.getGridForPosition(cameraPos + direction * viewDist * 1.48f);
			int specialGrid1 = GridCulling.getGridForPosition(cameraPos + direction * viewDist * 1.8f);
			
			for (int i = 0; i < gridTimes.Count; ++i)
			{
				// Flat indices within one of carGrid are taken, so with xGridSegs 10 and carGrid
				// 25 this gives 24 to 26; the two checks below add 34 to 36 and 14 to 16.
				bool enable = Mathf.Abs(i - carGrid) < 2;
				
				if (!enable)
				{
					enable = i == specialGrid1;
				}
				
				if (!enable)
				{
					enable = i == specialGrid0;
				}
				
				if (!enable)
				{
					enable = Mathf.Abs(i - GridCulling.xGridSegs - carGrid) < 2;
				}
				
				if (!enable)
				{
					enable = Mathf.Abs(i       + GridCulling.xGridSegs - carGrid) < 2;
				}
				
				// Some grids should always be enabled
				if (i == carGrid)
				{
					enable = true;
				}
				
				float lastTime = gridTimes[i];
				bool lastEnabled = lastTime > 0;
				bool forceChange = false;
				
				// A cell that is no longer wanted keeps its state for 2.28 seconds of fixed steps
				// (114 steps at 0.02 s), and only the step where its timer reaches 0 forces a
				// change.
				if (!enable)
				{
					if (gridTimes[i] > 0)
					{
						gridTimes[i] = gridTimes[i] - Time.fixedDeltaTime;
						
						if (gridTimes[i] <= 0)
						{
							gridTimes[i] = 0;
							forceChange = true;
						}
					}
					
					enable = false;
				}
				else
				{
					// This covers the starting timer of -1 as well as 0, so a newly wanted cell
					// always gets pushed.
					if (!lastEnabled)
					{
						forceChange = true;
					}
					
					gridTimes[i] = 2.28f;
				}

				// Enable all grids to carry out an early profile run
				if (shouldDebugEverything)
				{
					gridTimes[i] = 8;
					enable = true;
				}

				if (refreshVisibleGrids)
				{
					forceChange = true;
				}
				if (enable || forceChange)
				{
					// The enable flag doubles as doTick, so cells being hidden are not ticked.
					enableGrid(i, enable, enable, forceChange);
				}
			}
		}
		
		refreshVisibleGrids = false;
	}	
	
	/// <summary>
	/// Removes the object from its current cell lists. Passing -1 makes it always enabled and
	/// registers it again. Otherwise it is appended to newGrid's static or moving list and a full
	/// refresh is requested. An object that is not always enabled and has no valid cell is left
	/// alone.
	/// </summary>
	public static void moveObject(CObject inObject, int newGrid = -1)
	{
		if (inObject == null) return;
		if (inObject.myGridValue == -1 || inObject.myGridValue >= gridObjects.Count)
		{
			if (!inObject.m_alwaysEnabled)
			{
				return;
			}
		}

		if (!inObject.m_alwaysEnabled)
		{
			if (gridObjects[inObject.myGridValue] != null)
			{
				gridObjects[inObject.myGridValue].Remove(inObject);
			}
			
			if (movingObjects[inObject.myGridValue].Contains(inObject))
			{
				movingObjects[inObject.myGridValue].Remove(inObject);
			}
		}

		// Makes a prop always enabled
		if (newGrid == -1)
		{
			inObject.m_alwaysEnabled = true;
			registerObject(inObject);
        }
		else
		{
			inObject.myGridValue = newGrid;

			refreshVisibleGrids = true;

			if (!inObject.isMovingObject)
			{
				gridObjects[newGrid].Add(inObject);
			}
			else
			{
				movingObjects[newGrid].Add(inObject);
			}
		}

	}
	
	public static void UpdateObjectQuality()
	{
		// Only static grid objects are updated, and only in play mode; moving and always-enabled
		// objects are skipped.
		if (!Application.isPlaying) return;

		for (int i = 0; i < gridObjects.Count; ++i)
		{
			for (int ii = 0; ii < gridObjects[i].Count; ++ii)
			{
				gridObjects[i][ii].UpdateQuality();
			}
		}
	}
	
	public static void RestoreStuff()
	{
		for (int i = 0; i < gridObjects.Count; ++i)
		{
			for (int ii = 0; ii < gridObjects[i].Count; ++ii)
			{
				gridObjects[i][ii].RestoreMe();
			}
		}
	}
	
	public static void Cleanup()
	{
		cleanArray(alwaysEnabledObjects);
		
		for (int i = 0; i < gridObjects.Count; ++i)
		{
			cleanArray(gridObjects[i]);
		}
		
		for (int i = 0; i < movingObjects.Count; ++i)
		{
			cleanArray(movingObjects[i]);
		}
	}
	
	static void cleanArray(List<CObject> inArray)
	{
		// Walks backwards so RemoveAt never shifts an entry that has not been visited yet; null
		// entries stay in the list.
		for (int i = inArray.Count-1; i >= 0; --i)
		{
			CObject iObj = inArray[i];
			
			if (iObj != null && iObj.m_mustDestroyOnClear)
			{
				inArray.RemoveAt(i);
				
				DestroyImmediate(iObj.gameObject);
			}
		}
	}

	static void createGrids()
	{
		// Builds one static list, one moving list, a -1 timer and a false flag per GridCulling
		// cell, once only.
		if (createdGrids) return;

		createdGrids = true;

		if (!GridCulling.initialised)
		{
			GridCulling.initialise();
		}

		for (int i = 0; i < GridCulling.size; ++i)
		{
			gridObjects.Add(new List<CObject>());
			movingObjects.Add(new List<CObject>());
			
			gridTimes.Add(-1);
			gridInitialised.Add(false);
		}

	}
	
	public static void registerObject(CObject inObject)
	{
		if (!createdGrids)
		{
			createGrids();
		}

		// Duplicates are detected only in the always-enabled list; cell lists are not searched.
		if (alwaysEnabledObjects.Contains(inObject))
		{
			Debug.Log("Duplicate object registration : " + inObject);
			return;
		}

		if (inObject.m_alwaysEnabled)
		{
			alwaysEnabledObjects.Add(inObject);
		}
		else
		{
			int value = GridCulling.getGridForPosition(inObject.transform.position.x, inObject.transform.position.z);
			inObject.myGridValue = value;

			// Set only the first time, so later registrations keep the object's first cell.
			if (inObject.originalGridValue == -1)
			{
				inObject.originalGridValue = value;
			}

			// The bounds are copied from GridCulling's static fields as they stand after the cell
			// lookup above.
			inObject.lowBoundX  = GridCulling.lowBoundX;
			inObject.lowBoundY  = GridCulling.lowBoundY;
			inObject.highBoundX = GridCulling.highBoundX;
			inObject.highBoundY = GridCulling.highBoundY;
			
			if (inObject.isMovingObject)
			{
				movingObjects[value].Add(inObject);
			}
			else
			{
				gridObjects[value].Add(inObject);
			}
			
			// Force a redraw
			refreshVisibleGrids = true;
		}
	}

	/// <summary>
	/// Returns the closest always-enabled collectable in state CNTRL_SRC that lies strictly within
	/// inMinDistance, or null if none does. Squared distances are compared, and minDist -1 means
	/// nothing has been found yet. For example, inMinDistance 5 gives a limit of 25; pickups at
	/// squared distances 16 and 9 give the one at 9.
	/// </summary>
	public static CObject findNearestPickup(GameObject inSourceObject, float inMinDistance)
	{
		float minDist = -1;
		CObject result = null;
		float minDistSqr = inMinDistance*inMinDistance;

		foreach(CObject pick in alwaysEnabledObjects)
		{
			if (pick != null && pick.m_isCollectable && pick.m_state == currentState.CNTRL_SRC)
			{
				float dist = (pick.transform.position - inSourceObject.transform.position).sqrMagnitude;

				if (dist < minDistSqr)
				{
					if (dist < minDist || (minDist == -1))
					{
						result = pick;
						minDist = dist;

					}
				}
			}
		}
		
		return result;
	}
}// CObjectManager
