using UnityEngine;

/// <summary>
/// Tutorial mission (level 0): take off, steer with the time slowed, then land at the exit.
/// While the steering hint shows, forceAccel holds the throttle up (on desktop) and
/// FrameTicker.doTutorial slows the time; the first steer ends both and opens the exit, as the
/// other missions do. cleanup releases forceAccel and puts the time back.
/// </summary>
public class Game_Tutorial : MonoBehaviour
{
	public static bool forceAccel = false;

	const int STEP_TAKEOFF = 0;
	const int STEP_STEER = 1;
	const int STEP_EXIT = 2;
	static int step = STEP_TAKEOFF;
	static bool firstFrame = true;

	public static void fixedTick()
	{
		// The exit stays hidden until the tutorial opens it.
		if (firstFrame)
		{
			firstFrame = false;
			BoardingTriggers.exitTrigger.clearBeacons();
			BoardingTriggers.exitTrigger.SetActive(false);
		}

		if (step == STEP_TAKEOFF)
		{
			// Repeated every tick until the plane leaves the ground; a repeat only restarts it.
			if (Motorcycle_Controller.self.onGround)
			{
				Instructor.flash("推动油门起飞!", "throttle_down");
				return;
			}
			step = STEP_STEER;
			forceAccel = true;
			FrameTicker.doTutorial(0.5f);
		}

		if (step == STEP_STEER)
		{
			if (!ControlHandler.leftDown && !ControlHandler.rightDown && !ControlHandler.upDown && !ControlHandler.downDown &&
				!ControlHandler.rotLeftDown && !ControlHandler.rotRightDown)
			{
				Instructor.flash("用摇杆飞行!", "joystick_horz");
				return;
			}
			step = STEP_EXIT;
			forceAccel = false;
			FrameTicker.doTutorial(1f);
			Instructor.hideAllInstruction();

			LevelScript.canLand = true;
			if (DeleteTestStuff.showTutorial)
			{
				CameraFollow2D.updatePositions(DeleteTestStuff.current.cam_exit_looktarg.transform, DeleteTestStuff.current.cam_exit_targpos.transform, true);
				Instructor.flashTimed("到出口着陆区!", 104, "radar");
			}
			else
			{
				Persistent.Toast("到达降落区域!");
			}
			BoardingTriggers.exitTrigger.SetActive(true);
			BoardingTriggers.exitTrigger.showBeacons();
			MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject, false, false, true);
		}
	}

	public static void cleanup()
	{
		forceAccel = false;
		step = STEP_TAKEOFF;
		firstFrame = true;
		FrameTicker.doTutorial(1f);
	}
}
