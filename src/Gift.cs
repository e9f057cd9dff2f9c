/// <summary>
/// A claimed free gift (see GiftManager).
/// </summary>
public class Gift
{
    public int HardCurrencyAmount;

    public Gift(int hardCurrencyAmount)
    {
        HardCurrencyAmount = hardCurrencyAmount;
    }
}
