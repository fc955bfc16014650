/*
 * Flies free play and the tutorial to check the world around the levels. It covers package pickups
 * and their kept count, the object pool, distance culling of props, the radar's blips and needle,
 * and the minimap camera and markers. Most tests enter a level and then call FlyAhead. Some
 * restart with Host.Start or retry, to check which state survives a reload.
 */
using UnityEngine;
using Xunit;

/// <summary>The world that the levels are flown over: packages, pool, culling, radar and minimap.</summary>
public class WorldTests : GameTest
{
    /// <summary>Takes off, flies ahead (+z, along the world's course) for the given time and prints the screen.</summary>
    static string FlyAhead(string time)
    {
        // After one second of full throttle the throttle goes back to 0 before the joystick is
        // pushed. The time string is passed as is to wait, so it carries its unit, as in "19s".
        Do("stick throttleStick 0 1");
        Do("wait 1s");
        Do("stick throttleStick 0 0");
        Do("stick joystick 0 1");
        Do("wait " + time);
        return Do("screen");
    }

    [Fact]
    public void PackageIsCollectedOnceWithPuffsAndSoundAndItsCountOutlivesANewStart()
    {
        FreePlay();
        string screen = FlyAhead("19s");
        // Nineteen seconds ahead reaches one of the two packages. Collecting it logs the button
        // sound and sends four puffs out of the pool.
        Assert.Contains("instructor:   1 of 2", screen);
        Assert.Contains("log: > Sound clip_button", screen);
        Assert.Contains("puffs out 4", screen);
        Assert.Contains("packages: Packages 1 of 2, Red Packages 0 of 1", screen);

        // After Host.Start the same flight still shows 1 of 2 but plays no sound and sends no
        // puffs, so the count is kept and the package is not collected again.
        Host.Start();
        FreePlay();
        screen = FlyAhead("19s");
        Assert.Contains("instructor:   1 of 2", screen);
        Assert.DoesNotContain("clip_button", screen);
        Assert.Contains("puffs out 0", screen);
        Assert.Contains("packages: Packages 1 of 2, Red Packages 0 of 1", screen);
    }

    [Fact]
    public void PackagesIgnoreThePlaneInAMission()
    {
        FreePlay();
        // Lands in the mission starter ahead and plays its level.
        FlyAhead("4s");
        Do("release joystick");
        Do("stick throttleStick 0 -1");
        Do("wait 8s");
        Do("tap play");
        Do("wait 3s");
        Assert.Equal(2, LevelManager.currentLevelID);
        string screen = FlyAhead("19s");
        // In level 2 the same nineteen-second flight shows no package count and no puffs.
        Assert.DoesNotContain("1 of 2", screen);
        Assert.Contains("puffs out 0", screen);
    }

    [Fact]
    public void PoolPreloadsItsItemsHandsThemOutAndAPuffGoesBackWhenDone()
    {
        // The pool holds six names in this order, and each pool holds exactly one inactive object
        // before any level runs.
        Assert.Equal("radarsphere sparkle_star planehoop puff_wide puff_cone puff_sphere", string.Join(" ", PoolManager.pooledNames));
        Assert.All(PoolManager.pooledObjects, pool => Assert.False(Assert.Single(pool).activeSelf));
        FreePlay();
        string screen = FlyAhead("19s");
        Assert.Contains("radar: blips info info info", screen);
        Assert.Contains("puffs out 4", screen);
        Do("wait 2s");
        // Two more seconds let the four puffs finish and go back, leaving each pool at a single
        // object again.
        Assert.Contains("puffs out 0", Do("screen"));
        Assert.All(PoolManager.pooledObjects, pool => Assert.Single(pool));
    }

    [Fact]
    public void PropsNearTheCameraAreShownAndTickedFarOnesHiddenAndWhatFellIsPutBackOnReset()
    {
        FreePlay();
        Do("wait 3s");
        // At the start only the crate is near enough to be shown. Thirty seconds ahead, the crate
        // is hidden and the rest are shown, with the fence and tree marked as down.
        Assert.Contains("props shown: crate; hidden: barn coin tower sign fence tree", Do("screen"));
        Assert.Contains("props shown: barn coin tower sign fence (down) tree (down); hidden: crate", FlyAhead("30s"));
        // The fallen fence has a non-kinematic Rigidbody, so physics now moves it.
        Assert.False(GameObject.Find("fence").GetComponent<Rigidbody>().isKinematic);
        Transform coin = GameObject.Find("coin").transform;
        Vector3 bob = coin.position;
        Do("wait 5");
        // The coin's position changes over the wait, which shows that props in view are ticked.
        Assert.NotEqual(bob, coin.position);

        // Into the lake to the west, then retry.
        Do("release joystick");
        Do("hold btnRotLeft");
        Do("wait 2s");
        Do("release btnRotLeft");
        Do("stick joystick 0 1");
        // Turning left and flying fourteen seconds reaches the lake, and reversed throttle then
        // brings the plane down there.
        Do("wait 14s");
        Do("release joystick");
        Do("stick throttleStick 0 -1");
        Do("wait 8s");
        Do("tap retry");
        Do("wait 3s");
        string screen = Do("screen");
        // After retry no prop is marked down, so fallen props were put back, and the HUD shows
        // free play again.
        Assert.DoesNotContain("(down)", screen);
        Assert.Contains("hud: Free Play", screen);
    }

    [Fact]
    public void RadarShowsBlipsAndTheNearestObjectiveAndClearsThemForTheNextLevel()
    {
        LoadTutorial();
        Assert.Contains("radar: blips none; needle -90°", Do("screen"));
        Do("stick throttleStick 0 1");
        Do("wait 2s");
        Do("stick throttleStick 0 0");
        // Back, into the KaboomTrigger behind the start.
        Do("stick joystick 0 -1");
        Do("wait 2s");
        // Flying back puts the landing trigger clone in the blip list while the needle stays at
        // -90°.
        Assert.Contains("radar: blips trig_landing(Clone); needle -90°", Do("screen"));
        Do("wait 6s");
        Assert.Equal("moo_levelfailed", Current());
        Do("tap retry");
        Do("wait 3s");
        // After retry, both the static target list and the blip panel's children are empty.
        Assert.Empty(MeshRadar.targetList);
        Assert.Equal(0, MeshRadar.self.blipPanel.transform.childCount);
    }

    [Fact]
    public void MinimapPlacesMarkersZoomsAndFollowsThePlayer()
    {
        FreePlay();
        Assert.Contains("size 48.8; markers shown: (0, 80)", Do("minimap 0 20"));
        Assert.Contains("markers shown: (0, 80)", Do("minimap 300 0"));
        // Zooming out raises the size from 48.8 to 98.8 and moves the marker from y = 80 to y =
        // 39.
        Assert.Contains("size 98.8; markers shown: (0, 39)", Do("minimap out"));
        Do("minimap in");
        Assert.Contains("size 48.8; markers shown: (0, 80)", Do("minimap in"));
        FlyAhead("7s");
        Vector3 plane = Motorcycle_Controller.self.transform.position;
        // The minimap camera sits exactly 100 units above the plane, so it follows the player.
        Assert.Equal(plane + Vector3.up * 100, MinimapCamera.Instance.transform.position);
        // After seven seconds ahead the marker's y is negative, matched as any digits.
        Assert.Matches(@"markers shown: \(0, -\d+\)", Do("screen"));
    }
}
