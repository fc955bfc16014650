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
    public void MinimapCameraDrawsWithoutTreesAndShadowsAndTheMainCameraWithThem()
    {
        Assert.Contains("draws trees off, shadows None", Do("look MinimapCamera"));
        Assert.Contains("draws trees on, shadows Soft", Do("look CAM_Main"));
    }
}
