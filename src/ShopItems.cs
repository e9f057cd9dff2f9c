/*
 * Defines the shop's fixed catalogue as static data: an ad-watch boost held apart, plus a list of
 * time-warp and multiplier items, each with a cost.
 */
using System;
using System.Collections.Generic;

public class ShopItems {
    /// <summary>
    /// Not in List, so code that walks the catalogue reaches it only through this field.
    /// </summary>
    public static AdWatchBoostShopItem AdWatchBoost = new AdWatchBoostShopItem {Multiplier = 2, Cost = 30};

    /// <summary>
    /// Within each kind, cost rises with effect, e.g. 1 day costs 10 and 14 days cost 40.
    /// </summary>
    public static List<ShopItem> List = new List<ShopItem>() {
        new TimeWarpShopItem() {TimeWarp = TimeSpan.FromDays(1), Cost = 10},
        new TimeWarpShopItem() {TimeWarp = TimeSpan.FromDays(7), Cost = 25},
        new TimeWarpShopItem() {TimeWarp = TimeSpan.FromDays(14), Cost = 40},
        new MultiplierShopItem() {Multiplier = 3, Cost = 20},
        new MultiplierShopItem() {Multiplier = 12, Cost = 50},
        new MultiplierShopItem() {Multiplier = 27, Cost = 100}
    };
}
