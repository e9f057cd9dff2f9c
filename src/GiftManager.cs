using System;

/// <summary>
/// The free gift of hard currency in the shop. A gift is due once SaveGame.NextGiftTime has come;
/// the first is due once the start tutorial is complete, and claiming one schedules the next a day
/// later.
/// </summary>
public static class GiftManager
{
    const int GiftHardCurrency = 10;
    static readonly TimeSpan GiftInterval = TimeSpan.FromHours(24);

    public static bool HasGiftAvailable
    {
        get
        {
            return DateTime.Now >= SaveManager.Current.NextGiftTime;
        }
    }

    /// <summary>
    /// Makes the first gift due now, for a save that has none scheduled yet (MaxValue).
    /// </summary>
    public static void ScheduleFirstGift()
    {
        if (SaveManager.Current.NextGiftTime == DateTime.MaxValue)
        {
            SaveManager.Current.NextGiftTime = DateTime.Now;
        }
    }

    public static Gift ClaimGift()
    {
        Gift gift = new Gift(GiftHardCurrency);
        SaveManager.Current.HardCurrency += gift.HardCurrencyAmount;
        SaveManager.Current.NextGiftTime = DateTime.Now + GiftInterval;
        SaveManager.Save();
        return gift;
    }
}
