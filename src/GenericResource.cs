/*
 * Data for a purchasable generic resource with a cost converted to its currency and rounded. It
 * may also have a prerequisite, which is either a building that must exist or a tech that must be
 * unlocked.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GenericResource : ResourceType {
    public double BaseCost;
    public string MeshName;

    public IncrementalCurrency CostCurrency;
    public IncrementalUpgradeType RequireType;
    public string RequireName;

    public string SceneName { get { return "Building" + MeshName; } }
    public IncrementalUpgrade IncrementalUpgrade {
        get { return new IncrementalUpgrade { Type = IncrementalUpgradeType.Generic, Name = Name }; }
    }

    public IncrementalAmount Cost
    {
        get
        {
            return new IncrementalAmount(CostCurrency, Math.Round(GameVars.BaseAmountToCurrency(BaseCost, CostCurrency)));
        }
    }

    public bool IsAvailable(IncrementalState state) {
        // Invalid means there is no requirement.
        if(RequireType == IncrementalUpgradeType.Invalid) {
            return true;
        }

        if(RequireType == IncrementalUpgradeType.Building) {
            // Met once the save holds a building of the named type.
            return state.GetBuildingOfType(BuildingTypes.ByName(RequireName)) != null;
        }

        if(RequireType == IncrementalUpgradeType.Tech) {
            TechState techState = state.GetTechState(RequireName);

            // A tech with no saved state counts as locked.
            return techState != null && techState.Unlocked;
        }

        // Other requirement types, such as Dino or Generic, are not checked and count as met.
        return true;
    }
}
