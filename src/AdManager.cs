/*
 * Wraps a rewarded-video ad provider in a singleton component, forwarding Unity lifecycle and
 * pause events to it. It runs the provider's video coroutine with game audio muted, then calls the
 * success or failure callback depending on whether a reward was granted.
 */
using System;
using System.Collections;
using UnityEngine;

public class AdManager : SingletonMonoBehaviour<AdManager>
{
    /// <summary>
    /// Starts as a NullProvider so that OnEnable, which Unity calls before Start, has an object to
    /// forward to; Start swaps in the real provider and calls its OnEnable itself.
    /// </summary>
    AdProvider manager = new NullProvider();

    private void Start()
    {
        manager = new IronSourceProvider();

        manager.Start();
        manager.OnEnable();
    }

    private void OnEnable()
    {
        manager.OnEnable();
    }

    private void OnDisable()
    {
        manager.OnDisable();
    }

    public event Action<string> onShowVideoSuccess;

    public bool VRAvailable
    {
        get
        {
            return manager.VRAvailable;
        }
    }

    public bool ShowingVideo { get; private set; }

    public IEnumerator ShowVideo(Action onSuccess, Action onFailure)
    {
        ShowingVideo = true;

        AudioListener.volume = 0;
        var video = manager.ShowVideo();
        while (video.MoveNext())
        {
            yield return video.Current;
        }
        // Restores volume to 1, not to the value it had before muting.
        AudioListener.volume = 1;

        if (manager.GotReward)
        {
            if (onSuccess != null)
            {
                onSuccess();
                // The event fires only when onSuccess is non-null, so a reward with no success
                // callback raises no event.
                if (onShowVideoSuccess != null)
                {
                    onShowVideoSuccess("IronSource");
                }
            }
        }
        else
        {
            if (onFailure != null)
            {
                onFailure();
            }
        }

        ShowingVideo = false;
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            manager.OnPause();
        }
        else
        {
            manager.OnResume();
        }
    }
}
