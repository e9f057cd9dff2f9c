/*
 * Data for a building type: its scene name, its upgrade key, and its output and improve cost at a
 * given level. Each base amount is converted to its currency through GameVars and rounded.
 */
using UnityEngine;

[System.Serializable]
public class BuildingType : ResourceType {
    public string MeshName;

    public double BaseCost = 50d;
    public double ImproveCostMultiplier = 1.2d;
    public IncrementalCurrency CostCurrency;
    public double BaseGenerationPerPeriod = 0d;
    public double GenerationPeriod = 50d;
    public IncrementalCurrency GenerationCurrency;

    public IncrementalUpgrade IncrementalUpgrade {
        // Builds a new upgrade key on each call, tagged Building and named after this type.
        get { return new IncrementalUpgrade { Type = IncrementalUpgradeType.Building, Name = Name }; }
    }

    public string SceneName {
        get { return "Building" + MeshName; }
    }

    public IncrementalAmount GenerationPerPeriodAtLevel(int level) {
        // The converted base output is multiplied by the level, so output grows linearly and level
        // 0 gives zero.
        return new IncrementalAmount(GenerationCurrency, ((BigNum)GameVars.BaseAmountToCurrency(BaseGenerationPerPeriod, GenerationCurrency) * level).Round());
    }

    public IncrementalAmount ImproveCostAtLevel(int level) {
        return new IncrementalAmount(CostCurrency, ((BigNum)GameVars.BaseAmountToCurrency(BaseCost, CostCurrency) * ((BigNum)ImproveCostMultiplier ^ level)).Round());
    }
}
