/*
 * Simulates one wheel's suspension from a row of WheelCollider probes that susBubble creates as
 * children, each with the same spring, damper, radius and travel. An outside driver sets steer,
 * motor and brake values, calls tick each step, and then calls lateTick once the fork has moved.
 * tick reads the probes on every other call and takes the shortest vertical distance to the
 * ground. It subtracts wheelRadius from that and uses the result to drop the visible wheel, smooth
 * travel over three samples, spin the wheel by a probe's rpm and drive a skid trail. lateTick then
 * aims the bar at the fork and stretches the shaft from the smoothed travel kept in
 * cachedWheelPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class Suspension: MonoBehaviour {

	public int myId = 0;

	public GameObject suspensionShaft;
	public float suspensionShaftScale = 1.0f;
	/// <summary>
	/// Divides the smoothed travel before it is cached for the shaft and skid trail; it stays 1, so
	/// cachedWheelPosition equals averagetravel.
	/// </summary>
	private float worldScaleAdjustment = 1.0f;

	//These values are like dummy values for setting up the suspensions.
	public float susWeight = 1.0f;
	public float springVal = 10000.0f;
	private float lastSpringVal = 4444.0f;
	public float dampVal = 10.0f;
	/* Thsi is the actual visual object that will be a child of this and we will
	 * maintain its transform. So, we need to know:
	 * - The dist from the ground (can be calculated during the MotorInstance.
	 * tick function.)
	 * - The speed at which the wheel is rotating.
	 */
	public GameObject vanityObject;
	public GameObject susBar;
	public float susBarMultiplier = 0.2f;
	public float susBarMinAngle = -8.0f;
	public float susBarMaxAngle = -60.0f;
	private Vector3 vanityStartPosition;
	// We need this info as a deynamic thing. We need a running rotation value
	// That goes up and loops around when it hits 360 degrees.
	private float totalRotation = 0.0f;
	/* Similarly for the other members of this class.
	 * - The actual suspension travel.
	 * - The other components that interact with this.
	 * */
	//This is the other dummy collider we're using for front wheel rotation
	//colliders with will just have a radius that takes it off the ground a
	//bit. Remember Unity interpolates the RPM values when they are out so
	//we'll have to track RPM ourselves and feed it in.
	public float wheelRadius = 0.4f;
	public float fakeRadius = 0.4f;
	public float maxTravel = 1.3f;
	public float maxFakeTravel = 0.5f;

	public bool grounded = false;
	public bool grounded2 = false;
	
	public List<WheelCollider> colliderArray;
	/// <summary>
	/// getTravelValues writes one entry per probe by index, so this list needs at least as many
	/// entries as colliderArray has; 66 marks a probe that found no ground.
	/// </summary>
	public List<float> travelValues = new List<float>{0.0f, 0.0f, 0.0f, 0.0f, 0.0f};
	public float slipValue;
	public float shortestTravel;
	/// <summary>
	/// Selects the probe that rpm, motor torque and brake torque are read from.
	/// </summary>
	public int shortestTravelIndex;
	public float adjustedTravel;
	//This stream holds all our intermediary values for travel, and whenever we
	//add a new value, we remove an old one to maintain consistent size. This is
	//for smoothing the results when we calculate average travel. This is so
	//when we travel over seams in a bridge or other road element, the small
	//amount of travel from jumping the gap is ignored in place of more physically
	//accurate values that will be seen as persisting longer term from the suspension.
	public List<float> travelStream = new List<float>{0, 0, 0} ;
	public bool flipDecorativeWheel = false;
	/// <summary>
	/// Points at whichever instance ran init last.
	/// </summary>
	public static Suspension debugItem;
	public TrailRenderer skidz;
	//maintain this so we can set it false when we need to extend a long skid
	public bool beenGrounded = false;
	public Vector3 lastHitPoint = Vector3.zero;
	public Vector3 lastHitNormal = Vector3.zero;

	private bool mGrounded;
	private float mSteerAngle;
	private float averagetravel;
	public bool tOnce = false;
	private bool skiddingOn = false;
	/// <summary>
	/// Counts down ticks after a skid ends; -1 means no countdown is running.
	/// </summary>
	private int skidStopCunt = -1;
	private float cachedWheelPosition; //Riding height

	public void Start () {
	}
	
	public void Awake () {
		// vanityObject must already be assigned here, since init reads its local position.
		init(wheelRadius, vanityObject);
	}
	
	/* Basically this provides the thing with what it needs to get going!
	 */
	public void init (float _inRadius, GameObject _vanityObject) {
		vanityObject = _vanityObject;
		wheelRadius = _inRadius * 1.0f;
		vanityStartPosition = vanityObject.transform.localPosition;
		debugItem = this;
		lastSpringVal = springVal;
	}

	/* suspensionBubble, the name comes from the numerous discussions about wheel suspension
	 * being designed as a sort of bubble that surrounds the wheel. In our cases we sort of
	 * combine the two worlds of a trailing wheel and a fixed wheel by tracking the travel itself 
	 * with a bubble but making the wheel itself still a physical object that is NOT firxed to the 
	 * body of the car in terms of rotation.
	 */
	public void susBubble(int index, float xShift, float yShift) {
		//helper function to make mid loop instantiation easier
		if(colliderArray == null) {
			colliderArray = new List<WheelCollider>();
		}
		WheelCollider bubble = new GameObject("sub"+index).AddComponent<WheelCollider>();
		bubble.transform.parent = transform;
		// yShift sets the probe's height and xShift its offset along local z, so the probes form a
		// row fore and aft of the wheel centre.
		bubble.transform.localPosition = (Vector3.zero) + new Vector3(0, yShift, xShift);
		bubble.transform.localEulerAngles = new Vector3(0,0,0);
		bubble.gameObject.layer = gameObject.layer;
		bubble.suspensionSpring = new JointSpring{spring=springVal, damper = dampVal};
		bubble.radius = fakeRadius; 
		bubble.suspensionDistance = maxTravel;
		bubble.mass = susWeight;
		colliderArray.Add(bubble);
	}

	//Just extracting this to its own function to organise it a bit better.
	public void getTravelValues () {
		adjustedTravel = maxFakeTravel;
		if(colliderArray != null) {
			//Get travel values and find the shortest and therefore biggests travel
			shortestTravel = 1000.0f;
			// Defaults to the middle probe, for example index 2 of 5, so the getters still read a
			// real probe when none touches the ground.
			shortestTravelIndex = Mathf.FloorToInt(colliderArray.Count*0.5f);
			WheelHit whit;
			whit = new WheelHit();
			bool grounded = false;
			//Iterate over all the colliders
			for(int i=0; i<colliderArray.Count; i++) {
				//Initialise this to a placeholder
				float tempTravel = 66.0f;
				//See if this one hit anything, if it did, get the data.
				if(colliderArray[i].GetGroundHit(out whit)) {
					grounded = true;
					tempTravel = (colliderArray[i].transform.position - whit.point).magnitude;
					// Travel is measured along this object's up axis, so a probe 0.9 above its hit
					// point gives 0.9 even when the hit lies off to one side.
					tempTravel = Vector3.Dot(colliderArray[i].transform.position - whit.point, transform.up);
					//Then check against the shortest travel recorded, and replace if necessary. 
					if(tempTravel < shortestTravel) {
						shortestTravel = tempTravel;
						shortestTravelIndex = i;
						slipValue = whit.sidewaysSlip;
					}
					// The hit point and normal come from the last grounded probe in loop order,
					// which need not be the shortest.
					lastHitPoint = whit.point;
					lastHitNormal = whit.normal;
				}
				//We need to remove the convenience of max that was there before as an attempt to fix a bug.  
				travelValues[i] = tempTravel;
			}
			if(!grounded) {
				shortestTravelIndex = Mathf.FloorToInt(colliderArray.Count*0.5f);
				shortestTravel = maxFakeTravel;
			}
			//Now do some processing, we're going to say this is where the ground is, 
			//so now lets take away the offset of dummy radius so we render nicely above the floor and crap.
			adjustedTravel = shortestTravel - wheelRadius;
			mGrounded = grounded;
		}
	}
	//GetSuspension Stuff
	public bool getGrounded() {
		return mGrounded;
	}
	//Let's calculate steer angles!
	public void setSteerAngle(float inVal) {
		mSteerAngle = inVal;
	}
	public float getSteerAngle() {
		return mSteerAngle;
	}
	public float getSidewaysSlip () {
		return slipValue;
	}
	//This probably could be done better, but we want to apply the motor torque to every wheel, regardless of which ones are grounded.
	//Is this the right way to do this? probably not.
	public void setMotorTorque (float inVal) {
		if(colliderArray != null) {
			for(int i=0; i<colliderArray.Count; i++) {
				// Every probe gets the same torque, so the getters below return this value
				// whichever probe shortestTravelIndex names.
				colliderArray[i].motorTorque = inVal;
			}
		}
	}
	//Getters for horsepower and such
	public float getRPM() {
		if(colliderArray != null) {
			// Reads rpm from the probe chosen by the last getTravelValues pass.
			return colliderArray[shortestTravelIndex].rpm; 
		}
		return 0;
	}
	public float getMotorTorque() {
		if(colliderArray != null) {
			return colliderArray[shortestTravelIndex].motorTorque; 
		}
		return 0;
	}
	//Setting brake torque fo reals.
	public void setBrakeTorque (float inVal) {
		if(colliderArray != null) {
			for(int i=0; i<colliderArray.Count; i++) {
				colliderArray[i].brakeTorque = inVal;
			}
		}
	}
	public float getBrakeTorque() {
		if(colliderArray != null) {
			return colliderArray[shortestTravelIndex].brakeTorque; 
		}
		return 0;
	}
	//And what about getting travel values goddamn!?
	public float getTravel() {
		return adjustedTravel;
	}
	public float getTravelAverage() {
		return averagetravel;
	}
	public void setSidewaysStiffness (float inVal, bool front) {
		if(colliderArray != null) {
		}
	}
	
	public void tick () {
		// Expects colliderArray already filled by susBubble; the spring of probe 0 is taken as the
		// wheel's spring value.
		springVal = colliderArray[0].suspensionSpring.spring;
			foreach(WheelCollider bubble in colliderArray) {
				// Each probe's spring, travel, force point and friction curves are read and
				// assigned back with the same values.
				bubble.suspensionSpring = new JointSpring {
					spring = bubble.suspensionSpring.spring,
					damper = bubble.suspensionSpring.damper,
					targetPosition = bubble.suspensionSpring.targetPosition
				};
				bubble.suspensionDistance = bubble.suspensionDistance;
				bubble.forceAppPointDistance = bubble.forceAppPointDistance;
				WheelFrictionCurve wfc = bubble.forwardFriction;
				bubble.forwardFriction = wfc;
				WheelFrictionCurve wfc2 = bubble.sidewaysFriction;
				bubble.sidewaysFriction = wfc2;
			}
		lastSpringVal = springVal;
		
		// The probe scan runs only on every other tick; on the others adjustedTravel keeps its
		// previous value.
		if(!tOnce) {
 			getTravelValues();
		}
		tOnce = !tOnce;
		// Steering turns this object about its up axis and also sets every probe's steerAngle.
		gameObject.transform.localEulerAngles = new Vector3(0,mSteerAngle,0);
		foreach(WheelCollider bubbie in colliderArray) {
			bubbie.steerAngle = mSteerAngle;
		}
		
		if(vanityObject != null) {
			// Dropping the oldest sample before adding the new one keeps the stream at its fixed
			// length of three.
			travelStream.RemoveAt(0);
			travelStream.Add(adjustedTravel);
			float val = 0;
			for(int ii=0; ii<travelStream.Count; ii++) {
				val += travelStream[ii];
			}
			val = val/travelStream.Count;
			averagetravel = val;
			cachedWheelPosition = val/worldScaleAdjustment;

			float inVal = adjustedTravel*-1.0f;
			// The visible wheel sits adjustedTravel below this object, so 0.5 of travel puts it at
			// local y -0.5; this uses the unsmoothed value.
			vanityObject.transform.localPosition = Vector3.up*(inVal); 
			if(skidz != null) {
				float fabSlip = Mathf.Abs(getSidewaysSlip());
				// A skid starts above 1.5 absolute sideways slip and ends only below 0.55, so slip
				// that hovers near one threshold does not make the trail flicker.
				if(skiddingOn) { 
					if(fabSlip < 0.55) {
						skiddingOn = false;
						// After a skid ends, the trail stays enabled for the 30-tick countdown;
						// when the count reaches 10 the trail time drops from 2 to 0.1 seconds, so
						// the tail fades quickly.
						skidStopCunt = 30;
					}
				} else { 
					if(fabSlip > 1.5f) {
						skiddingOn = true;
						skidStopCunt = -1;
						skidz.time = 2.0f;
					}
				}
				if(skidStopCunt > -1) {
					skidStopCunt--;
					if(skidStopCunt == 10) {
						skidz.time = 0.1f;
					}
				}
				bool delocate = false;
				if(!getGrounded() || !skiddingOn) {
					delocate = true;
				}
				// This runs while skidding or once the countdown has finished, and during the
				// countdown the trail is left where it was. When attached, the trail sits 0.4
				// below the smoothed travel under this object.
				if((skiddingOn) || (!skiddingOn && skidStopCunt == -1)) {
					if(!delocate) {
						skidz.transform.parent = transform;
						skidz.transform.localPosition = Vector3.zero - new Vector3(0, ( val / worldScaleAdjustment ) + 0.4f, 0);
						skidz.enabled = true;
					} else {
						skidz.transform.parent = null;
						// With no parent, localPosition is a world position, so the trail is
						// parked 100 units below the wheel.
						skidz.transform.localPosition = transform.position + new Vector3(0, -100, 0);
						skidz.enabled = false;
					}
				}
				// This final assignment decides enabled, overriding the values set in the two
				// branches above; a skid off the ground leaves the parked trail off.
				skidz.enabled = (skiddingOn && !delocate) || skidStopCunt > -1;
			}
		}
		if(vanityObject != null) {
			float parentSpeed = colliderArray[shortestTravelIndex].rpm;
			// rpm times 6 gives degrees per second (360 / 60), so 100 rpm over a 0.02 s step adds
			// 12 degrees.
			float totalRotationThisUpdate = parentSpeed*6.0f*Time.deltaTime;
			totalRotation += totalRotationThisUpdate;
			vanityObject.transform.localEulerAngles = new Vector3(totalRotation, 0, 0);
			if(flipDecorativeWheel) {
				// Flipped wheels are turned 180 degrees about y and spun by the negated angle.
				vanityObject.transform.localEulerAngles = new Vector3(-totalRotation, 180, 0);
			}
		}
	}

	//May need to break this out into a different ticker thing because it needs to happen after the fork ticks.
	public void lateTick(GameObject forkObject) {
		if(susBar) {
			susBar.transform.LookAt( forkObject.transform);
			// After aiming at the fork, the bar gains the wheel's accumulated rotation about its
			// local z, negated for flipped wheels.
			susBar.transform.localEulerAngles += new Vector3(0,0, !flipDecorativeWheel ? totalRotation : -totalRotation);
		}
		if(suspensionShaft) {
			float priorX = suspensionShaft.transform.localPosition.x;
			// The shaft keeps its local x, drops by the smoothed travel and has its z reset to 0.
			float ry = -cachedWheelPosition;
			float priorZ = 0;

			suspensionShaft.transform.localPosition = new Vector3(priorX, ry, priorZ);

			float priorPos = 0.8f;
			float wPos = cachedWheelPosition;
			float pureOffset = 1.04f;
			// The scale grows with travel: a cached travel of 0.24 gives (0.8 + 0.24) / 1.04 = 1,
			// which is then multiplied by suspensionShaftScale.
			float denom = (priorPos + cachedWheelPosition)/pureOffset;
			denom *= suspensionShaftScale;

			suspensionShaft.transform.localScale = new Vector3(1.0f, 
				denom, 
				1);
		}
	}

	public void FixedUpdate() {
	}

}
