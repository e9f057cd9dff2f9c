using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the host does, each test with a fresh engine and its own save folder,
/// and gives the player's hands: frames, clicks.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
        ForgetSave();
    }

    /// <summary>Opens the first scene and runs frames until the game is ready.</summary>
    protected void StartGame()
    {
        Program.Start();
        RunUntil(() => Game.HasInstance() && Game.Instance.Ready);
    }

    /// <summary>Pauses the app (the game saves), then starts it again from the save on disk.</summary>
    protected void Restart()
    {
        Engine.SendApplicationPause(true);
        Engine.Frame();
        Engine.Reset();
        ForgetSave();
        StartGame();
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    protected static void RunUntil(Func<bool> done, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Engine.Frame();
        }
        Assert.True(done(), "the condition never held");
    }

    /// <summary>SaveManager keeps the loaded save and its paths in statics; a new run starts without them.</summary>
    static void ForgetSave()
    {
        foreach (var name in new[] { "current", "installationId", "saveGamePath", "saveGamePath2", "saveGamePathBak" })
        {
            typeof(SaveManager).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }

    public void Dispose()
    {
        Assert.Equal(0, Engine.ExceptionCount);
        Engine.Reset();
        ForgetSave();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Directory.Delete(DataPath, true);
    }
}
