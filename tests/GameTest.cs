using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host's own scene code, on a fresh save file.</summary>
public abstract class GameTest : System.IDisposable
{
    protected GameTest()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Host.Start();
    }

    /// <summary>Every test also checks that the game threw nothing.</summary>
    public void Dispose()
    {
        Assert.Empty(Engine.exceptions);
    }

    protected static string Do(string command) { return Host.Command(command); }
    /// <summary>The name of the open screen.</summary>
    protected static string Current() { return MooManager.self.getCurrentMenuName(); }
    /// <summary>Plays the tutorial's brief and waits for level 0 to load.</summary>
    protected static void LoadTutorial()
    {
        Do("tap play");
        Do("wait 3s");
        Do("tap play");
        Do("wait 3s");
    }
    /// <summary>Opens free play, the tutorial being done.</summary>
    protected static void FreePlay()
    {
        Save("doneTutorial_2", 1);
        Do("tap play");
        Do("wait 3s");
    }

    /// <summary>Opens level id (0-based) from the level select, with every level unlocked, and plays it.</summary>
    protected static void LoadLevel(int id)
    {
        Persistent.debug_enable_levels = true;
        Do("tap options");
        Do("key enter");
        if (id >= 20) Do("tap goright");
        Do("wait 1s");
        Do("tap level" + (id % 20 + 1));
        Do("wait 3s");
        Do("tap play");
        Do("wait 3s");
    }
    protected static Transform Plane { get { return Motorcycle_Controller.self.transform; } }
    /// <summary>Climbs for a second, then flies ahead on the stick until the plane nears z, and stops there hovering.</summary>
    protected static void FlyTo(float z)
    {
        Do("stick throttleStick 0 1");
        Do("wait 1s");
        Do("stick throttleStick 0 0");
        Do("stick joystick 0 1");
        for (int i = 0; i < 3000 && Plane.position.z < z - 4 && LevelManager.playing; i++) Host.Frames(1);
        Do("release joystick");
        Do("wait 2s");
    }
    /// <summary>Lets the stick go and pulls the throttle down, so the plane sinks and settles.</summary>
    protected static void Land()
    {
        Do("release joystick");
        Do("stick throttleStick 0 -1");
        Do("wait 8s");
    }
    protected static void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
