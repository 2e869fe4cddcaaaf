using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program afresh on a PlayerPrefs file of its own.</summary>
public abstract class Game : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected Game()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Engine.Reset();
        UnityEngine.Random.seed = 1;
    }

    /// <summary>Starts the program in a scene, as the example does.</summary>
    protected static string Start(string scene = "load") => Host.Start(scene);

    /// <summary>Types lines into the example, returning the last status line.</summary>
    protected static string Type(params string[] lines)
    {
        var status = "";
        foreach (var line in lines) status = Host.Run(line);
        return status;
    }

    public void Dispose() => File.Delete(prefs);
}
