using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the host does, each test with a fresh engine and its own save folder,
/// and gives the player's hands: frames, clicks.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;

    protected static IncrementalState State => Game.Instance.Incremental;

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
        StartAfterQuit();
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

    /// <summary>A click on a button, as the pointer gives it (nothing happens when it is not interactable).</summary>
    protected static void Click(Button button)
    {
        button.OnPointerClick(new PointerEventData(null) { eligibleForClick = true });
        Engine.Frame();
    }

    /// <summary>A tap at a screen point: the world input casts its ray from there.</summary>
    protected static void Tap(Vector2 screenPoint)
    {
        var input = UnityEngine.Object.FindObjectOfType<WorldInput>();
        input.OnPointerClick(new PointerEventData(null) { position = screenPoint, eligibleForClick = true });
        Engine.Frame();
    }

    /// <summary>Taps the middle of the planet count times.</summary>
    protected static void TapPlanet(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Tap(ScreenPoint(Vector3.zero));
        }
    }

    protected static BuildingSite Site(string type) => Game.Instance.World.BuildingSites.Single(s => s.BuildingType == type);

    /// <summary>Plenty of every currency.</summary>
    protected static void Rich()
    {
        State.Amounts = State.Amounts.Select(a => new IncrementalAmount(a.Currency, 1e9)).ToList();
    }

    /// <summary>What a text shows on the screen.</summary>
    protected static string Shown(TextSource text)
    {
        return text.Target.text;
    }

    /// <summary>Where a world point shows on the screen.</summary>
    protected static Vector2 ScreenPoint(Vector3 worldPoint)
    {
        Vector3 viewport = Game.Instance.WorldCamera.Camera.WorldToViewportPoint(worldPoint);
        return new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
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

    /// <summary>Starts the game again from the save on disk after the app quit (no pause, so no save on the way).</summary>
    protected void StartAfterQuit()
    {
        Engine.Reset();
        ForgetSave();
        StartGame();
    }
}
