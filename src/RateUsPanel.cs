using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player for a store rating, unless they turned it off or it is not yet time to ask. The
/// first ask comes once the start tutorial is complete. Rate opens the app's store page and stops
/// asking; Later, and the back key, ask again a day later.
/// </summary>
public class RateUsPanel : Panel
{
    static readonly TimeSpan AskInterval = TimeSpan.FromHours(24);

    public Button RateButton;
    public Button LaterButton;

    public bool ShouldShow
    {
        get
        {
            return !SaveManager.Current.RateUsDisabled && DateTime.Now >= SaveManager.Current.NextRateUsTime;
        }
    }

    public override void Start()
    {
        base.Start();
        RateButton.onClick.AddListener(Rate);
        LaterButton.onClick.AddListener(Later);
    }

    /// <summary>
    /// Makes the first ask due now, for a save that has none scheduled yet (MaxValue).
    /// </summary>
    public static void ScheduleFirstAsk()
    {
        if (SaveManager.Current.NextRateUsTime == DateTime.MaxValue)
        {
            SaveManager.Current.NextRateUsTime = DateTime.Now;
        }
    }

    void Rate()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
        SaveManager.Current.RateUsDisabled = true;
        SaveManager.Save();
        Hide();
    }

    void Later()
    {
        SaveManager.Current.NextRateUsTime = DateTime.Now + AskInterval;
        SaveManager.Save();
        Hide();
    }

    public override bool HandlesBackButton
    {
        get
        {
            return true;
        }
    }

    public override void OnBackButton()
    {
        Later();
    }
}
