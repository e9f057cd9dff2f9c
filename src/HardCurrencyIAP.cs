/// <summary>
/// A pack of hard currency. ReferenceName names the pack's icon under HardCurrencyStoreItem.Icons.
/// </summary>
public class HardCurrencyIAP : IAP
{
    public string ReferenceName;
    public int Amount;
}
