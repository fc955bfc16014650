/*
 * Base behaviour for pooled world objects such as pickups and movers. Start may destroy the object
 * in mission mode, registers it with CObjectManager, caches its transform, start pose, body and
 * renderer, and sleeps bodies without gravity. showMesh switches visibility, keeps moving objects
 * in the shared static activeMoverList while they are shown, and calls the overridable
 * stateChanged only when visibility flips. Tick bobs and sways spinning objects around their
 * cached start pose, and s_isNearPlayer tests distance against the static lastPlayerVec.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CObject : MonoBehaviour
{
	public enum PickupState
	{
		state_ready = 0,
		state_regenerating = 1,
		state_fan_spinning = 2,
	}

	public float reservedTime;
	[HideInInspector]
	public Transform _thisTransform;
	[HideInInspector]
	public Rigidbody _body;
	public bool m_destroyInMissionMode = false;//if the item's destroyed, only when a mission is in progress.
	public bool m_isCollectable = false;
	public bool m_alwaysEnabled = false;
	public bool m_spins = false;
	public bool m_mustDestroyOnClear = false;
	private float spinVal = 0;
	private Renderer _renderer;//this will be either the mesh renderer or the skinned renderer
	[HideInInspector]
	public bool isMovingObject = false;//moves about the world.
	public bool isVehicleWihchChangesLanes = false;
	private PickupState _state;
	protected Motorcycle_Controller _lastCar;
	public SkinnedMeshRenderer SMRenderer;//if this is a skinned mesh

	#region Variables for just active
	[HideInInspector]
	protected bool _currentlyEnabled = false;
	[HideInInspector]
	protected bool _previouslyEnabled = false;
	public static List<CObject> activeMoverList = new List<CObject>();	
	private bool _nearPlayerCached = false;
	public static float lastPlayerX = 0f;
	public static float lastPlayerZ = 0f;
	public static Vector3 lastPlayerVec = Vector3.zero;
	public static float myLastX = 0f;
	public static float myLastZ = 0f;
	#endregion

	#region Attributes
	#region Optimization Attributes
	public static float _dvNearDistance = 68f;
	/// <summary>
	/// Compared against a squared distance, so 1600 means a radius of 40 units.
	/// </summary>
	private static float _nearPlayerCutoff = 1600f;
	public int lastReservedBy = -1;
	[HideInInspector]
	public float m_hideTime = -1;
	[HideInInspector]
	public bool m_active = true;
	protected Vector3 _startPos = Vector3.zero;
	protected Vector3 _startRotation = Vector3.zero;
	private bool firstMeshCall = true;
	#endregion
	public int myGridValue = -1;
	public int originalGridValue = -1;
	public float lowBoundX = -1;
	public float highBoundX = -1;
	public float lowBoundY = 1;
	public float highBoundY = 1;
	#endregion

	public virtual void RestoreMe()
	{
	}



	//for if the quality changes
	public virtual void UpdateQuality() { }

	public PickupState m_state
	{
		get{return _state;}
		set{_state = value;}
	}

	public Vector3 getStartPosition()
	{
		return _startPos;
	}

	public virtual void ResetObject()
	{
		reservedTime = 0f;
	}

	public virtual void PositionChanged() { }

	#region Monobdehaviour Methods
	public virtual void Start()
	{
		// Destroy takes effect only after the current frame, so the rest of Start still runs and
		// registers this object.
		if(m_destroyInMissionMode && MissionManager.currentMission!= null)
		{
			Destroy(gameObject);
		}
		// Forcing network coins to count as movers routes them through secondaryCheck and the
		// mover list in showMesh.
		if(this is CNetworkCoin)
		{
			isMovingObject = true;
		}
		CObjectManager.registerObject(this);
		// Must run before Tick or showMesh, which read _thisTransform, _startPos and _renderer;
		// _body stays null until here, hence the check below.
		setInitialValues();
		//save on frames, only bodies of objects that have gravity need to be awake all the time. Other elements can wake themselves.
		if(_body!=null && !_body.useGravity)
		{
			_body.Sleep();
		}
	}

	public void setInitialValues()
	{
		_thisTransform = this.transform;
		_startPos = _thisTransform.position;
		_startRotation = _thisTransform.localEulerAngles;
		_state = m_state;
		_body = GetComponent<Rigidbody>();
		// These fields are static, so they hold the position of whichever object ran this most
		// recently.
		myLastX = _thisTransform.position.x;
		myLastZ = _thisTransform.position.z;
		_renderer = GetComponent<Renderer>();
	}
	#endregion

	#region Instance Methods
	/// <summary>
	/// Walks up the parent chain one level per call until it reaches the player's car transform,
	/// returning null at the hierarchy root; Motorcycle_Controller.playerCar must be non-null or
	/// the first comparison throws.
	/// </summary>
	public Motorcycle_Controller getCarParent(Transform inTransform)
	{
		if(inTransform == Motorcycle_Controller.playerCar.transform)
		{
			return inTransform.GetComponent<Motorcycle_Controller>();
		}
		if(inTransform.parent == null)
		{
			return null;//no parent, no possibility of being the player's car
		}
		else
		{
			return getCarParent(inTransform.parent);
		}
	}

	protected virtual bool CarFromCollider(Collider inObj)
	{
		// Cleared first so a failed match never leaves a car from an earlier collision.
		_lastCar = null;
		
		if(inObj.gameObject.name == "Collider" || inObj.gameObject.name == "CollidersBox")
		{
			// The search starts at the collider's parent, so a collider sitting directly on the
			// car's root is not matched.
			if(inObj.transform.parent!=null)
			{
				Motorcycle_Controller lastCar = getCarParent(inObj.transform.parent);
				if(lastCar!=null)
				{
					_lastCar = lastCar;
					return true;
				}
			}
		}
		return false;
	}

	public virtual void Tick()
	{
		if(m_spins)
		{
			spinVal+=Time.deltaTime;
			// The height is |sin(2.1t)|·0.25, so the object bobs between 0 and 0.25 above its
			// start, repeating about every 1.5 s; the yaw below swings ±50 degrees.
			_thisTransform.localPosition = _startPos+new Vector3(0f,Mathf.Abs(Mathf.Sin(spinVal*2.1f))*.25f,0f);
			_thisTransform.localEulerAngles = _startRotation+new Vector3(0f,Mathf.Sin((spinVal*2.4486f))*50f,0f);
		}
	}
	#endregion

	public bool currentlyEnabled
	{
		get
		{
			return _currentlyEnabled || m_alwaysEnabled;
		}
	}

	#region Static Methods

	public static void resetMoverList()
	{
		// A null or non-empty list is replaced, while an empty one is kept.
		if(activeMoverList == null || activeMoverList.Count>0)
		{
			activeMoverList = new List<CObject>();
		}
	}

	public static int actveMoverCount
	{
		get
		{
			// Iterating backwards keeps RemoveAt from skipping entries, and destroyed Unity
			// objects compare equal to null, so they are pruned here.
			for(int i = activeMoverList.Count-1;i>-1;i--)
			{
				if(activeMoverList[i] == null)
				{
					activeMoverList.RemoveAt(i);
				}
			}
			return activeMoverList.Count;
		}
	}

	protected virtual bool secondaryCheck()
	{
		return true;
	}

	public virtual bool showMesh(bool inVal,bool doDebug = false)
	{
		_previouslyEnabled = _currentlyEnabled;
		bool wasEnabled = _currentlyEnabled;
		if(isMovingObject)
		{
			// For movers, secondaryCheck can veto showing, but m_alwaysEnabled still overrides it.
			_currentlyEnabled = m_alwaysEnabled || (inVal && secondaryCheck());
		}
		else
		{
			_currentlyEnabled = m_alwaysEnabled || inVal;
		}
		// currentlyEnabled equals _currentlyEnabled here because m_alwaysEnabled was already
		// folded in above.
		if(_renderer!=null && _renderer.enabled != currentlyEnabled)
		{
			_renderer.enabled = _currentlyEnabled;
		}
		// firstMeshCall makes the first call run stateChanged even when the state starts and stays
		// false.
		if(wasEnabled!=_currentlyEnabled || firstMeshCall)
		{
			firstMeshCall = false;
			if(isMovingObject)
			{
				//else the view distance changed and it got enabled. Add to mover list to update with the appropriate checks.
				if(_currentlyEnabled)
				{
					if(!activeMoverList.Contains(this))
					{
						activeMoverList.Add(this);
					}
				}
				else
				{
					if(activeMoverList.Contains(this))
					{
						activeMoverList.Remove(this);
					}
				}
			}
			//custom per class functionality
			stateChanged(_currentlyEnabled);
		}
		return _currentlyEnabled;
	}

	public virtual void stateChanged(bool currVal)
	{
		// Deactivates the whole GameObject, not just its renderer.
		gameObject.SetActive(currVal);
	}

	public static bool goodToGo
	{
		get
		{
			return (Motorcycle_Controller.playerCar != null);
		}
	}

	public bool nearPlayerCached
	{
		get
		{
			return _nearPlayerCached;
		}
	}

	public static bool s_isNearPlayer(Transform inTransform)
	{
		if(inTransform!=null && goodToGo)
		{
			Vector3 difference = inTransform.position-lastPlayerVec;
			// With offset (30,0,20), 900+400=1300 < 1600, so it counts as near; (40,0,10) gives
			// 1700 and does not.
			if(difference.sqrMagnitude<_nearPlayerCutoff)
			{
				return true;
			}
		}
		return false;
	}
	#endregion
}
