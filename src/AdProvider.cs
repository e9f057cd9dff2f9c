using System.Collections;

/// <summary>
/// Ad back-end held by AdManager. This base is the back-end with no ads: no rewarded video is
/// ever ready, ShowVideo ends at once and no reward is earned.
/// </summary>
public class AdProvider
{
    public virtual bool VRAvailable
    {
        get
        {
            return false;
        }
    }

    public virtual bool GotReward
    {
        get
        {
            return false;
        }
    }

    // SDK lifecycle, forwarded by AdManager; without an SDK there is nothing to start or pause.
    public virtual void Start()
    {
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    public virtual void OnPause()
    {
    }

    public virtual void OnResume()
    {
    }

    /// <summary>
    /// Runs until the video is closed; AdManager reads GotReward afterwards.
    /// </summary>
    public virtual IEnumerator ShowVideo()
    {
        yield break;
    }
}
