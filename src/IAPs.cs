using System;
using System.Collections.Generic;

/// <summary>
/// The store's in-app products. The hard currency product ids carry the pack size, which
/// HardCurrencyStoreItem reads back from them (55, 115, 240, 625, 1300).
/// </summary>
public static class IAPs
{
    /// <summary>
    /// "staterpack" is the id ShopPanel sends to the billing service. ShopPanel.purchase_result
    /// grants the 40 hard currency and the 12 multiplier itself, then buys the time warp.
    /// </summary>
    public static StarterPackIAP StarterPack = new StarterPackIAP()
    {
        ProductId = "staterpack",
        HardCurrency = 40,
        TimeWarp = new TimeWarpShopItem() {TimeWarp = TimeSpan.FromDays(1), Cost = 0},
        Multiplier = new MultiplierShopItem() {Multiplier = 12, Cost = 0}
    };

    public static List<IAP> List = new List<IAP>()
    {
        new HardCurrencyIAP() {ProductId = "diamonds55", ReferenceName = "Diamonds55", Amount = 55},
        new HardCurrencyIAP() {ProductId = "diamonds115", ReferenceName = "Diamonds115", Amount = 115},
        new HardCurrencyIAP() {ProductId = "diamonds240", ReferenceName = "Diamonds240", Amount = 240},
        new HardCurrencyIAP() {ProductId = "diamonds625", ReferenceName = "Diamonds625", Amount = 625},
        new HardCurrencyIAP() {ProductId = "diamonds1300", ReferenceName = "Diamonds1300", Amount = 1300},
        StarterPack
    };
}
