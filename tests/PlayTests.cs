/*
 * Drives whole levels through the inherited Do helper, which takes typed commands such as tap,
 * stick, hold, tilt, key and wait and returns text that the asserts search. Tests reach a level
 * through the brief and loading screens, LoadTutorial or FreePlay. They steer with sticks, buttons
 * and tilt, and end with Land, FlyTo or a timed wait. They then check menus, HUD text, PlayerPrefs
 * and static game state.
 */
using UnityEngine;
using Xunit;

/// <summary>Levels flown through the host's on-screen controls, tilt and typed commands.</summary>
public class PlayTests : GameTest
{
    [Fact]
    public void BriefLoadingAndPlayShowTheHudAndGauges()
    {
        // The first tap on play opens the brief, and a second tap after the wait moves on to
        // loading, so the two taps must stay in this order.
        Assert.Contains("body: 学习飞行!", Do("tap play"));
        Do("wait 3s");
        Assert.Contains("loadingHint: 不同的相机角度可能更容易!", Do("tap play"));
        Do("wait 3s");
        Assert.True(LevelManager.playing);
        Assert.NotNull(Motorcycle_Controller.self);
        string screen = Do("screen");
        // With no throttle yet, both gauges read 0° and the throttle stick sits at its origin.
        Assert.Contains("gauges: altimeter 0°, velo 0°", screen);
        Assert.Contains("throttleStick(0.00,0.00)", screen);
        Do("stick throttleStick 0 1");
        Do("wait 2s");
        // Unity reports localEulerAngles in the range 0 to 360, so a needle turned slightly below
        // zero shows up as a value above 180.
        Assert.True(MeshAltimeter.self.needleHolder.transform.localEulerAngles.z > 180);
    }

    [Fact]
    public void WindyLevelWarnsAndBlowsThePlaneDownwind()
    {
        // Set first, before the options menu is opened, because the test goes straight to level 8
        // from there.
        Persistent.debug_enable_levels = true;
        Do("tap options");
        Do("key enter");
        Assert.Contains("title: 关卡 8", Do("tap level8"));
        Do("wait 3s");
        Assert.Contains("windHint: 天气是 大风!", Do("tap play"));
        Do("wait 3s");
        Do("stick throttleStick 0 1");
        Do("wait 1s");
        Do("stick throttleStick 0 0");
        Do("wait 3s");
        // Throttle is cut after one second, so any drift past x = 3 during the following three
        // seconds is taken as the wind's push.
        Assert.True(Plane.position.x > 3);
    }

    [Fact]
    public void SticksButtonsAndTiltFlyThePlaneAndTheCameraFollows()
    {
        LoadTutorial();
        Do("stick throttleStick 0 1");
        Do("wait 2s");
        Assert.False(Motorcycle_Controller.self.onGround);
        Assert.True(Motorcycle_Controller.altitude > 2);
        Do("hold btnRotLeft");
        Do("wait 1s");
        Do("release btnRotLeft");
        float heading = Plane.eulerAngles.y;
        // eulerAngles.y lies in 0 to 360, so the range 200 to 340 accepts a left turn without
        // needing an exact heading.
        Assert.InRange(heading, 200, 340);
        Do("stick throttleStick 0 0");
        Do("stick joystick 0 1");
        Do("wait 3s");
        // After the turn, pushing the joystick forward carries the plane more than 15 units toward
        // negative x.
        Assert.True(Plane.position.x < -15);
        Assert.True(Vector3.Distance(CameraFollow2D.self.transform.position, Plane.position) < 30);
        Assert.Contains("camera: Pilot", Do("tap camButton"));
        Assert.True(CameraFollow2D.doFixedCam);

        // The joystick is released before tilt is switched on, so the movement measured afterwards
        // comes from tilt alone.
        Do("release joystick");
        Do("tap switch_tilt_off");
        // Tapping the control named switch_tilt_off turns tilt on, as this assert shows.
        Assert.True(ControlHandler.tilt_enabled);
        Vector3 before = Plane.position;
        Do("tilt 0 0.6");
        Do("wait 2s");
        Assert.True(Vector3.Distance(before, Plane.position) > 5);
        Do("tilt 0 0");
        Land();
        Assert.True(Motorcycle_Controller.self.onGround);
    }

    [Fact]
    public void TutorialIsFlownToItsExitAndPassed()
    {
        LoadTutorial();
        Assert.Contains("instructor: 推动油门起飞!", Do("screen"));
        Do("stick throttleStick 0 1");
        Do("wait 2s");
        Assert.Contains("instructor: 用摇杆飞行!", Do("screen"));
        // Time runs at half speed while the joystick hint shows, and returns to 1 once canLand
        // turns true after the following wait.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.False(LevelScript.canLand);
        Do("stick throttleStick 0 0");
        Do("stick joystick 0 1");
        Do("wait 10");
        Assert.True(LevelScript.canLand);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(BoardingTriggers.exitTrigger.gameObject.activeSelf);
        FlyTo(120);
        Land();
        // Landing at the exit opens the passed menu and stores level 0 under level_passed_0 and
        // completed_0, plus a levelMax key.
        Assert.Equal("moo_levelpassed", Current());
        Assert.Equal(1, PlayerPrefs.GetInt("level_passed_0"));
        Assert.Equal(1, PlayerPrefs.GetInt("completed_0"));
        Assert.True(PlayerPrefs.HasKey("levelMax"));
        Do("tap nextlevel");
        // Declining the next level leads into free play, which is checked after the load wait.
        Do("tap no");
        Do("wait 3s");
        Assert.True(LevelManager.isFreeplay);
    }

    [Fact]
    public void WaterAndKaboomFailTheLevelWithTheirReasonAndRetryReloads()
    {
        LoadTutorial();
        Do("stick throttleStick 0 1");
        Do("wait 2s");
        Do("hold btnRotLeft");
        Do("wait 1s");
        Do("release btnRotLeft");
        Do("stick throttleStick 0 0");
        Do("stick joystick 0 1");
        Do("wait 10s");
        Land();
        // Turning left and flying forward for ten seconds puts the plane over water, so landing
        // there fails the level with this reason.
        Assert.Contains("reasonText: Waterlogged!", Do("screen"));
        Do("tap retry");
        Do("wait 3s");
        Assert.True(LevelManager.playing);
        // Retry reloads the same level, id 0, instead of returning to a menu.
        Assert.Equal(0, LevelManager.currentLevelID);

        // The KaboomTrigger lies behind the start.
        Do("stick throttleStick 0 1");
        Do("wait 1s");
        Do("stick throttleStick 0 0");
        // Pulling the joystick back flies toward the KaboomTrigger, and the eight-second wait lets
        // the plane reach it.
        Do("stick joystick 0 -1");
        Do("wait 8s");
        Assert.Equal("moo_levelfailed", Current());
        Assert.Contains("reasonText: Kaboom!", Do("screen"));
    }

    [Fact]
    public void NoFlyCountdownWarnsFailsAndIsStoppedOnLeaving()
    {
        LoadTutorial();
        Motorcycle_Controller.self.inNoFlyZone();
        Do("wait 2s");
        // The toast carries a countdown in parentheses, matched as any digits because its value
        // depends on timing.
        Assert.Matches(@"toast: (转向|舱内压力低)! \(\d+\)", Do("screen"));
        Motorcycle_Controller.self.outNoFlyZone();
        Assert.Contains("toast: 安全区", Do("screen"));
        // Thirty seconds after leaving the zone the level is still playing, so leaving stops the
        // countdown.
        Do("wait 30s");
        Assert.True(LevelManager.playing);
        Motorcycle_Controller.self.inNoFlyZone();
        // Re-entering and waiting 24 seconds lets the countdown run out and fail the level.
        Do("wait 24s");
        Assert.Equal("moo_levelfailed", Current());
        Assert.Contains("reasonText: 你放弃了任务!", Do("screen"));
    }

    [Fact]
    public void FreePlayStarterOpensItsBriefAndEmptyFuelOpensFreePlaysBrief()
    {
        FreePlay();
        Assert.True(LevelManager.isFreeplay);
        Assert.Contains("fuel: 99%", Do("screen"));
        FlyTo(40);
        Land();
        Assert.Equal("moo_brief", Current());
        // Landing in the starter reached by FlyTo(40) opens the brief for level 2, whose id is
        // kept in briefCache.
        Assert.Equal(2, LevelManager.briefCache);

        Do("tap back");
        Host.Start();
        Do("tap play");
        // Free play is flown with no input for 186 seconds until the fuel runs out, which opens
        // free play's own brief and hides the plane.
        Do("wait 186s");
        Assert.Equal("moo_brief", Current());
        Assert.Equal(LevelManager.freeplayID, LevelManager.briefCache);
        Assert.False(Plane.gameObject.activeSelf);
    }
}
