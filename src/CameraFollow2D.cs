/*
 * Drives one camera that follows and faces a target: in menu mode it eases toward a position
 * target, and in play it chases behind the target at a set angle and distance. It also handles a
 * fixed-mount override, a floor height and a wind particle effect aimed relative to the view.
 * LateUpdate picks the path each frame: oldUpdate in menu mode, otherwise doChase for position,
 * then checkOrbit and doTracking for rotation. The static helpers act on the self instance set in
 * Start, and most of them skip their work when self is null. Mouse drags in a screen band add an
 * orbit offset to the chase angle.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFollow2D : MonoBase
{
	public Behaviour[] screenieComponents;

	public Behaviour[] behaviours;

	public Transform camPosFixed;

	public Transform camLookTarget;

	public Transform camPosTarget;

	/// <summary>
	/// Start logs an error when this is already set, then overwrites it with the newer instance
	/// anyway.
	/// </summary>
	public static CameraFollow2D self;

	public static bool doFixedCam = false;

	public static Vector3 startPos;

	public static Vector3 startAngle;

	/// <summary>
	/// Degrees added to the chase angle in doChase, accumulated from drags in checkOrbit.
	/// </summary>
	public static float orbitOffset = 0f;

	/// <summary>
	/// Seconds left before doChase clears orbitOffset (if autoResetCam); each counted drag sets it
	/// back to 3.4.
	/// </summary>
	public static float orbitAutoResetCountdown = 0f;

	public static bool autoResetCam = true;

	private static float targX;

	private static float targY;

	private static float targZ;

	private static float followX;

	private static float followY;

	private static float followZ;

	public static float chaseDistance = 3f;

	public static float camChaseHeight = 0f;

	public static float tunnelOffset = 0f;

	public GameObject windEmitter;

	public GameObject rainEmitter;

	public ParticleAnimator m_particleAnimator;

	public ParticleEmitter m_particleEmitter;

	public ParticleRenderer m_particleRenderer;

	private float lerpYaw;

	private float lerpPitch;

	private bool mouseDown;

	private bool lastMouseDown;

	private float lastX;

	[HideInInspector]
	public bool menumode = true;

	public static bool inCinematic = false;

	public static Vector3 heavyReturnPoint = Vector3.zero;

	public static Vector3 lastKnownTargPos = Vector3.zero;

	public float m_windDistance = 2f;

	private int drag_lifted_countdown = -1;

	public static void disableEffects()
	{
		foreach (Behaviour behaviour in self.behaviours)
		{
			behaviour.enabled = false;
		}
	}

	public static void cleanup()
	{
		inCinematic = false;
	}

	/// <summary>
	/// Needs a look target, plus either active play with the motorcycle ready or the vehicle select
	/// showing.
	/// </summary>
	public bool isTracking()
	{
		if (camLookTarget != null)
		{
			if (LevelManager.playing && Motorcycle_Controller.goodToGo)
			{
				return true;
			}
			if (Moo_VSelect.isShowing)
			{
				return true;
			}
		}
		return false;
	}

	public bool isFollowing()
	{
		if (!Motorcycle_Controller.goodToGo)
		{
			return Moo_VSelect.isShowing;
		}
		return true;
	}

	private void Start()
	{
		// Kept for gotoIntroPosition, which restores this pose in menu mode.
		startPos = transform.position;
		startAngle = transform.localEulerAngles;
		if (self != null)
		{
			Debug.LogError("Don't dupe CameraFollow2D - " + name);
		}
		self = this;
	}

	private void LateUpdate()
	{
		if (menumode)
		{
			oldUpdate();
			return;
		}
		if (isFollowing())
		{
			doChase();
		}
		if (isTracking())
		{
			checkOrbit();
			doTracking();
		}
		// Runs after chase and tracking, so when the Motorcycle-tagged mount applies it overrides
		// both for this frame.
		if (camPosFixed != null && LevelManager.playing && !inCinematic && !Instructor.isBusy && camPosFixed.tag == "Motorcycle" && doFixedCam && camPosFixed != null && LevelManager.playing && camPosFixed.tag == "Motorcycle")
		{
			transform.position = camPosFixed.transform.position;
			transform.rotation = camPosFixed.transform.rotation;
		}
		// Applied after every other path, so the camera never ends a frame below 0.8.
		if (transform.position.y < 0.8f)
		{
			transform.position = new Vector3(transform.position.x, 0.8f, transform.position.z);
		}
		if (AirportManager.currentWindPoint != null)
		{
			doWindPoint();
		}
	}

	public void doWindPoint()
	{
		if (camLookTarget != null && AirportManager.currentWindPoint != null)
		{
			windEmitter.transform.forward = AirportManager.currentWindPoint.transform.forward;
			float sizeGrow = Bezier.fixAngle(windEmitter.transform.eulerAngles.y - transform.eulerAngles.y);
			// A wrapped angle of 0 gives 180*0.041222-0.4444 ≈ 6.98 and 180 gives -0.4444, so
			// particles grow most when wind runs along the view.
			sizeGrow = (180f - Mathf.Abs(sizeGrow)) * 0.041222f;
			sizeGrow -= 0.4444f;
			m_particleAnimator.sizeGrow = sizeGrow;
			// The emitter sits behind the look target along the wind by sizeGrow*1.248, so a
			// negative sizeGrow puts it ahead.
			windEmitter.transform.position = camLookTarget.transform.position + windEmitter.transform.forward * sizeGrow * 1.248f * -1f;
			float windStrength = AirportManager.currentWindPoint.transform.localScale.x;
			// Strength comes from the wind point's x scale, capped at 1, so particle speed tops
			// out at 8.4*2.4 = 20.16.
			if (windStrength > 1f)
			{
				windStrength = 1f;
			}
			m_particleEmitter.worldVelocity = windEmitter.transform.forward * windStrength * 8.4f * 2.4f;
		}
	}

	public void oldUpdate()
	{
		if (camLookTarget && camPosTarget && LevelManager.playing)
		{
			// Each frame closes deltaTime*3.6 of the gap, e.g. about 6% of the remaining distance
			// at 60 fps.
			float followRate = Time.deltaTime * 3.6f;
			targX = camPosTarget.transform.position.x;
			targY = camPosTarget.transform.position.y;
			targZ = camPosTarget.transform.position.z;
			followX += (targX - followX) * followRate;
			followY += (targY - followY) * followRate;
			followZ += (targZ - followZ) * followRate;
			if (followY < -7f)
			{
				followY = -7f;
			}
			if (targY < -7f)
			{
				targY = -7f;
			}
			transform.position = new Vector3(followX, followY, followZ);
			transform.LookAt(camLookTarget);
		}
	}

	public void checkOrbit()
	{
		mouseDown = Input.GetMouseButton(0);
		// Only presses between 50% and 65% of screen height count; elsewhere the button is treated
		// as up.
		if (Input.mousePosition.y < Screen.height * 0.5f || Input.mousePosition.y > Screen.height * 0.65f)
		{
			mouseDown = false;
		}
		// After a counted drag the countdown starts at 4 and drops each released frame, so
		// releasing right after a drag keeps the orbit, while a release once it is back at -1
		// clears it.
		if (!mouseDown && drag_lifted_countdown > -1)
		{
			drag_lifted_countdown--;
		}
		if (!mouseDown && lastMouseDown && drag_lifted_countdown == -1)
		{
			orbitOffset = 0f;
		}
		if (mouseDown && lastMouseDown)
		{
			float dragX = Input.mousePosition.x - lastX;
			// Moves of 4 pixels or less per frame are ignored; a 10 px move right subtracts 5
			// degrees.
			if (Mathf.Abs(dragX) > 4f)
			{
				orbitOffset += dragX * -0.5f;
				orbitAutoResetCountdown = 3.4f;
				drag_lifted_countdown = 4;
			}
		}
		if (mouseDown)
		{
			lastX = Input.mousePosition.x;
		}
		lastMouseDown = mouseDown;
	}

	public void doTracking()
	{
		if (!Instructor.isBusy)
		{
			Vector3 offset = transform.position - camLookTarget.position;
			// A camera on the target's -z side gives atan2 = -90, then 90 - 90 = 0, a yaw facing
			// +z toward the target.
			float yaw = Mathf.Atan2(offset.z, offset.x) * 57.29578f * -1f - 90f;
			float pitch = Mathf.Atan2(offset.y, offset.magnitude) * 180f / (float)Math.PI;
			// Shifting by 360 keeps yaw within 180 of lerpYaw, so the easing turns the short way
			// round.
			if (yaw - lerpYaw > 180f)
			{
				yaw -= 360f;
			}
			if (yaw - lerpYaw < -180f)
			{
				yaw += 360f;
			}
			lerpYaw += (yaw - lerpYaw) * Time.deltaTime * 0.1248f;
			lerpPitch += (pitch - lerpPitch) * Time.deltaTime * 2f;
			lerpYaw = yaw;
			transform.localEulerAngles = new Vector3(lerpPitch, lerpYaw, 0f);
		}
	}

	/// <summary>
	/// Called on every doChase, so the static chaseDistance is rewritten each frame.
	/// </summary>
	private float overrideChaseDistance()
	{
		if (!LevelManager.playing)
		{
			return 3f;
		}
		return Motorcycle_Controller.self.chaseOverride;
	}

	public void doChase(bool instant = false)
	{
		if (camLookTarget != null)
		{
			if (orbitAutoResetCountdown > 0f)
			{
				orbitAutoResetCountdown -= Time.deltaTime;
				if (orbitAutoResetCountdown <= 0f)
				{
					if (autoResetCam)
					{
						orbitOffset = 0f;
					}
					orbitAutoResetCountdown = 0f;
				}
			}
			Vector3 targetPos = camPosTarget.transform.position;
			// While missileCameraTime is positive the anchor moves 15 units to the target's right,
			// as in instantUpdate.
			if (Game_Missile.missileCameraTime > 0f)
			{
				targetPos += camPosTarget.transform.right * 15f;
			}
			if (instant)
			{
				transform.position = targetPos;
				return;
			}
			float orbit = orbitOffset;
			// Orbit is ignored while the instructor is busy or another camera index is active.
			if (Instructor.isBusy || ControlHandler.camIndex != 0)
			{
				orbit = 0f;
			}
			// A heading of 0 gives -90 degrees, so the offset is (0, height, -distance), behind a
			// target facing +z.
			float angle = -camPosTarget.transform.eulerAngles.y - 90f + orbit;
			float degToRad = (float)Math.PI / 180f;
			float distanceScale = 1f;
			chaseDistance = overrideChaseDistance();
			Vector3 offset = new Vector3(Mathf.Cos(angle * degToRad) * chaseDistance * distanceScale, camChaseHeight + tunnelOffset, Mathf.Sin(angle * degToRad) * chaseDistance * distanceScale);
			// With the vehicle select showing, the camera heads for the position target itself.
			if (Moo_VSelect.isShowing)
			{
				offset = Vector3.zero;
			}
			Vector3 chaseSpot = targetPos + offset;
			lastKnownTargPos = chaseSpot;
			// The camera is lifted by heavyReturnHeight until its squared horizontal distance to
			// the chase spot or return point drops below heavyReturnRaidus, or the chase spot
			// drifts over 2 units from the return point. The return ends only after at least one
			// lifted frame.
			if (DeleteTestStuff.current && DeleteTestStuff.current.doingHeavyReturn && !Instructor.isBusy)
			{
				Vector3 toChaseSpot = chaseSpot - transform.position;
				toChaseSpot.y = 0f;
				float nearestSqrDistance = toChaseSpot.sqrMagnitude;
				Vector3 toReturnPoint = heavyReturnPoint - transform.position;
				toReturnPoint.y = 0f;
				float returnSqrDistance = toReturnPoint.sqrMagnitude;
				float driftFromReturnPoint = (chaseSpot - heavyReturnPoint).magnitude;
				nearestSqrDistance = Mathf.Min(nearestSqrDistance, returnSqrDistance);
				if (nearestSqrDistance < DeleteTestStuff.current.heavyReturnRaidus || driftFromReturnPoint > 2f)
				{
					if (DeleteTestStuff.current.backWithinHeavyReturnDistance)
					{
						DeleteTestStuff.current.doingHeavyReturn = false;
					}
				}
				else
				{
					chaseSpot += Vector3.up * DeleteTestStuff.current.heavyReturnHeight;
					DeleteTestStuff.current.backWithinHeavyReturnDistance = true;
				}
			}
			// Eases by 3.5*deltaTime of the gap per frame, frame-rate scaled like oldUpdate.
			transform.position += (chaseSpot - transform.position) * 3.5f * Time.deltaTime;
		}
	}

	public static void updatePositions(Transform inLookTarg, Transform inPosTarg, bool doInstantUpdateAndInvokeCinematic = true, Transform inPosFixed = null)
	{
		// Cinematic calls are dropped entirely when tutorial bits are hidden; plain target swaps
		// still go through.
		if (doInstantUpdateAndInvokeCinematic && !LevelManager.showTutorialBits)
		{
			return;
		}
		if (self != null)
		{
			self.camLookTarget = inLookTarg;
			self.camPosTarget = inPosTarg;
			if (inPosFixed != null)
			{
				self.camPosFixed = inPosFixed;
			}
			if (doInstantUpdateAndInvokeCinematic)
			{
				// inCinematic stays set until cleanup, which blocks the fixed-mount override
				// meanwhile.
				inCinematic = true;
				DeleteTestStuff.current.doingHeavyReturn = false;
				DeleteTestStuff.current.backWithinHeavyReturnDistance = false;
				instantUpdate();
			}
		}
	}

	public static void doHeavyReturn()
	{
		if (DeleteTestStuff.current.heavyReturn && LevelManager.showTutorialBits)
		{
			DeleteTestStuff.current.doingHeavyReturn = true;
			DeleteTestStuff.current.backWithinHeavyReturnDistance = false;
			// Uses the last chase spot doChase stored, so it reflects the previous frame's chase.
			heavyReturnPoint = lastKnownTargPos;
		}
	}

	public static void instantUpdate(bool getOutOfThePlanesArse = false)
	{
		if (self != null)
		{
			if (self.camPosTarget != null)
			{
				self.transform.position = self.camPosTarget.transform.position;
				if (Game_Missile.missileCameraTime > 0f)
				{
					self.transform.position += self.camPosTarget.transform.right * 15f;
				}
			}
			if (self.camLookTarget != null)
			{
				self.transform.LookAt(self.camLookTarget.transform);
			}
			// Then places the camera 30 units behind the look target along its forward axis,
			// keeping the earlier LookAt rotation.
			if (getOutOfThePlanesArse)
			{
				self.transform.position = self.camLookTarget.transform.position + self.camLookTarget.transform.forward * -30f;
			}
		}
	}

	public static void enableWind(bool inVal = true)
	{
		if (self != null)
		{
			self.windEmitter.gameObject.SetActive(inVal);
		}
	}

	public static void disableWind()
	{
		if (self != null)
		{
			enableWind(inVal: false);
		}
	}

	public static void enableRain(bool inVal = true)
	{
		if (self)
		{
		}
	}

	public static void disableRain()
	{
		if (self != null)
		{
			enableRain(inVal: false);
		}
	}

	public static void gotoIntroPosition()
	{
		if (self != null && self.menumode)
		{
			// Resets the follow values to the start pose too, so oldUpdate eases from here rather
			// than from a stale spot.
			self.gameObject.transform.position = new Vector3(startPos.x, startPos.y, startPos.z);
			self.gameObject.transform.localEulerAngles = startAngle;
			enableWind(inVal: false);
			enableRain(inVal: false);
			targX = startPos.x;
			targY = startPos.y;
			targZ = startPos.z;
			followX = targX;
			followY = targY;
			followZ = targZ;
			tunnelOffset = 0f;
		}
	}
}
