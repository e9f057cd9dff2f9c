/*
 * Buying this item permanently raises the saved ad boost multiplier by Multiplier and writes the
 * save at once.
 */
using UnityEngine;

public class AdWatchBoostShopItem : ShopItem 
{
    public int Multiplier;

    public override string Name { get { return "AdWatchBoost"; } }

    public override void Buy(bool gui=false)
    {
        base.Buy(gui);
        SaveManager.Current.AdBoostMultiplier += Multiplier;
        SaveManager.Save(true);
    }
}
