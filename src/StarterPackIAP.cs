/// <summary>
/// The one-time starter pack: hard currency, a time warp and a multiplier. The items are free
/// once the pack is paid (Cost 0).
/// </summary>
public class StarterPackIAP : IAP
{
    public int HardCurrency;
    public TimeWarpShopItem TimeWarp;
    public MultiplierShopItem Multiplier;
}
