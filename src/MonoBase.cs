/*
 * Base component that caches its own Transform and common sibling components. Each property
 * fetches its component on first use, stores it in a hidden public field, and returns the stored
 * reference afterwards.
 */
using UnityEngine;

public class MonoBase : MonoBehaviour
{
	[HideInInspector]
	public Transform _thisTransform;
	[HideInInspector]
	public Renderer _thisRenderer;
	[HideInInspector]
	public Camera _thisCamera;
	[HideInInspector]
	public Rigidbody _thisBody;
	[HideInInspector]
	public MeshFilter _thisFilter;
	[HideInInspector]
	public Animator _thisAnimator;
	[HideInInspector]
	public Animation _thisAnimation;
	[HideInInspector]
	public Collider _thisCollider;
	[HideInInspector]
	public BoxCollider _thisBoxCollider;

	public Transform thisTransform
	{
		get
		{
			// A cached reference to a destroyed object also compares equal to null, so the lookup
			// reruns instead of returning a dead object.
			if( _thisTransform == null )
			{
				_thisTransform = transform;	//some redundancy built in
			}
			return _thisTransform;
		}
	}
	public Renderer thisRenderer
	{
		get
		{
			if( _thisRenderer == null )
			{
				// When the component is absent GetComponent returns null, so this and the other
				// getters repeat the lookup on every access.
				_thisRenderer = GetComponent<Renderer>();
			}
			return _thisRenderer;
		}
	}
	public Camera thisCamera
	{
		get
		{
			if( _thisCamera == null )
			{
				_thisCamera = GetComponent<Camera>();
			}
			return _thisCamera;
		}
	}
	public Rigidbody thisBody
	{
		get
		{
			if( _thisBody == null )
			{
				_thisBody = GetComponent<Rigidbody>();
			}
			return _thisBody;
		}
	}
	public Rigidbody thisRigidBody
	{
		get
		{
			// Alias of thisBody that shares the same cache.
			return thisBody;
		}
	}
	public MeshFilter thisFilter
	{
		get
		{
			if( _thisFilter == null )
			{
				_thisFilter = GetComponent<MeshFilter>();
			}
			return _thisFilter;
		}
	}
	public Animator thisAnimator
	{
		get
		{
			if( _thisAnimator == null )
			{
				_thisAnimator = GetComponent<Animator>();
			}
			return _thisAnimator;
		}
	}
	public Animation thisAnimation
	{
		get
		{
			if( _thisAnimation == null )
			{
				_thisAnimation = GetComponent<Animation>();
			}
			return _thisAnimation;
		}
	}
	public Collider thisCollider
	{
		get
		{
			if( _thisCollider == null )
			{
				_thisCollider = GetComponent<Collider>();
			}
			return _thisCollider;
		}
	}
	public BoxCollider thisBoxCollider
	{
		get
		{
			if( _thisBoxCollider == null )
			{
				_thisBoxCollider = GetComponent<BoxCollider>();
			}
			return _thisBoxCollider;
		}
	}

}
