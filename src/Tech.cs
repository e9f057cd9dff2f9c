/*
 * Data for a tech: the name of its age, the multiplier it grants, a Tech upgrade key, and a cost
 * converted to its currency and rounded.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Tech : ResourceType {
    public string Age;
    public double BaseCost;
    public IncrementalCurrency CostCurrency;
    public IncrementalMultiplier Multiplier;
    public IncrementalAmount Cost {
        get {
            return new IncrementalAmount(CostCurrency, Math.Round(GameVars.BaseAmountToCurrency(BaseCost, CostCurrency)));
        }
    }
    public IncrementalUpgrade IncrementalUpgrade {
        get { return new IncrementalUpgrade { Type = IncrementalUpgradeType.Tech, Name = Name }; }
    }
}
