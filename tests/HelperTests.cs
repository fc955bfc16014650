using UnityEngine;
using Xunit;

/// <summary>Camera helpers, small components and editor tools, through the host's scene and commands.</summary>
public class HelperTests : GameTest
{
    [Fact]
    public void MenuCameraIsPublishedAndASecondOneIsAnError()
    {
        Assert.Same(GameObject.Find("MooCam").GetComponent<Camera>(), MooCam.cam);
        GameObject second = new GameObject("MooCam2");
        second.AddComponent<Camera>();
        second.AddComponent<MooCam>();
        Do("wait 1");
        Assert.Contains("log: Error: More than one MooCam in scene", Do("screen"));
    }

    [Fact]
    public void OnA43ScreenTheControlsMoveInAndTheBackdropFollowsTheRatio()
    {
        LoadTutorial();
        Assert.Contains("btnRotLeft: at (7.5, 996.0, 10.0)", Do("look btnRotLeft"));
        Assert.Contains("scale (10.0, 16.7, 1.0)", Do("look backdrop"));
        Do("resize 1024 768");
        Assert.Contains("btnRotLeft: at (6.0, 996.0, 10.0)", Do("look btnRotLeft"));
        Assert.InRange(MooCam.cam.WorldToScreenPoint(GameObject.Find("btnRotLeft").transform.position).x, 0, Screen.width);
        Assert.Contains("scale (10.0, 13.3, 1.0)", Do("look backdrop"));
    }

    [Fact]
    public void TouchReadoutListsTheFingerThenCountsFramesSinceTheControlWasTouched()
    {
        LoadTutorial();
        Do("hold btnRotLeft");
        Do("wait 5");
        Assert.Matches(@"text: Control 0len: 1 / 0: 0 \(\d+\.\d, \d+\.\d\) \| 0 Stationary", Do("look LastTouch"));
        Do("release btnRotLeft");
        Do("wait 5");
        Assert.Contains("text: Control: 5 / Screen: 5", Do("look LastTouch"));
    }

    [Fact]
    public void MinimapCameraDrawsWithoutTreesAndShadowsAndTheMainCameraWithThem()
    {
        Assert.Contains("draws trees off, shadows None", Do("look MinimapCamera"));
        Assert.Contains("draws trees on, shadows Soft", Do("look CAM_Main"));
    }

    [Fact]
    public void ControlTapClicksOnceAndASecondTapWithinItsCooldownIsIgnored()
    {
        LoadTutorial();
        Assert.Contains("camera: Pilot", Do("tap camButton"));
        Assert.Contains("camera: Pilot", Do("tap camButton"));
        Do("wait 1s");
        Assert.DoesNotContain("camera: Pilot", Do("tap camButton"));
    }
}
