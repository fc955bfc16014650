/*
 * Flies each mission type from level load to the passed screen. `LoadLevel` opens a 0-based level
 * id with every level unlocked, `FlyTo` and `Land` move the plane along z, and the mission's
 * static counters, drop-point state and HUD text are checked at each stage. Most tests end in
 * `LandAtTheExit`, which needs the mission to have allowed landing and flies to the exit trigger's
 * z.
 */
using UnityEngine;
using Xunit;

/// <summary>Each mission type flown from its brief to its passed screen, through the host's levels.</summary>
public class MissionTests : GameTest
{
    /// <summary>Flies on to the level's exit, lands there and checks the passed screen.</summary>
    static void LandAtTheExit()
    {
        // Landing must already be allowed, that is the mission goals met, before the exit is flown
        // to.
        Assert.True(LevelScript.canLand);
        FlyTo(BoardingTriggers.exitTrigger.transform.position.z);
        Land();
        Assert.Equal("moo_levelpassed", Current());
    }

    [Fact]
    public void RescueLiftsThePassengersAndDropsThemAtTheDropPoint()
    {
        LoadLevel(1);
        Assert.Contains("hud: 保存: 0/3", Do("screen"));
        // Hovering near z 40 for 5 s is long enough to pick up all three passengers.
        FlyTo(40);
        Do("wait 5s");
        Assert.Equal(3, Game_Passenger.numCollected);
        Assert.True(DeleteTestStuff.current.droppoint.activeSelf);
        FlyTo(80);
        // Past z 80 the drop point turns off and parachuters are in the scene.
        Assert.False(DeleteTestStuff.current.droppoint.activeSelf);
        Assert.NotEmpty(Object.FindObjectsOfType<Parachuter>());
        Do("wait 3s");
        LandAtTheExit();
    }

    [Fact]
    public void TransportCarriesTheCrateToItsLandingSpot()
    {
        LoadLevel(2);
        FlyTo(40);
        Assert.NotNull(Game_Grabbing.currentGrabbable);
        Assert.Contains("hud: 任务物体 1 / 1", Do("screen"));
        FlyTo(80);
        // Throttling down at z 80 for 6 s lowers the crate until it is dropped.
        Do("stick throttleStick 0 -1");
        Do("wait 6s");
        Assert.Equal(1, Game_Grabbing.numDropped);
        Do("stick throttleStick 0 0");
        // Neutral throttle for 8 s gives the crate time to settle within 0.1 of (0, 4.5, 84).
        Do("wait 8s");
        Assert.True(Vector3.Distance(DeleteTestStuff.current.targetObjects[0].transform.position, new Vector3(0, 4.5f, 84)) < 0.1f);
        LandAtTheExit();
    }

    [Fact]
    public void MagnetLiftsThePinsAndDropsThemAtTheDropPoint()
    {
        LoadLevel(3);
        Assert.Contains("hud: 尖刺: 0/3", Do("screen"));
        // All three pins are lifted by the time the plane hovers at z 50.
        FlyTo(50);
        Assert.Equal(3, Game_Magnet.numLifted);
        Do("wait 1s");
        Assert.True(DeleteTestStuff.current.droppoint.activeSelf);
        FlyTo(80);
        Do("stick throttleStick 0 -1");
        Do("wait 3s");
        // Sinking at z 80 for 3 s counts as a valid drop-off.
        Assert.True(Game_Magnet.hadValidDropoff);
        Do("wait 3s");
        LandAtTheExit();
    }

    [Fact]
    public void NudgeKnocksTheObjectsOver()
    {
        LoadLevel(4);
        FlyTo(48);
        // With one object left, the pickup marker points at it.
        Assert.Equal(1, Game_Nudge.numNudged);
        // With one object nudged, the pickup trigger sits on `nudge1`, the object left.
        Assert.Equal(GameObject.Find("nudge1").transform.position, BoardingTriggers.pickupTrigger.transform.position);
        FlyTo(60);
        Assert.Equal(2, Game_Nudge.numNudged);
        Do("wait 1s");
        LandAtTheExit();
    }

    [Fact]
    public void HoopsAreFlownThroughInOrder()
    {
        LoadLevel(5);
        // The hoop counter starts at 0 of 3.
        Assert.Contains("hud: [点:0/3]", Do("screen"));
        FlyTo(75);
        // By z 75 all hoops are flown through, and the toast tells the player to land.
        Assert.True(LoopScript.did_get_all_loops);
        Assert.Contains("toast: 现在安全着陆!", Do("screen"));
        LandAtTheExit();
    }

    [Fact]
    public void MissilesDestroyTheTargetsAndTheirTrucksSmoke()
    {
        LoadLevel(6);
        Assert.Contains("btn_fire", Do("screen"));
        Do("stick throttleStick 0 1");
        // A 3 s climb, then level throttle, sets the plane up before firing.
        Do("wait 3s");
        Do("stick throttleStick 0 0");
        Do("hold btn_fire");
        Do("wait 3s");
        Do("release btn_fire");
        // Holding fire for 3 s destroys both targets and sets the truck smoking.
        Assert.Equal(2, TargetLocator.numTargsExploded());
        Assert.True(GameObject.Find("truck6_0").GetComponent<AIDriver>().smoking);
        Do("wait 2s");
        LandAtTheExit();
    }

    [Fact]
    public void HercBoardsThePassengersAndLetsThemOffAtTheExit()
    {
        LoadLevel(15);
        FlyTo(40);
        Land();
        Do("wait 4s");
        // After landing at z 40 and 4 s of boarding, the Herc is back in the flight state.
        Assert.Equal(Game_Herc.gameState.flight, Game_Herc.gState);
        FlyTo(BoardingTriggers.exitTrigger.transform.position.z);
        Do("release joystick");
        Do("stick throttleStick 0 -1");
        // Sinks at the exit until the state reaches dropoff, capped at 1000 frames so the test
        // cannot hang.
        for (int i = 0; i < 1000 && Game_Herc.gState != Game_Herc.gameState.dropoff; i++) Host.Frames(1);
        // They walk out from inside the plane to the foot of its ramp.
        Do("wait 10");
        // Every boarded passenger in `cleanupList` must be in the exiting state.
        Assert.All(Game_Herc.cleanupList, h => Assert.Equal(Game_Herc.charState.exiting, h.myState));
        Do("wait 3s");
        Assert.Equal("moo_levelpassed", Current());
    }

    [Fact]
    public void HercWithADropPointDropsItsPassengersThere()
    {
        // Level 23 adds a drop point, which turns on after boarding and off once the plane passes
        // z 80.
        LoadLevel(23);
        FlyTo(40);
        Land();
        Do("wait 4s");
        Assert.True(DeleteTestStuff.current.droppoint.activeSelf);
        FlyTo(80);
        Assert.False(DeleteTestStuff.current.droppoint.activeSelf);
        Assert.NotEmpty(Object.FindObjectsOfType<Parachuter>());
    }

    [Fact]
    public void SeaplaneStartsAtThePickupThenFliesToTheExit()
    {
        LoadLevel(8);
        // The seaplane level starts in `start2`, and landing at z 40 moves it to flight.
        Assert.Equal(Game_Seaplane.gameState.start2, Game_Seaplane.gState);
        FlyTo(40);
        Land();
        Assert.Equal(Game_Seaplane.gameState.flight, Game_Seaplane.gState);
        LandAtTheExit();
    }

    [Fact]
    public void DriveLevelIsReachedFromFreePlayAndStaysOnTheGround()
    {
        FreePlay();
        FlyTo(80);
        Land();
        // Landing past z 80 in free play offers the drive level.
        Assert.Contains("title: 驾驶", Do("screen"));
        Do("tap play");
        Do("wait 3s");
        Assert.True(LevelManager.isDriving);
        string screen = Do("stick throttleStick 0 1") + Do("wait 2s") + Do("screen");
        // While driving, the rotation buttons are not on screen.
        Assert.DoesNotContain("btnRotLeft", screen);
        // Full throttle for 2 s keeps the vehicle between heights 3.5 and 5, so it does not take
        // off.
        Assert.InRange(Plane.position.y, 3.5f, 5);
        Assert.True(LevelManager.playing);
    }
}
