namespace Achievements
{
    /// <summary>
    /// Values run from 0 to 17: AchievementManager and SaveGame walk them by index, and the names
    /// are used as save keys.
    /// </summary>
    public enum AchievementType
    {
        BuildWorkplace1,
        BuildWorkplace2,
        BuildWorkplace3,
        BuildWorkplace4,
        BuildWorkplace5,
        BuildWorkplace6,
        BuildWorkplace7,
        BuildWorkplace8,
        BuildWorkplace9,
        BuildWorkplace10,
        UnlockAncient,
        UnlockMiddle,
        UnlockIndustrial,
        UnlockModern,
        UnlockSpace,
        ReachTheMoon,
        Prestige,
        UnlockAllDinosaurs,
    }
}
