/*
 * Detects presses on this object's collider by raycasting touches or the mouse through MooCam's
 * camera. anyFingersOver reports whether a finger or held left button is over the collider now and
 * records the hit offset; clicked reports a finished press-and-release, then starts a cooldown.
 * Update only counts the cooldown down, so clicked must be polled each frame, as MooButton does.
 */
using UnityEngine;
using System.Collections.Generic;

public class MooClick : MonoBehaviour
{
	private Collider myCollider;
	public bool runOnGui = false;
	private bool initialised = false;
	/// <summary>
	/// After a click the timer is set to clickTimerMax and Update lowers it to -1, so clicked stays
	/// false for about 21 frames.
	/// </summary>
	private int clickTimer = 0;
	private int clickTimerMax = 20;

	RaycastHit hitInfo;
	float castDist = 100f;
	public float lastXPos = 0f;
	public float lastYPos = 0f;
	bool wasDownInside = false;
	int lastNumTouches = 0;
	/// <summary>
	/// Once true it stays true: clicked first waits for one call with nothing over the button, so a
	/// touch already held when the button appears cannot click it.
	/// </summary>
	bool had_period_where_no_fingers_down;

	private List<int> validFingers = new List<int>();	//need this cuz fingerIds go up/down as you're lifting/touching

	// Use this for initialization
	void Start()
	{
		if( !initialised )
		{
			Collider initCollider = gameObject.GetComponent<Collider>();
			if( initCollider != null )
			{
				initialise( initCollider );
			}
		}
	}
	public void initialise( Collider inCollider )
	{
		myCollider = inCollider;
		initialised = true;
	}
	void Update()
	{
		if( initialised && clickTimer > -1 )
		{
			clickTimer--;
		}
	}
	public bool anyFingersOver( bool canDragOff = false )
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Input.touchCount > 0 )
		{
			foreach( Touch t in Input.touches )
			{
				if( t.phase != TouchPhase.Canceled && t.phase != TouchPhase.Ended )
				{
					Ray myRay = MooCam.cam.ScreenPointToRay( t.position );
					if( Physics.Raycast( myRay, out hitInfo, castDist ) && hitInfo.collider == myCollider )
					{
						LastTouch.lastTouch = 0;
						calculateHitInfo( hitInfo );
						if( !validFingers.Contains( t.fingerId ) )
						{
							validFingers.Add( t.fingerId );
						}
						return true;
					}
					else if( canDragOff )
					{
						if( validFingers.Contains( t.fingerId ) )
						{
							return true;
						}
					}
				}
				else
				{
					if( validFingers.Contains( t.fingerId ) )
					{
						validFingers.Remove( t.fingerId );
					}
				}
			}
		}
		else
		{
			if( validFingers.Count > 0 )
			{
				validFingers.RemoveRange( 0, validFingers.Count );
			}

			if( Input.GetMouseButton( 0 ) )
			{
				Ray myRay = MooCam.cam.ScreenPointToRay( Input.mousePosition );
				if( Physics.Raycast( myRay, out hitInfo, castDist ) && hitInfo.collider == myCollider )
				{
					calculateHitInfo( hitInfo );
					return true;
				}
			}
		}
		return false;
	}

	public bool clicked()
	{
		if( myCollider == null )
		{
			return false;
		}

		if( !had_period_where_no_fingers_down )
		{
			had_period_where_no_fingers_down = !( anyFingersOver() );
			return false;
		}

		if( clickTimer > -1 )
		{
			wasDownInside = false;
			return false;
		}

		if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android )
		{
			bool hasCanceled = true;

			int tCount = Input.touches.Length;
			foreach( Touch t in Input.touches )
			{
				Ray myRay = MooCam.cam.ScreenPointToRay( t.position );
				if( Physics.Raycast( myRay, out hitInfo, castDist ) && hitInfo.collider == myCollider )
				{
					//has one or more touches on this button
					hasCanceled = false;
				}
			}

			if( !hasCanceled )
			{
				wasDownInside = true;
			}

			if( wasDownInside )
			{
				// A click fires when a touch had been over the button and the touch count fell
				// since the last call: one touch before and none now returns true.
				if( lastNumTouches > tCount )
				{
					wasDownInside = false;
					lastNumTouches = tCount;
					clickTimer = clickTimerMax;
					return true;
				}
			}
			// This reset runs after the release check so the frame with no touches can still
			// report the press.
			if( hasCanceled )
			{
				wasDownInside = false;
			}
			lastNumTouches = tCount;
		}
		else
		{
			Ray myRay = MooCam.cam.ScreenPointToRay( Input.mousePosition );
			if( Physics.Raycast( myRay, out hitInfo, castDist ) )
			{
				if( hitInfo.collider == myCollider )
				{
					if( Input.GetMouseButtonDown( 0 ) )
					{
						wasDownInside = true;
					}
					// Desktop clicks need both press and release over this collider; moving off in
					// between clears the press.
					if( Input.GetMouseButtonUp( 0 ) )
					{
						if( wasDownInside )
						{
							wasDownInside = false;
							clickTimer = clickTimerMax;
							return true;
						}
						wasDownInside = false;
					}
				}
				else
				{
					wasDownInside = false;
				}
			}
			else
			{
				wasDownInside = false;
			}
		}
		return false;
	}

	void calculateHitInfo( RaycastHit hitInfo )
	{
		float minX = hitInfo.collider.bounds.min.x;
		float maxX = hitInfo.collider.bounds.max.x;
		float minY = hitInfo.collider.bounds.min.y;
		float maxY = hitInfo.collider.bounds.max.y;

		float posX = hitInfo.point.x;
		float posY = hitInfo.point.y;

		float totalDistX = maxX - minX;
		float totalDistY = maxY - minY;

		posX = posX - minX;
		posY = posY - minY;

		// The hit point maps to -0.5..0.5 across the world bounds: bounds x from 2 to 6 and a hit
		// at 5 give 3/4 - 0.5 = 0.25. A collider with no extent on an axis divides by zero there.
		float xVal = posX / totalDistX;
		float yVal = posY / totalDistY;

		xVal -= 0.5f;
		yVal -= 0.5f;

		lastXPos = xVal;
		lastYPos = yVal;
	}
}
