using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host's own scene code, on a fresh save file.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Host.Start();
    }

    protected static string Screen() { return Host.Screen(); }
    protected static string Tap(string button) { return Host.Command("tap " + button); }
}
