/*
 * Keeps per-group counts of collectables found and available, stored in PlayerPrefs and in two
 * static arrays that load on first read. Update recounts every Collectable in the scene whenever
 * the cache is marked dirty, gives each one its array index as networkID, and writes both counts
 * back. OnCollected and setCacheDirty mark the cache dirty, and doProcessChanges reports that once
 * to whichever code reads it first. Static helpers reach the scene through self, which Update
 * assigns during a recount.
 */
using UnityEngine;

public class CollectableManager : MonoBehaviour 
{
	private bool wasLoading = false;
	private bool doneInitialGarageCount = false;

	public enum COLLECTABLE_TYPES
	{
		PACKAGE,
		PACKAGE_1,
		PACKAGE_2,
		PACKAGE_3,
		PACkAGE_4
	}

	private static bool _doProcessChanges = false;
	/// <summary>
	/// Read-and-clear: the first read after setCacheDirty returns true, and later reads return
	/// false until the flag is set again.
	/// </summary>
	public static bool doProcessChanges
	{
		get
		{
			bool wasSet = _doProcessChanges;
			_doProcessChanges = false;
			return wasSet;
		}
	}

	public void Awake()
	{
		// Loads collectedCache from PlayerPrefs before other code reads it.
		getCollCache(0);
	}

	public static bool cacheDirty = true;
	public static int assignedNetworkIDs = 0;
	public Collectable[] allColls;
	public static CollectableManager self;

	private static int[] maxCache = new int[0];
	private static int[] collectedCache = new int[0];

	public static Transform _nosParent;
	public static Transform CollectablesParent
	{
		get
		{
			// Made on first access; Unity's overloaded == also treats a destroyed object as null,
			// so a new parent is created after the old one is gone.
			if (_nosParent == null)
			{
				GameObject go = new GameObject("!_NOSParent");
				_nosParent = go.transform;
				_nosParent.localPosition = Vector3.zero;
				_nosParent.localRotation = Quaternion.identity;
			}
			return _nosParent;
		}
	}

	public static void spawnRegularPickups()
	{
		// Relies on self and allColls, which are both filled by Update during a dirty recount.
		foreach(Collectable c in self.allColls)
		{
			c.despawnRespawn(false);
		}
	}
	
	public static void hideAllPickups()
	{
		if (self == null)
		{
			return;
		}
		foreach(Collectable c in self.allColls)
		{
			c.despawnRespawn(true);
		}
	}

	public static int numTypes
	{
		get
		{
			return System.Enum.GetValues(typeof(COLLECTABLE_TYPES)).Length;
		}
	}
	
	public static string nameForCollectableType(COLLECTABLE_TYPES inValue)
	{
		return nameForCollectableType((int)inValue);
	}
	
	private static bool updatedNames = false;
	private static string[] typeNames = new string[0];
	public static string nameForCollectableType(int inValue)
	{
		if (!updatedNames)
		{
			updatedNames = true;
			typeNames = new string[numTypes];
			typeNames[0] = TT.blue("Packages");
			typeNames[1] = TT.red("Red Packages");
			typeNames[2] = TT.green("Green Packages");
			typeNames[3] = TT.realBlue("Blue Packages");
			typeNames[4] = TT.white("Shiny Packages");
		}
		
		// The names are built once, and the modulo wraps larger indices, e.g. 7 % 5 = 2 gives the
		// green name.
		return typeNames[inValue % typeNames.Length];
	}


	public static void OnCollected(int inGroup = 0, bool doLog = true)
	{
		// Only logs here; the count is still updated through the static cache.
		if (self == null)
		{
			Debug.LogError("Add CollectableManager to your scene...");
		}
		
		//increment and save our collection count
		int iCur = getCollCache(inGroup);
		iCur++;
		setCollCache(inGroup, iCur);
		
		setCacheDirty();
	}
	
	public static void setCacheDirty(bool forceUpdate = false)
	{
		cacheDirty = true;
		_doProcessChanges = true;
		// forceUpdate runs the recount at once instead of waiting for the next frame.
		if (forceUpdate && self != null)
		{
			self.Update();
		}
	}
	
	public void Update()
	{
		if (!doneInitialGarageCount)
		{
			if (LevelManager.playerInGarage)
			{
				doneInitialGarageCount = true;
				setCacheDirty();
			}
		}

		// Loading has ended when framesSinceLoading drops back to zero, and that edge triggers one
		// recount.
		bool isLoading = LevelManager.framesSinceLoading > 0;
		if (wasLoading && !isLoading)
		{
			setCacheDirty();
		}
		wasLoading = isLoading;
		
		// Recount: self is refreshed here, and each collectable's networkID becomes its index in
		// the array just found.
		if (cacheDirty)
		{
			self = this;
			int[] numFoundPerCat = new int[numTypes];
			int[] totalLevelPerCat = new int[numTypes];
			
			allColls = Object.FindObjectsOfType<Collectable>();
			for(int i = 0; i < allColls.Length; i++)
			{
				Collectable c = allColls[i];
				c.networkID = i;
				// Groups at or above numTypes (5) are logged and left out of both totals.
				if (c.myGroup < numTypes)
				{
					if (PlayerPrefs.GetInt("coll_collected_" + c.myName, 0) > 0)
					{
						numFoundPerCat[c.myGroup]++;
					}
					totalLevelPerCat[c.myGroup]++;
				}
				else
				{
					Debug.LogError("Collectable with invalid group index " + c.myGroup);
				}
			}
			
			for(int i = 0; i < numFoundPerCat.Length; i++)
			{
				setCollCache(i, numFoundPerCat[i]);
				setMaxCache(i, totalLevelPerCat[i]);
			}
			
			cacheDirty = false;
		}
	}
	
	public static int getMaxCache(COLLECTABLE_TYPES inGroup)
	{
		return getMaxCache((int) inGroup);
	}
	
	public static int getMaxCache(int inGroup)
	{
		// An empty array means nothing is loaded yet, so the first call fills every group from
		// PlayerPrefs, with 0 for a missing key; inGroup is not range-checked.
		if (maxCache.Length == 0)
		{
			maxCache = new int[numTypes];
			for(int i = 0; i < numTypes; i++)
			{
				maxCache[i] = PlayerPrefs.GetInt("max_cache_" + i);
			}
		}
		return maxCache[inGroup];
	}

	public static void setMaxCache(COLLECTABLE_TYPES inGroup, int inVal)
	{
		setMaxCache((int) inGroup, inVal);
	}

	public static void setMaxCache(int inGroup, int inVal)
	{
		// Makes sure the array is loaded before the write; every set also writes to PlayerPrefs
		// and saves.
		getMaxCache(inGroup);
		maxCache[inGroup] = inVal;
		PlayerPrefs.SetInt("max_cache_" + inGroup, inVal);
		PlayerPrefs.Save();
	}

	public static int getCollCache(COLLECTABLE_TYPES inGroup)
	{
		return getCollCache((int)inGroup);
	}

	public static int getCollCache(int inGroup)
	{
		// Same lazy load as getMaxCache, but from the num_collected_cache_ keys.
		if (collectedCache.Length == 0)
		{
			collectedCache = new int[numTypes];
			for(int i = 0; i < numTypes; i++)
			{
				collectedCache[i] = PlayerPrefs.GetInt("num_collected_cache_" + i);
			}
		}
		return collectedCache[inGroup];
	}
	
	public static void setCollCache(COLLECTABLE_TYPES inGroup, int inVal)
	{
		setCollCache((int)inGroup, inVal);
	}

	public static void setCollCache(int inGroup, int inVal)
	{
		getCollCache(inGroup);
		collectedCache[inGroup] = inVal;
		PlayerPrefs.SetInt("num_collected_cache_" + inGroup, inVal);
		PlayerPrefs.Save();
	}
}
