/*
 * Each test drives the game through `Host` text commands and checks either the text a command
 * returns or static fields and scene objects. `Do("tap …")` presses a named control, a `wait` lets
 * time pass, and `look`, `screen`, `tool` and `detail` return reports to match against. A test
 * either runs from the intro or first loads a level with the GameTest helpers. Every test starts
 * on its own fresh save file and fails if the game threw.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Camera helpers, small components and editor tools, through the host's scene and commands.</summary>
public class HelperTests : GameTest
{
    [Fact]
    public void MenuCameraIsPublishedAndASecondOneIsAnError()
    {
        // The camera on the MooCam object must be the one published in the static `MooCam.cam`.
        Assert.Same(GameObject.Find("MooCam").GetComponent<Camera>(), MooCam.cam);
        GameObject second = new GameObject("MooCam2");
        second.AddComponent<Camera>();
        second.AddComponent<MooCam>();
        // The wait gives the added MooCam a step to run before the screen report is read.
        Do("wait 1");
        // The message reaches the report through the stub's `Debug.LogError`, which adds the
        // "Error: " prefix that is matched here.
        Assert.Contains("log: Error: More than one MooCam in scene", Do("screen"));
    }

    [Fact]
    public void OnA43ScreenTheControlsMoveInAndTheBackdropFollowsTheRatio()
    {
        LoadTutorial();
        // Expected values are for the stub's default 800x480 screen, where the backdrop's y scale
        // of 16.7 is 10 × 800/480.
        Assert.Contains("btnRotLeft: at (7.5, 996.0, 10.0)", Do("look btnRotLeft"));
        Assert.Contains("scale (10.0, 16.7, 1.0)", Do("look backdrop"));
        Do("resize 1024 768");
        // At 1024x768 the ratio falls from 1.67 to 1.33, so x goes from 7.5 to 7.5 × 0.8 = 6.0 and
        // the backdrop's y from 16.7 to 13.3.
        Assert.Contains("btnRotLeft: at (6.0, 996.0, 10.0)", Do("look btnRotLeft"));
        // The moved control must still fall inside the screen's width once projected.
        Assert.InRange(MooCam.cam.WorldToScreenPoint(GameObject.Find("btnRotLeft").transform.position).x, 0, Screen.width);
        Assert.Contains("scale (10.0, 13.3, 1.0)", Do("look backdrop"));
    }

    [Fact]
    public void FreePlayStarterTitlesTakeTheCamerasTurn()
    {
        FreePlay();
        // The starter title must face the way the main camera looks, within 3 degrees.
        Assert.True(Vector3.Angle(GameObject.Find("missionstarter_1/texte").transform.forward, Camera.main.transform.forward) < 3);
    }

    [Fact]
    public void TouchReadoutListsTheFingerThenCountsFramesSinceTheControlWasTouched()
    {
        LoadTutorial();
        Do("hold btnRotLeft");
        Do("wait 5");
        // While held, the readout lists one touch: finger 0, phase Stationary, at a position with
        // one decimal place that the pattern leaves open.
        Assert.Matches(@"text: Control 0len: 1 / 0: 0 \(\d+\.\d, \d+\.\d\) \| 0 Stationary", Do("look LastTouch"));
        Do("release btnRotLeft");
        Do("wait 5");
        // After release, both counters read 5, the number of waits since the control was let go.
        Assert.Contains("text: Control: 5 / Screen: 5", Do("look LastTouch"));
    }

    [Fact]
    public void MinimapCameraDrawsWithoutTreesAndShadowsAndTheMainCameraWithThem()
    {
        Assert.Contains("draws trees off, shadows None", Do("look MinimapCamera"));
        Assert.Contains("draws trees on, shadows Soft", Do("look CAM_Main"));
    }

    [Fact]
    public void FlyCamFliesRoundItsWaypointsLookingAtTheirMiddle()
    {
        Transform fly = GameObject.Find("FlyCam").transform;
        // Each slot starts at float.MaxValue, so `Mathf.Min` keeps the closest the FlyCam came to
        // that waypoint over the 100 samples at 0.4 s each, 40 s of flight.
        float[] nearest = WaypointCam.waypoints.Select(w => float.MaxValue).ToArray();
        for (int t = 0; t < 100; t++)
        {
            Do("wait 0.4s");
            for (int i = 0; i < nearest.Length; i++)
                nearest[i] = Mathf.Min(nearest[i], Vector3.Distance(fly.position, WaypointCam.waypoints[i].position));
        }
        Assert.Equal(4, nearest.Length);
        // Every waypoint must have been passed within 15 units.
        Assert.All(nearest, d => Assert.True(d < 15, "passed no nearer than " + d));
        Transform view = fly.Find("flyView");
        // The `flyView` child must point toward the WaypointCam object's position, within 5
        // degrees.
        Assert.True(Vector3.Angle(view.forward, GameObject.Find("WaypointCam").transform.position - view.position) < 5);
    }

    [Fact]
    public void ShakeOfThePhoneFiresOnceAndASteadyTiltDoesNot()
    {
        Do("tilt 0.5 0");
        Do("wait 2s");
        // A steady tilt held for 2 s must not fire.
        Assert.False(ControlHandler.launchButtonPushed());
        Do("tilt 1.5 0");
        Do("wait 1");
        Assert.True(ControlHandler.launchButtonPushed());
        // A second read gives false, so one shake yields a single push.
        Assert.False(ControlHandler.launchButtonPushed());
        Assert.Contains("log: Shake event!", Do("screen"));
    }

    [Fact]
    public void DetailLevelPicksTheHighOrLowMesh()
    {
        GameObject fence = new GameObject("fence");
        fence.AddComponent<MeshFilter>();
        FenceCollider f = fence.AddComponent<FenceCollider>();
        f.highDetailMesh = new Mesh();
        f.lowDetailMesh = new Mesh();
        // The wait lets the hand-built fence start before the detail level is changed.
        Do("wait 1");
        Assert.Equal("detail level 1", Do("detail 1"));
        // `Assert.Same` checks the very mesh instance, so the component must swap `sharedMesh`
        // rather than copy it.
        Assert.Same(f.lowDetailMesh, fence.GetComponent<MeshFilter>().sharedMesh);
        Do("detail 0");
        Assert.Same(f.highDetailMesh, fence.GetComponent<MeshFilter>().sharedMesh);
    }

    [Fact]
    public void ControlTapClicksOnceAndASecondTapWithinItsCooldownIsIgnored()
    {
        LoadTutorial();
        Assert.Contains("camera: Pilot", Do("tap camButton"));
        // The second tap, inside the cooldown, leaves the camera on Pilot.
        Assert.Contains("camera: Pilot", Do("tap camButton"));
        Do("wait 1s");
        // After a second the cooldown is over, and the tap moves the camera off Pilot.
        Assert.DoesNotContain("camera: Pilot", Do("tap camButton"));
    }

    [Fact]
    public void MoreGamesOpensTheLinksUrlAndTheLastScreensRestartLoadsTheScene()
    {
        Assert.Contains("> OpenURL " + MoreGamesLink.moreGamesURL, Do("tap moregames"));
        Do("open moo_levelpassed_last");
        Assert.Contains("log: > LoadScene main", Do("tap restart"));
    }

    [Fact]
    public void TerrainToolsCreateTerrainsLevelPropsOntoTheGroundAndWidenMeshBounds()
    {
        Assert.Equal("TerrainArea: Terrain", Do("tool CreateTerrain"));
        LoadTutorial();
        // Each prop keeps its x and z and gets a y of 4.0.
        Assert.Equal("prop1: at (10.0, 4.0, -20.0)\nprop2: at (20.0, 4.0, -20.0)\nprop3: at (30.0, 4.0, -20.0)", Do("tool TC_LevelWithTerrain"));
        Assert.Equal("terrain_mesh: bounds size (20.0, 4800.0, 30.0)", Do("tool MeshBounds"));
    }

    [Fact]
    public void MinClampsFloatsAndIntsGoThroughFloatAndTruncate()
    {
        Assert.Equal("Min(0): -2.5 -> 0, int -2 -> 0", Do("tool Min 0 -2.5"));
        // The int case is raised to 1.5 as a float, then truncated back to 1.
        Assert.Equal("Min(1.5): 1 -> 1.5, int 1 -> 1", Do("tool Min 1.5 1"));
    }

    [Fact]
    public void TriangulateSplitsSquareAndConcaveOutlinesAndNeedsThreePoints()
    {
        // Indices refer to the corners in input order, so the unit square splits along the
        // diagonal from corner 1 to corner 3.
        Assert.Equal("triangles: 3 2 1 | 1 0 3", Do("tool Triangulate 0 0 1 0 1 1 0 1"));
        // An L (area 3) with its inner corner at (1,1): the triangles cover it once, none over the notch.
        float[] x = { 0, 2, 2, 1, 1, 0 }, y = { 0, 0, 1, 1, 2, 2 };
        // `Substring(11)` skips "triangles: ". Each index triple gives half the absolute cross
        // product, so the sum is 3 only if the triangles cover the L (4 minus the 1×1 notch)
        // exactly once.
        float area = Do("tool Triangulate 0 0 2 0 2 1 1 1 1 2 0 2").Substring(11).Split('|')
            .Select(t => t.Trim().Split(' ').Select(int.Parse).ToArray())
            .Sum(t => Mathf.Abs((x[t[1]] - x[t[0]]) * (y[t[2]] - y[t[0]]) - (x[t[2]] - x[t[0]]) * (y[t[1]] - y[t[0]])) / 2);
        Assert.Equal(3f, area);
        // Two points are too few for any triangle, so the list is empty.
        Assert.Equal("triangles: ", Do("tool Triangulate 0 0 1 0"));
    }
}
