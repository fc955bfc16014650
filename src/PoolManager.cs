/*
 * Keeps a small cache of inactive effect objects loaded from Resources and hands them out or takes
 * them back. pooledNames and pooledObjects are parallel, so the name at index i owns the list at
 * index i. init must run first to create the holder object and fill the pools. make then serves
 * requests from a pool or by loading, while unMake queues objects that Update passes to
 * killGameObject on the next frame, which returns them to a pool or destroys them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour {
	public static GameObject poolHolder;
	/// <summary>
	/// One list per entry of pooledNames, where element 0 of each list is kept as the template that
	/// make clones.
	/// </summary>
	public static List<List<GameObject>> pooledObjects = new List<List<GameObject>>();
	public static List<string> pooledNames;
	public static bool useCache = true;
	public static bool disableMe = false;
	/// <summary>
	/// Objects queued by unMake, processed and emptied on the next Update.
	/// </summary>
	private static List<GameObject> waitingList = new List<GameObject>();
	public static GameObject foop;
	
	/// <summary>
	/// Upper size of each pool list, template included; with 1, a returned object finds its list
	/// full and is destroyed.
	/// </summary>
	public static int poolMax = 1;

	void Start() {
	}

	public static void unMake(GameObject inObject)
	{
		// The Contains check stops an object from being processed twice when unMake is called
		// repeatedly.
		if(!waitingList.Contains(inObject))
			waitingList.Add(inObject);
	}
	
	void Update()
	{
		foreach(GameObject go in waitingList) {
			if(go != null) {
				killGameObject(go);
			}
		}
		
		// Entries are removed after the foreach because changing a list while enumerating it
		// throws.
		for(int a = waitingList.Count -1; a > -1; a--)
		{
			waitingList.RemoveAt(a);
		}
	}

	public static void init() {
		if(disableMe)
		{
			Debug.Log("Pool Manager is disabled");
		}
		else {
			// The holder is created only once, so later calls keep the existing pools.
			if(PoolManager.poolHolder == null)
			{
				poolHolder = new GameObject();
				poolHolder.transform.localPosition = new Vector3(0,0,0);
				poolHolder.name = "OUTILS_1POOL_HOLDER";
				makePools();
			}
		}
	}
	public static void cleanup()
	{
		clearPools();
	}

	public static void clearPools()
	{
		if(!disableMe)
		{
			// Empties every pool list and then the outer list, leaving no cached entries.
			while(pooledObjects.Count > 0)
			{
				if(pooledObjects[0] != null)
				{
					while(pooledObjects[0].Count > 0)
					{
						if(pooledObjects[0][0] != null)
						{
							DestroyImmediate(pooledObjects[0][0]);
						}
						pooledObjects[0].RemoveAt(0);
					}
				}
				pooledObjects.RemoveAt(0);
			}
		}
	}

	public static void makePools()
	{
		if(!disableMe)
		{
			clearPools();
			
			if(useCache)
			{
				List<string> pooledNames = new List<string>();
				
				pooledNames.Add("radarsphere");
				pooledNames.Add("sparkle_star");
				pooledNames.Add("planehoop");
				pooledNames.Add("puff_wide");
				pooledNames.Add("puff_cone");
				pooledNames.Add("puff_sphere");
				
				
				PoolManager.pooledNames = pooledNames;
				
				
				// All lists are created first so that pooledObjects indices line up with
				// pooledNames.
				for(int a = 0; a < pooledNames.Count; a++)
				{
					pooledObjects.Add(new List<GameObject>());
				}
				for(int a=0;a < pooledNames.Count; a++)
				{
					for(int i =0;i <poolMax; i++)
					{
						GameObject inst;
						pooledObjects[a].Add(inst = PoolManager.inst(PoolManager.pooledNames[a]));
						inst.transform.parent = poolHolder.transform;
						inst.name.Replace("_POOL","").Replace("(Clone)","").Replace("_REPOOL","");
						
						// The _POOL suffix marks a cached object; make and killGameObject strip it
						// to recover the pool name.
						inst.name += "_POOL";

						inst.SetActive(false);
					}
				}
			}
		}
	}
	public static GameObject make(string inString)
	{
		GameObject theReturn;
		if(disableMe)
		{
			theReturn = inst("null");
		}
		else {
			// Names missing from the pool list go straight to a fresh Resources load.
			if(PoolManager.pooledNames == null || PoolManager.pooledNames.IndexOf(inString) > -1)
			{

				if(useCache && PoolManager.pooledNames != null && PoolManager.pooledNames.Count > 0 && PoolManager.pooledObjects != null && PoolManager.pooledObjects.Count > 0)
				{
					int index = PoolManager.pooledNames.IndexOf(inString);
					if(PoolManager.pooledObjects[index].Count > 0 && PoolManager.pooledObjects[index][0] != null)
					{
						GameObject newObject;
						// Takes a spare from index 1 when one exists, so element 0 is never handed
						// out; when only the template is left, a clone of it is returned instead.
						if(PoolManager.pooledObjects[index].Count > 1)
						{
							newObject = PoolManager.pooledObjects[index][1];
							PoolManager.pooledObjects[index].Remove(newObject);
						} else {
							GameObject pooledObject = PoolManager.pooledObjects[index][0].gameObject;
							newObject = GameObject.Instantiate(pooledObject);
						}
						if(newObject != null) {
							newObject.name = newObject.name.Replace("_POOL","").Replace("(Clone)","").Replace("_REPOOL","");
							newObject.SetActive(true);
							newObject.transform.parent = null;
							
							// resetPoolable runs only on objects that carry a Poolable component.
							if(newObject.GetComponent<Poolable>()) {
								newObject.GetComponent<Poolable>().resetPoolable();
							}
							theReturn = newObject;
						} else {
							theReturn = inst(inString);
							Debug.Log("handled a null reference due to fast restart");
						}
					} else {
						theReturn = inst(inString);
					}
				} else {
					theReturn = inst(inString);
				}
			} else {
				theReturn = inst(inString);
			}
		}

		if(theReturn != null) {
			theReturn.SetActive(true);
			// Every returned object, pooled or freshly loaded, gets a PoolStart message, and
			// having a receiver is optional.
			theReturn.SendMessage("PoolStart",true,SendMessageOptions.DontRequireReceiver);
		}
		return theReturn;
	}
	public static GameObject inst(string inString)
	{
		if(disableMe)
		{
			return new GameObject("PoolManager is Disabled");
		} else {
					return (GameObject)GameObject.Instantiate(Resources.Load(inString, typeof(GameObject)));
		}
	}

	public static void killGameObject(GameObject inObj,bool childrenOnly=false) {
		if(inObj != null)
		{
			// Stripping the suffixes maps a clone such as puff_cone(Clone) back to its pool name
			// puff_cone.
			string theName = inObj.name.Replace("_POOL","").Replace("(Clone)","").Replace("_REPOOL","");
			int index = PoolManager.pooledNames != null ? PoolManager.pooledNames.IndexOf(theName) : -1;
			if(index > -1) {
				// An object already in its list is left alone, so it is never added twice.
				if(PoolManager.pooledObjects[index].IndexOf(inObj) == -1)
				{
					int poolNameCount = PoolManager.pooledObjects[index].Count;
					
					// With poolMax 1, the list already holds its template, so the count of 1 is
					// not below 1 and the object is destroyed.
					if(poolNameCount < PoolManager.poolMax) {
						PoolManager.pooledObjects[index].Add(inObj);
						inObj.SetActive(false);
						inObj.transform.parent = poolHolder.transform;
						inObj.name += "_REPOOL";
					} else {
						DestroyImmediate(inObj);
					}
				}
			} else {
				// Objects whose names match no pool are not cached and are removed at once.
				DestroyImmediate(inObj);
			}
		} else {
			Debug.Log(@"PoolManager::KillGameObject - passed a null object");
		}
	}
}
