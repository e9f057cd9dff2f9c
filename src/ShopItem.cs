/*
 * Base shop item: Buy deducts Cost from the saved hard currency and saves, CanBuy compares those
 * same two values, and Title and Description look up localization terms built from Name.
 */
using I2.Loc;
using UnityEngine;

public class ShopItem
{
	public int Cost;
	public string IAP;

	public virtual string Name
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual void Buy(bool gui = false)
	{
		SaveManager.Current.HardCurrency -= Cost;
		SaveManager.Save();
	}

	public virtual bool CanBuy()
	{
		return Cost <= SaveManager.Current.HardCurrency;
	}

	public string Title
	{
		get
		{
			// A MultiplierShopItem with Multiplier 2 looks up "ShopMultiplier2"; the empty base
			// Name gives just "Shop".
			return ScriptLocalization.Get("Shop" + Name, true);
		}
	}

	public string Description
	{
		get
		{
			return ScriptLocalization.Get("Shop" + Name + "Description", true);
		}
	}
}
