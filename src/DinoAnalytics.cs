/*
 * Turns game happenings into named design events sent through AnalyticsWrapper: prestige resets
 * with their multiplier, building levels, reaching an age, and offline time.
 */
using System;

public static class DinoAnalytics
{
    private const string PRESTIGE_EVENT = "prestige";
    private const string BUIDLING_EVENT = "building_";
    private const string AGE_EVENT = "age_";
    private const string OFFLINE_TIME_EVENT = "offlineTime";

    public static void RegisterResetEvent(float multiplier)
    {            
        AnalyticsWrapper.DesignEvent(PRESTIGE_EVENT, multiplier);
    }

    public static void RegisterBuildingLevelEvent(Building building)
    {
        // The building's type name is appended to the prefix, and its improvement level is sent as
        // the value.
        AnalyticsWrapper.DesignEvent(BUIDLING_EVENT + building.BuildingTypeName, building.ImprovementLevel);
    }
    
    public static void RegisterNewAgeEvent(Age age)
    {
        AnalyticsWrapper.DesignEvent(AGE_EVENT + age.Name);
    }

    public static void RegisterOfflineTimeEvent(TimeSpan time)
    {
        // Offline time is sent as total seconds, so 1 h 30 min becomes 5400.
        AnalyticsWrapper.DesignEvent(OFFLINE_TIME_EVENT, (float) time.TotalSeconds);
    }
}
