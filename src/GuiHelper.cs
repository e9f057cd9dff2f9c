using System;

/// <summary>
/// Text formatting shared by the views.
/// </summary>
public static class GuiHelper
{
    /// <summary>
    /// TextMesh Pro sprite tag of the currency's icon, named after the currency, e.g.
    /// &lt;sprite name="Dollars"&gt;.
    /// </summary>
    public static string CurrencySprite(IncrementalCurrency currency)
    {
        return "<sprite name=\"" + currency + "\">";
    }

    /// <summary>
    /// The two largest units of the duration: "2d 5h", "3h 20m", "4m 10s", "12s".
    /// </summary>
    public static string TimeToString(TimeSpan time)
    {
        if (time.TotalDays >= 1)
            return (int)time.TotalDays + "d " + time.Hours + "h";
        if (time.TotalHours >= 1)
            return time.Hours + "h " + time.Minutes + "m";
        if (time.TotalMinutes >= 1)
            return time.Minutes + "m " + time.Seconds + "s";
        return time.Seconds + "s";
    }

    /// <summary>
    /// The amount earned per second when amount is earned every period seconds, with the
    /// currency icon in front.
    /// </summary>
    public static string FormatGeneration(IncrementalAmount amount, float period)
    {
        return CurrencySprite(amount.Currency) + FormatGenerationNoCurrency(amount, period);
    }

    /// <summary>
    /// The amount earned per second when amount is earned every period seconds, e.g. "2.5/s".
    /// </summary>
    public static string FormatGenerationNoCurrency(IncrementalAmount amount, float period)
    {
        return (amount.Amount / period).ToShortString() + "/s";
    }

    /// <summary>
    /// Writes a building's generation into its HUD: a period over 1.5 seconds shows the amount of
    /// each generation in discrete, a faster one shows the rate per second in continuous. Only the
    /// text in use is active; both fill their "Amount" placeholder.
    /// </summary>
    public static void FormatGenerationNoCurrency(TextSource continuous, TextSource discrete, IncrementalAmount amount, double period)
    {
        bool slow = period > 1.5;
        continuous.gameObject.SetActive(!slow);
        discrete.gameObject.SetActive(slow);

        if (slow)
        {
            discrete.SetBigNumShort("Amount", amount.Amount);
            discrete.Apply();
        }
        else
        {
            continuous.SetBigNumShort("Amount", amount.Amount / period);
            continuous.Apply();
        }
    }
}
