using System;

/// <summary>
/// Asks the player for a store rating, unless they turned it off or it is not yet time to ask.
/// </summary>
public class RateUsPanel : Panel
{
    public bool ShouldShow
    {
        get
        {
            return !SaveManager.Current.RateUsDisabled && DateTime.Now >= SaveManager.Current.NextRateUsTime;
        }
    }
}
