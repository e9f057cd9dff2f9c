// Host: plays Unity's part. It registers the blank placeholder scenes, opens the first one (the one
// holding Game), runs the player loop for the given number of game seconds or until the game quits,
// then, unless it quit, pauses the app so the game saves, and exits.
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        Start();
        for (float t = 0; t < seconds && !Engine.QuitRequested; t += 1f / 60f)
        {
            Engine.Frame(1f / 60f);
        }
        Stop();

        bool ready = Game.HasInstance() && Game.Instance.Ready;
        Debug.Log("Ready: " + ready + ", world: " + SaveManager.Current.CurrentWorld
            + ", play time: " + (int)SaveManager.Current.PlayTime + " s, exceptions: " + Engine.ExceptionCount);
        return ready && Engine.ExceptionCount == 0 ? 0 : 1;
    }

    /// <summary>The end of the run: the app goes to the background, so the game saves; a game that quit gets no pause.</summary>
    public static void Stop()
    {
        if (!Engine.QuitRequested)
        {
            Engine.SendApplicationPause(true);
            Engine.Frame(1f / 60f);
        }
    }

    /// <summary>Fresh engine, the placeholder scenes registered and the first scene open.</summary>
    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(Scenes.First);
    }
}
