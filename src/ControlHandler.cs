/*
 * Turns touch buttons, keyboard and gamepad axes, on-screen joysticks and device tilt into static
 * flags and amounts that other code reads each frame. Update clears every flag at the start of the
 * frame and then sets it again from each source, so the values describe only the current frame.
 * Update then applies the deadzones, the gear direction and the flight-state gating. The static
 * show, hide, gear, tilt and camera methods act through self, which is set in Start, and they do
 * nothing while self is null. Gear, tilt and camera switches are polled in Update; tilt is also
 * saved to PlayerPrefs.
 */
using UnityEngine;

public class ControlHandler : MonoBehaviour 
{
	public static bool controlSchemeWasChosen = false;
	
	public static ControlHandler self;
	/// <summary>
	/// Touch areas for the digital scheme, tested with HitTest when Persistent.analogue is off.
	/// </summary>
	public GUITexture btnUp;
	public GUITexture btnDown;
	public GUITexture btnLeft;
	public GUITexture btnRight;
	
	public GUITexture btnThrottle;
	public GUITexture btnBrake;
	
	public MooButton btnExit;
	public MooJoystick shakeStick;
	public UIJoystick joystick;
	public UIJoystick throttleStick;
	
	public static bool upDown = false;
	public static bool downDown = false;
	public static bool leftDown = false;
	public static bool rightDown = false;
	
	public static bool throttleDown = false;
	public static bool brakeDown = false;
	
	public MooClick btnOtherBrake;
	public GameObject btnOtherOver;

	/// <summary>
	/// specialBrake and lastSpecialBrake are compared across frames so the click sound plays only
	/// when the special brake is first pressed.
	/// </summary>
	private static bool specialBrake = false;
	private static bool lastSpecialBrake = false;
	private static bool lastOnWater = false;

	public static bool rotLeftDown = false;
	public static bool rotRightDown = false;

	public static float vertAmount;
	public static float horzAmount;
	public static float throttleAmount;
	public static float osPlaneAmount;
	public static float osPlaneTarg;

	public MooClick btnRotRight;
	public MooClick btnRotLeft;
	public MooClick btnRotRight2;
	public MooClick btnRotLeft2;
	
	public MooClick switch_gear_rev;
	public MooClick switch_gear_forward;

	public static bool tilt_enabled = false;
	public static bool osplane_enabled = false;

	public MooClick switch_tilt_on;
	public MooClick switch_tilt_off;
	
	public MooClick switch_plane_on;
	public MooClick switch_plane_off;

	public MooClick camButton;
	public MooSubText camText;
	public MooClick btn_fire;
	
	public GameObject controlDialogue;

	public static int camIndex = 0;
	private static int camAngleIndex = 0;

	public static int frameCount = 0;

	private static bool last_fDown = false;

	void Start()
	{
		self = this;
	}

	public static bool gear_forwards = true;

	public static void hideBottomControls()
	{
		hideControls(true);
	}

	/// <summary>
	/// Disables the joystick and sprite components instead of the GameObject, so the hierarchy
	/// stays active.
	/// </summary>
	public static void subSet(UIJoystick j, bool inActive)
	{
		if (j != null)
		{
			subSet(j.gameObject, inActive);
		}
		else
		{
			Debug.Log("ControlHandler:: Attempted subSet on null object");
		}
	}

	public static void subSet(GameObject go, bool inActive)
	{
		if (go != null)
		{
			UIJoystick j = go.GetComponent<UIJoystick>();
			if (j != null)
			{
				j.enabled = inActive;
			}
			UISprite s = go.GetComponent<UISprite>();
			if (s != null)
			{
				s.enabled = inActive;
			}
			// Recurses through every child, so nested sprites are switched too.
			foreach(Transform t in go.transform)
			{
				subSet(t.gameObject, inActive);
			}
		}
		else
		{
			Debug.Log("ControlHandler:: Attempted subSet on null object");
		}
	}
	
	public static void hideControls(bool defaultMode = true)
	{
		if (self != null)
		{
			self.btnUp.gameObject.SetActive(false);
			self.btnDown.gameObject.SetActive(false);
			self.btnLeft.gameObject.SetActive(false);
			self.btnRight.gameObject.SetActive(false);
			self.btnThrottle.gameObject.SetActive(false);
			self.btnBrake.gameObject.SetActive(false);

			subSet(self.joystick, false);
			subSet(self.throttleStick, false);
			
			self.btnExit.gameObject.SetActive(false);
			self.switch_gear_rev.gameObject.SetActive(false);
			self.switch_gear_forward.gameObject.SetActive(false);
			self.switch_tilt_on.gameObject.SetActive(false);
			self.switch_tilt_off.gameObject.SetActive(false);
			self.switch_plane_on.gameObject.SetActive(false);
			self.switch_plane_off.gameObject.SetActive(false);
			self.camButton.gameObject.SetActive(false);
			self.btn_fire.gameObject.SetActive(false);
			
			self.btnRotLeft.gameObject.SetActive(false);
			self.btnRotRight.gameObject.SetActive(false);
			self.btnRotLeft2.gameObject.SetActive(false);
			self.btnRotRight2.gameObject.SetActive(false);

			self.btnOtherBrake.gameObject.SetActive(false);
			self.btnOtherOver.gameObject.SetActive(false);
			
			// In default mode, instructor text and the control dialogue are cleared as well.
			if (defaultMode)
			{
				Instructor.hideAll();
				hideControlDialogue();
			}
		}
	}
	
	public static void showControlDialogue()
	{
	}
	
	public static void hideControlDialogue()
	{
	}

	public static void showControls(bool defaultMode = true)
	{
		if (self != null)
		{
			// Analogue mode shows the sticks, hiding the steering stick while tilt steers; the
			// rotate buttons appear only when not driving.
			if (Persistent.analogue)
			{
				subSet(self.joystick, !tilt_enabled);
				subSet(self.throttleStick, true);

				bool driveOnly = isDriving();

				self.btnRotLeft.gameObject.SetActive(true && !driveOnly);
				self.btnRotRight.gameObject.SetActive(true && !driveOnly);
				
				self.btnOtherBrake.gameObject.SetActive(false);
				self.btnOtherOver.gameObject.SetActive(false);
			}
			else
			{
				self.btnUp.gameObject.SetActive(true);
				self.btnDown.gameObject.SetActive(true);
				self.btnLeft.gameObject.SetActive(true);
				self.btnRight.gameObject.SetActive(true);
				self.btnThrottle.gameObject.SetActive(true);
				self.btnBrake.gameObject.SetActive(true);
			}
			self.btnExit.gameObject.SetActive(true);
			self.camButton.gameObject.SetActive(true);
			// The fire button appears only in a missile level after its fire message has been
			// shown.
			if (DeleteTestStuff.current != null && DeleteTestStuff.current.isMissile && Game_Missile.didShowFireMessage)
			{
				self.btn_fire.gameObject.SetActive(true);
			}
			
			// Default mode resets to forward gear and zeroes the plane blend; otherwise the
			// current gear and tilt are kept.
			if (defaultMode)
			{
				setForward(true);
				setTilt(tilt_enabled, true);
				osPlaneAmount = 0f;
				osPlaneTarg = 0f;
			}
			else
			{
				setTilt(tilt_enabled, false);
				
				setForward(gear_forwards);
			}
		}
	}

	private void setCamText(int inIndex = 0)
	{
		// With the modulo, camIndex alternates between 0 and 1; the label and fixed-camera flag
		// follow it, and orbitOffset is camAngleIndex times 90 degrees.
		camIndex = (inIndex) % 2;

		if (camIndex == 0)
		{
			camAngleIndex = 0;
			CameraFollow2D.doFixedCam = false;
		}
		if (camIndex == 1)
		{
			camAngleIndex = 0;
			CameraFollow2D.doFixedCam = true;
		}
		if (camIndex == 2)
		{
			camAngleIndex = 1;
			CameraFollow2D.doFixedCam = false;
		}
		if (camIndex == 3)
		{
			camAngleIndex = 2;
			CameraFollow2D.doFixedCam = false;
		}
		if (camIndex == 4)
		{
			camAngleIndex = 3;
			CameraFollow2D.doFixedCam = false;
		}

		switch(camIndex)
		{
		case 1:
			camText.text = "Camera:\nPilot";
			break;
		case 2:
			camText.text = "Camera:\nRight";
			break;
		case 3:
			camText.text = "Camera:\nFront";
			break;
		case 4:
			camText.text = "Camera:\nLeft";
			break;
		default:
			camText.text = "Camera:\nRear";
			break;
		}
		
		CameraFollow2D.orbitOffset = camAngleIndex * 90;

		CameraFollow2D.instantUpdate();
	}

	/// <summary>
	/// Every flag and amount starts false or zero, so input held in a previous frame is not carried
	/// over.
	/// </summary>
	void Update()
	{
		upDown = false;
		downDown = false;
		leftDown = false;
		rightDown = false;
		throttleDown = false;
		brakeDown = false;
		specialBrake = false;
		
		rotLeftDown = false;
		rotRightDown = false;
		
		vertAmount = 0f;
		horzAmount = 0f;
		throttleAmount = 0f;

		if (LevelManager.playing && Motorcycle_Controller.self != null)
		{
			if (!Persistent.analogue)
			{
				// Every touch is tested against every button, so several buttons can be held at
				// once.
				foreach(Touch t in Input.touches)
				{		
					if (btnUp.HitTest(t.position)) 
					{
						upDown = true;
					}
					if (btnDown.HitTest(t.position))
					{
						downDown = true;
					}
					if (btnLeft.HitTest(t.position))
					{
						leftDown = true;
					}
					if (btnRight.HitTest(t.position))
					{
						rightDown = true;
					}
					
					if (btnThrottle.HitTest(t.position))
					{
						throttleDown = true;
					}
					if (btnBrake.HitTest(t.position))
					{
						brakeDown = true;
					}
				}
			}
			
			
			if (Input.GetKey(KeyCode.UpArrow) || Input.GetAxisRaw("Vertical") > 0)
			{
				upDown = true;
			}
			if (Input.GetKey(KeyCode.DownArrow) || Input.GetAxisRaw("Vertical") < 0)
			{
				downDown = true;
			}
			if (Input.GetKey(KeyCode.LeftArrow) || Input.GetAxisRaw("Horizontal") < 0)
			{
				leftDown = true;
			}
			if (Input.GetKey(KeyCode.RightArrow) || Input.GetAxisRaw("Horizontal") > 0)
			{
				rightDown = true;
			}
			
			if (Input.GetKey(KeyCode.Q))
			{
				rotLeftDown = true;
			}
			if (Input.GetKey(KeyCode.E))
			{
				rotRightDown = true;
			}
			if (btnRotLeft.anyFingersOver())
			{
				rotLeftDown = true;
			}
			if (btnRotRight.anyFingersOver())
			{
				rotRightDown = true;
			}
			if (btnRotLeft2.anyFingersOver())
			{
				rotLeftDown = true;
			}
			if (btnRotRight2.anyFingersOver())
			{
				rotRightDown = true;
			}
			
			// The alternate brake acts only in the seaplane's start2 or flight state and only
			// while the steering stick is centred, as a brake in forward gear and as throttle in
			// reverse.
			if (btnOtherBrake.anyFingersOver() && !Instructor.isBusy)
			{
				if (Game_Seaplane.gState == Game_Seaplane.gameState.start2 || 
				    Game_Seaplane.gState == Game_Seaplane.gameState.flight)
				{
					if (joystick.posx == 0 && joystick.posy == 0)
					{
						specialBrake = true;
						if (gear_forwards)
						{
							brakeDown = true;
						}
						else
						{
							throttleDown = true;
						}
					}
				}
			}
			
			// On desktop, buttons drive the throttle stick: Jump or a forced tutorial acceleration
			// pushes it up, Fire2 moves it almost down, and Fire1 resets it. With none of them
			// held, pushup(true) is called.
			if (!Persistent.isMobile())
			{
				bool noFinger = false;
				
				if (Input.GetButton("Jump") || Game_Tutorial.forceAccel)
				{
					noFinger = true;
					throttleStick.pushup(false);
				}
				if (Input.GetButton("Fire2"))
				{
					noFinger = true;
					throttleStick.almostDOwn();
				}
				if (Input.GetButton("Fire1"))
				{
					noFinger = true;
					throttleStick.reset();
				}
				if (!noFinger)
				{
					throttleStick.pushup(true);
				}
			}
			

			
			// Digital input gives full strength; brake also sets throttleAmount, since it carries
			// the strength of either pedal.
			if (upDown || downDown)
			{
				vertAmount = 1f;
			}
			if (leftDown || rightDown)
			{
				horzAmount = 1f;
			}
			if (throttleDown)
			{
				throttleAmount = 1f;
			}
			if (brakeDown)
			{
				throttleAmount = 1f;
			}
			

			if (Persistent.analogue)
			{
				// The deadzone is 0.08 on each axis. Stick strength is squared for finer low-end
				// control, e.g. posx 0.5 gives horzAmount 0.25, while posx 0.05 sets nothing.
				float lim = 0.08f;
				
				if (joystick.posx < -lim)
				{
					leftDown = true;
				}
				if (joystick.posx > lim)
				{
					rightDown = true;
				}
				if (joystick.posy < -lim)
				{
					downDown = true;
				}
				if (joystick.posy > lim)
				{
					upDown = true;
				}
				
				if (joystick.posx < -lim)
				{
					horzAmount = Mathf.Pow(Mathf.Abs(joystick.posx), 2);
				}
				if (joystick.posx > lim)
				{
					horzAmount = Mathf.Pow(Mathf.Abs(joystick.posx), 2);
				}
				if (joystick.posy < -lim)
				{
					vertAmount = Mathf.Pow(Mathf.Abs(joystick.posy), 2);
				}
				if (joystick.posy > lim)
				{
					vertAmount = Mathf.Pow(Mathf.Abs(joystick.posy), 2);
				}
				
				float limX = 0.08f;
				float limY = 0.08f;
				

				
				// Tilt replaces the stick values when past the same deadzone, but linearly,
				// without squaring.
				if (tilt_enabled)
				{
					if (TiltQuat.self.xPos < -limX)
					{
						leftDown = true;
					}
					if (TiltQuat.self.xPos > limX)
					{
						rightDown = true;
					}
					if (TiltQuat.self.yPos < -limY)
					{
						downDown = true;
					}
					if (TiltQuat.self.yPos > limY)
					{
						upDown = true;
					}
					
					if (TiltQuat.self.xPos < -limX)
					{
						horzAmount = Mathf.Abs(TiltQuat.self.xPos);
					}
					if (TiltQuat.self.xPos > limX)
					{
						horzAmount = Mathf.Abs(TiltQuat.self.xPos);
					}
					if (TiltQuat.self.yPos < -limY)
					{
						vertAmount = Mathf.Abs(TiltQuat.self.yPos);
					}
					if (TiltQuat.self.yPos > limY)
					{
						vertAmount = Mathf.Abs(TiltQuat.self.yPos);
					}
				}
				
				// A throttle stick above -0.84 drives in the current gear direction.
				// getThrottleAmount maps posy -0.84 to 0.08 and posy 1 to 1.
				if (throttleStick.posy > -0.84)
				{
					if (gear_forwards)
					{
						throttleDown = true;
					}
					if (!gear_forwards)
					{
						brakeDown = true;
					}
					
					throttleAmount = getThrottleAmount();
				}
				
				// Tilt can exceed 1, so both amounts are capped here.
				if (vertAmount > 1f) 
				{
					vertAmount = 1f;
				}
				if (horzAmount > 1f) 
				{
					horzAmount = 1f;
				}
				
				// When tilt is on outside drive levels, values under 0.2 are dropped, which is a
				// wider deadzone against hand shake.
				bool driveOnly = !isDriving() && tilt_enabled;
				
				if (driveOnly)
				{
					if (horzAmount < 0.2f)
					{
						leftDown = false;
						rightDown = false;
						horzAmount = 0f;
					}
					if (vertAmount < 0.2f)
					{
						upDown = false;
						downDown = false;
						vertAmount = 0f;
					}
				}
			}
			
			
			if (specialBrake)
			{
				if (!lastSpecialBrake)
				{
					SoundHandler.playClip(SoundHandler.self.clip_typewriter);
				}
				
				if (gear_forwards)
				{
					brakeDown = true;
				}
				else
				{
					// In reverse the special brake throttles, as the block above set it.
					throttleDown = true;
				}
				// The special brake always applies at full strength, overriding the stick amount.
				throttleAmount = 1f;
			}
			
			// Outside start2 and flight, throttle and brake are cleared whatever the input.
			if (Game_Seaplane.gState != Game_Seaplane.gameState.start2 &&
				Game_Seaplane.gState != Game_Seaplane.gameState.flight)
			{
				brakeDown = false;
				throttleDown = false;
			}
		}

		if (switch_gear_forward != null && switch_gear_rev != null)
		{
			if (switch_gear_forward.clicked() || switch_gear_rev.clicked())
			{
				SoundHandler.playClip(SoundHandler.self.clip_typewriter);
				
				bool driveOnly = isDriving();
				
				// A gear change needs a loaded level with the vehicle ready and on the ground;
				// drive levels skip both checks. Otherwise a message is shown or a line is logged.
				if (safeToChangeGears() || driveOnly)
				{
					if (grounded() || driveOnly)
					{
						gear_forwards = !gear_forwards;
						setForward(gear_forwards);
					}
					else
					{
						Instructor.setText("Must be on land!");
					}
				}
				else
				{
					Debug.Log("not safe to change gears");
				}
			}
		}
		if (switch_tilt_on != null && switch_tilt_off != null)
		{
			if (switch_tilt_on.clicked() || switch_tilt_off.clicked())
			{
				SoundHandler.playClip(SoundHandler.self.clip_typewriter);
				setTilt(!tilt_enabled, true);
			}
		}

		if (camButton.clicked())
		{
			// The toast is shown only on the first camera click ever, as the PlayerPrefs flag
			// persists.
			if (PlayerPrefs.GetInt("camClicked") == 0)
			{
				PlayerPrefs.SetInt("camClicked", 1);
				Persistent.Toast("飞行员凸轮激活!");
			}
			setCamText(camIndex + 1);
		}

		// In levels above 0, a ready vehicle that leaves the ground is forced back to forward
		// gear.
		if (LevelManager.currentLevelID > 0)
		{
			if (Motorcycle_Controller.goodToGo)
			{
				if (Motorcycle_Controller.self)
				{
					if (!Motorcycle_Controller.self.onGround)
					{
						setForward(true);
					}
				}
			}
		}
		
		
		frameCount++;
		// These values are kept for the next frame's edge checks.
		lastSpecialBrake = specialBrake;
		if (Motorcycle_Controller.self != null)
		{
			lastOnWater = Motorcycle_Controller.self.onWater;
		}
		else
		{
			lastOnWater = false;
		}


	}

	public static void buttonPressed(string inString)
	{
		// While paused for a hint, only the more-games command is handled.
		if (!Persistent.isPausedForHint)
		{
			if (inString == "global_restart")
			{
				LevelManager.restartLevel();
			}
			if (inString == "global_exit")
			{
				// Exit is passed to the Android activity through the Unity player's current
				// activity.
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						activity.Call("U3DToAndroidExit");
					}
				}
			}
			if (inString == "global_touch" || inString == "global_tap")
			{
				controlSchemeWasChosen = true;
				setTilt(false, true);
			}
			if (inString == "global_tilt")
			{
				controlSchemeWasChosen = true;
				setTilt(true, true);
			}
		}
		
		if (inString == "global_moregames")
		{
			Application.OpenURL(StaticBits.moreGamesURL);
		}
	}
	
	public static void resetJoysticks()
	{
		if (self.throttleStick != null)
		{
			self.throttleStick.reset();
		}
		if (self.joystick != null)
		{
			self.joystick.reset();
		}
		throttleAmount = 0f;
		horzAmount = 0f;
		vertAmount = 0f;
		osPlaneAmount = 0f;
		osPlaneTarg = 0f;
		throttleDown = false;
		brakeDown = false;
		upDown = false;
		downDown = false;
		leftDown = false;
		rightDown = false;
	}

	public static float getThrottleAmount()
	{
		// Maps stick posy from -1..1 to 0..1, e.g. posy 0 gives 0.5.
		float joyAmount = self.throttleStick.posy;
		joyAmount += 1;
		joyAmount *= 0.5f;
		return Mathf.Abs(joyAmount);
	}

	public static void clearMe()
	{
		if (self != null)
		{
			hideControls();
		}
	}

	public static void update_switches()
	{
		if (self != null)
		{
			setForward(true);
			setTilt(tilt_enabled, true);
		}
	}

	public static void setForward(bool isForward = true)
	{
		if (self != null)
		{
			gear_forwards = isForward;
			// Both gear switches are hidden whichever gear is set.
			self.switch_gear_forward.gameObject.SetActive(false);
			self.switch_gear_rev.gameObject.SetActive(false);
		}
	}

	public static void setOsPlane(bool isPlaneMode = false, bool defaultMode = true)
	{
		if (self != null)
		{
			osplane_enabled = isPlaneMode;

			if (isPlaneMode)
			{
				// osPlaneTarg is only a target (1 for plane, 0 otherwise); the camera is reset to
				// index 0 either way.
				osPlaneTarg = 1f;
				self.setCamText(0);
			}
			else
			{
				osPlaneTarg = 0f;
				self.setCamText(0);
			}

			if (Instructor.self != null)
			{
				// Messages appear only when the instructor's textCount is -1, so other instructor
				// text is not replaced.
				if (Instructor.self.textCount == -1)
				{
					if (isPlaneMode)
					{
						Instructor.setText("飞行模式 " + TT.blue("开启"));
					}
				}
			}
		}
	}

	public static void setTilt(bool isTilt = true, bool defaultMode = true)
	{
		if (self != null)
		{
			tilt_enabled = isTilt;
			// Saved as 1 or 0 so the choice survives restarts; only the switch matching the new
			// state is shown.
			PlayerPrefs.SetInt("tilt_enabled", (!isTilt) ? 0 : 1);
			PlayerPrefs.Save();
			self.switch_tilt_on.gameObject.SetActive(isTilt);
			self.switch_tilt_off.gameObject.SetActive(!isTilt);
			
			if (defaultMode)
			{
				if (Instructor.self != null)
				{
					if (Instructor.self.textCount == -1)
					{
						if (isTilt)
						{
							Instructor.setText("重力感应 " + TT.blue("开启"));
						}
						else
						{
							Instructor.setText("重力感应 " + TT.red("关闭"));
						}
					}
				}
			}

			if (LevelManager.playing)
			{
				// While playing, the steering stick is disabled when tilt is on and enabled when
				// it is off.
				subSet(self.joystick, !isTilt);
			}

			// -1 is Unity's never-sleep value, which keeps the screen on while playing.
			Screen.sleepTimeout = -1;
		}
	}

	private static bool isDriving()
	{
		return (DeleteTestStuff.current != null && DeleteTestStuff.current.isDrive);
	}

	private static bool safeToChangeGears()
	{
		// Level ID must be 0 or higher and the vehicle ready.
		return (LevelManager.currentLevelID > -1 && Motorcycle_Controller.goodToGo);
	}

	private static bool grounded()
	{
		return (safeToChangeGears() && Motorcycle_Controller.self.onGround);
	}

	public static bool launchButtonPushed()
	{
		bool isShaken = false;
		bool fDown = Input.GetKey(KeyCode.F);
		// F counts only on the frame it is first pressed, tracked through last_fDown.
		if (fDown && !last_fDown)
		{
			isShaken = true;
		}
		last_fDown = fDown;
		
		// The fire button counts only while no finger is on the steering stick.
		return (self.shakeStick.wasShaken || (self.btn_fire.anyFingersOver() && !self.joystick.fingerDown) || isShaken);
	}
}
