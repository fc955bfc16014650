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
    protected static void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
