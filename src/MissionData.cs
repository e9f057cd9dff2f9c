/*
 * Describes one requirement of a Mission and checks whether it is met. Relative requirements read
 * counters that MissionsManager keeps since the last claimed mission. Absolute requirements read
 * the live game state from Game.Instance.Incremental. SetTextSource fills a TextSource with the
 * localized key, the amount and a building name.
 */
using Pomelo.Serialization;
using System;

[Serializable]
/// <summary>
/// Defines a data encapsulating a mission requirement
/// </summary>
public class MissionData
{
    /// <summary>
    /// Different types of missions
    /// </summary>
    public enum MissionType
    {
        DinoSpawn,
        SharePhoto,
        BuildingTap,
        BuildingLevel,
        UseBoost,
        UseOfflineOffer,
		BuildingLevelHold,
		TapUFO
    }

    public MissionType type = MissionType.DinoSpawn;
    /// <summary>
    /// An empty string means any building: MissionsManager also counts each tap and level under
    /// string.Empty, and SetTextSource shows the localized "AnyBuilding" text.
    /// </summary>
    public string buildingType = null;
    public int amount = 1;
    /// <summary>
    /// Complete only checks this flag for DinoSpawn and BuildingLevel, but SetTextSource always
    /// uses it to pick the text key.
    /// </summary>
    public bool relative = true;

    /// <summary>
    /// Keys under which SetTextSource stores the amount and the building name in the TextSource.
    /// </summary>
    public const string AMOUNT_KEY = "a";
    public const string BUILDING_KEY = "b";

    /// <summary>
    /// Is this mission already completed?
    /// </summary>
    public bool Complete()
    {
        if (type == MissionType.DinoSpawn)
        {
            if (relative)
            {
                return MissionsManager.Inst.SpawnedDinos >= amount;
            }
            else
            {
                return Game.Instance.Incremental.DinosTotal >= amount;
            }
        }
        else if (type == MissionType.SharePhoto)
        {
            // Any recorded share completes this requirement, whatever the amount.
            return MissionsManager.Inst.HasEvent(MissionType.SharePhoto);
        }
        else if(type == MissionType.BuildingTap)
        {
            // Reading the taps adds a zero-count entry for the building if it has none, because
            // GetBuildingData creates missing entries.
            int taps = MissionsManager.Inst.GetBuildingTaps(buildingType);
            return taps >= amount;
        }
        else if(type == MissionType.BuildingLevel)
        {
            if (relative)
            {
                int levels = MissionsManager.Inst.GetBuildingLevels(buildingType);
                return levels >= amount;
            }
            else
            {
                // For an absolute level with no building named, the highest improvement level of
                // all buildings is compared with amount.
                if (buildingType == string.Empty)
                {
                    return MaxBuildingLevel() >= amount;
                }
                else
                {
                    BuildingType building = BuildingTypes.ByName(buildingType);
                    return Game.Instance.Incremental.GetBuildingOfType(building).ImprovementLevel >= amount;
                }
            }
        }
        else if(type == MissionType.UseBoost)
        {
            return MissionsManager.Inst.AdMultipliers >= amount;
        }
		else if(type == MissionType.BuildingLevelHold)
		{
			// For string.Empty this is the largest hold count any single building has reached,
			// because RegisterBuildingHold only raises that entry to the new maximum.
			int levels = MissionsManager.Inst.GetBuildingHold(buildingType);
			return levels >= amount;
		}
		else if(type == MissionType.TapUFO)
		{
			return MissionsManager.Inst.HasEvent(MissionType.TapUFO);
		}
        else if (type == MissionType.UseOfflineOffer)
        {
            int uses = MissionsManager.Inst.GetAmount(MissionType.UseOfflineOffer);
            return uses >= amount;
        }

        // Types with no branch here never complete.
        return false;
    }

    /// <summary>
    /// Obtain the maximum level from all the buildings
    /// </summary>
    private int MaxBuildingLevel()
    {
        // Starting at 0 means an empty building list gives 0.
        int max = 0;
        
        foreach(var building in Game.Instance.Incremental.Buildings)
        {
            if(building.ImprovementLevel > max)
            {
                max = building.ImprovementLevel;
            }
        }

        return max;
    }

    /// <summary>
    /// Obtains a localized name for the mission type
    /// </summary>
    public void SetTextSource(TextSource aSource)
    {
        // For example, a relative BuildingTap requirement uses the key
        // "MissionTypeBuildingTapRelative" written as "MissionTypeBuildingTap" followed by
        // "_relative", and an absolute one uses the key without the suffix.
        aSource.SetLocalizedKey("MissionType" + type.ToString() + (relative ? "_relative" : string.Empty));
        aSource.SetInteger(AMOUNT_KEY, amount);
        aSource.SetString(BUILDING_KEY, buildingType == string.Empty ? I2.Loc.ScriptLocalization.Get("AnyBuilding") :  BuildingTypes.ByName(buildingType).DisplayName);
    }
}
