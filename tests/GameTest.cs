using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the scene as the start does, in a fresh data folder, and reads what the game
/// printed (sounds, ads, device calls) since the last look.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter console = new StringWriter();
    readonly TextWriter stdout = Console.Out;
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());

    protected GameTest()
    {
        Console.SetOut(console);
        Application.persistentDataPath = data;
        Application.isEditor = false;
        SystemInfo.operatingSystem = "";
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Directory.Delete(data, true);
    }

    protected string Said()
    {
        string said = console.ToString();
        console.GetStringBuilder().Clear();
        return said;
    }
}
