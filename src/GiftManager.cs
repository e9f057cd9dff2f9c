using System;

/// <summary>
/// The free gift of hard currency in the shop. A gift is due once SaveGame.NextGiftTime has come
/// (a fresh save has none: MaxValue); claiming it schedules the next one a day later.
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

    public static Gift ClaimGift()
    {
        Gift gift = new Gift(GiftHardCurrency);
        SaveManager.Current.HardCurrency += gift.HardCurrencyAmount;
        SaveManager.Current.NextGiftTime = DateTime.Now + GiftInterval;
        SaveManager.Save();
        return gift;
    }
}
