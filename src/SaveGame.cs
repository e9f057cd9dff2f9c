/*
 * Holds the player's save data and reads and writes it by named key through Pomelo's key-based
 * serializer. FromData skips two leading ints, the version and play time that SaveManager.Save
 * writes, before the keyed fields, and on any exception reports withError and returns Default.
 * Deserialize gives every key a fallback value, so keys absent from older data still yield a
 * usable state. Achievements live in a list of per-type records whose keys come from the type
 * name; lookups scan the list, and the setters add a record when none exists.
 */
using System;
using System.Collections.Generic;
using Pomelo.Serialization;

public class SaveGame : IKeyBasedSerializable
{
    /// <summary>
    /// Summed through AddPlayTime; Save also writes it, truncated to int, in the file header.
    /// </summary>
    public float PlayTime;
    /// <summary>
    /// Start point for AdBoostSeconds; defaults to the load moment when the key is missing.
    /// </summary>
    public System.DateTime LastIncrementalUpdate;
    /// <summary>
    /// Defaults to DateTime.MinValue, which leaves AdBoostSeconds at zero.
    /// </summary>
    public System.DateTime AdBoostEndTime;
    public int AdBoostMultiplier;
    public int MilestoneLevel;
    public int ClaimedMilestoneLevel;
    public float CurrentMilestoneCount;
    public string CurrentWorld;
    public int StartTutorialStep;
    public bool StartTutorialComplete;
    public int HardCurrency;
    public int Multiplier;
    public IncrementalState IncrementalState;
    public bool NewTechTutorialComplete;
    public bool HoldTutorialComplete;
    public bool TapBuildingTutorialComplete;
    public bool UpgradeBuildingTutorialComplete;
    public bool VisitShopForGiftTutorialComplete;
    public bool VisitStoreForGiftTutorialComplete;
    public bool MissionsTutorialComplete;
    public bool CameraTutorialComplete;
    /// <summary>
    /// Defaults to -1 when absent.
    /// </summary>
    public int LastDinoIndex;
    public bool Music;
    public bool SFX;
    /// <summary>
    /// Rebuilt by Deserialize with one record per type value 0 to 17; the setters can append more.
    /// </summary>
    public List<Achievement> Achievements = new List<Achievement>();
    public System.DateTime AdBoostLastVideoTime;
    public int AdBoostDayCount;
    public bool RateUsDisabled;
    public System.DateTime NextRateUsTime;
    public System.DateTime NextGiftTime;
    public MissionsManager.SaveData MissionData;
    /// <summary>
    /// Stored under the key LastAdTimewarp, whose spelling differs from the field name; reads and
    /// writes both use that key.
    /// </summary>
    public System.DateTime LastAdTimwarp;

    /// <summary>
    /// Key is "Achievement" plus the enum member's name and ShownKey appends "Shown", so renaming
    /// an enum member changes both keys and older saves then read false for it.
    /// </summary>
    public class Achievement {
        public Achievements.AchievementType Type;
        public string Key;
        public string ShownKey;
        public bool Achieved;
        public bool Shown;
        public Achievement(Achievements.AchievementType type, bool achieved = false, bool shown = false) {
            Type = type;
            Key = "Achievement" + type.ToString();
            ShownKey = Key + "Shown";
            Achieved = achieved;
            Shown = shown;
        }
    };

    public void AddPlayTime(float time){
        PlayTime += time;
    }

    /// <summary>
    /// Seconds from the last incremental update to the boost end, or 0 once the end is not later;
    /// an end 30 minutes after the last update gives 1800.
    /// </summary>
    public double AdBoostSeconds {
        get {
            if(AdBoostEndTime > LastIncrementalUpdate)
                return (AdBoostEndTime - LastIncrementalUpdate).TotalSeconds;
            return 0f;
        }
    }

    /// <summary>
    /// The version int is read but not checked, and the second int is dropped; PlayTime comes from
    /// its own key instead.
    /// </summary>
    public static SaveGame FromData(byte[] data, out bool withError){
        try {
            Deserializer deserializer = new Deserializer(data);
            int version = deserializer.ReadInt();
            int playtimeDummy = deserializer.ReadInt();
            KeyBasedDeserializer keyBasedDeserializer = new KeyBasedDeserializer(deserializer);
            SaveGame saveGame = new SaveGame();
            // Any exception here, including one from a short or garbled buffer, goes to the catch.
            saveGame.Deserialize(keyBasedDeserializer);
            withError = false;
            return saveGame;
        }
        catch(System.Exception) {
            withError = true;
            return Default();
        }
    }

    public static SaveGame Default(){
        bool withError;
        byte[] dummy = new byte[3*sizeof(int)];
        return FromData(dummy, out withError);
    }

    public void Deserialize(KeyBasedDeserializer deserializer){
        // Stays null when absent; Serialize in turn omits the key while it is null.
        IncrementalState = deserializer.ReadOther<IncrementalState>("IncrementalState", null);
        PlayTime = deserializer.ReadFloat("PlayTime", 0f);
        LastIncrementalUpdate = deserializer.ReadDateTime("LastIncrementalUpdate", DateTime.Now);
        AdBoostEndTime = deserializer.ReadDateTime("AdBoostEndTime", DateTime.MinValue);
        AdBoostMultiplier = deserializer.ReadInt("AdBoostMultiplier", GameVars.DefaultAdBoostMultiplier);
        MilestoneLevel = deserializer.ReadInt("MilestoneLevel", 1);
        ClaimedMilestoneLevel = deserializer.ReadInt("ClaimedMilestoneLevel", 1);
        CurrentMilestoneCount = deserializer.ReadFloat("CurrentMilestoneCount", 1f);
        CurrentWorld = deserializer.ReadString("CurrentWorld", "Earth");
        StartTutorialStep = deserializer.ReadInt("StartTutorialStep", 0);
        StartTutorialComplete = deserializer.ReadBool("StartTutorialComplete", false);
        NewTechTutorialComplete = deserializer.ReadBool("NewTechTutorialComplete", false);
        MissionsTutorialComplete = deserializer.ReadBool("MissionsTutorialComplete", false);
        CameraTutorialComplete = deserializer.ReadBool("CameraTutorialComplete", false);
        HardCurrency = deserializer.ReadInt("HardCurrency", 0);
        Multiplier = deserializer.ReadInt("Multiplier", 0);
        LastDinoIndex = deserializer.ReadInt("LastDinoIndex", -1);
        this.Music = deserializer.ReadBool("Music", true);
        SFX = deserializer.ReadBool("SFX", true);
        HoldTutorialComplete = deserializer.ReadBool("HoldTutorialComplete", false);
        TapBuildingTutorialComplete = deserializer.ReadBool("TapBuildingTutorialComplete", false);
        UpgradeBuildingTutorialComplete = deserializer.ReadBool("UpgradeBuildingTutorialComplete", false);
        VisitShopForGiftTutorialComplete = deserializer.ReadBool("VisitShopForGiftTutorialComplete", false);
        // Cleared first so repeated loads do not stack duplicate records.
        Achievements.Clear();
        // Always builds exactly 18 records by casting 0 to 17 to the enum, each read under its own
        // two keys.
        for(int i = 0; i < 18; i++) {
            Achievement achievement = new Achievement((Achievements.AchievementType) i);
            achievement.Achieved = deserializer.ReadBool(achievement.Key, false);
            achievement.Shown = deserializer.ReadBool(achievement.ShownKey, false);
            Achievements.Add(achievement);
        }
        AdBoostLastVideoTime = deserializer.ReadDateTime("AdBoostLastVideoTime", default(DateTime));
        AdBoostDayCount = deserializer.ReadInt("AdBoostDayCount", 0);
        RateUsDisabled = deserializer.ReadBool("RateUsDisabled", false);
        // Both times default to DateTime.MaxValue when absent.
        NextRateUsTime = deserializer.ReadDateTime("NextRateUsTime", DateTime.MaxValue);
        NextGiftTime = deserializer.ReadDateTime("NextGiftTime", DateTime.MaxValue);
        MissionData = deserializer.ReadOther<MissionsManager.SaveData>("MissionData", new MissionsManager.SaveData());
        LastAdTimwarp = deserializer.ReadDateTime("LastAdTimewarp", default(DateTime));
    }

    /// <summary>
    /// Writes the same keys Deserialize reads; SaveManager.Save brackets this call with Start and
    /// Finish.
    /// </summary>
    public void Serialize(KeyBasedSerializer serializer){
        if(IncrementalState != null)
            serializer.AddOther<IncrementalState>("IncrementalState", IncrementalState);
        serializer.AddFloat("PlayTime", PlayTime);
        serializer.AddDateTime("LastIncrementalUpdate", LastIncrementalUpdate);
        serializer.AddDateTime("AdBoostEndTime", AdBoostEndTime);
        serializer.AddInt("AdBoostMultiplier", AdBoostMultiplier);
        serializer.AddInt("MilestoneLevel", MilestoneLevel);
        serializer.AddInt("ClaimedMilestoneLevel", ClaimedMilestoneLevel);
        serializer.AddFloat("CurrentMilestoneCount", CurrentMilestoneCount);
        serializer.AddString("CurrentWorld", CurrentWorld);
        serializer.AddInt("StartTutorialStep", StartTutorialStep);
        serializer.AddBool("StartTutorialComplete", StartTutorialComplete);
        serializer.AddBool("NewTechTutorialComplete", NewTechTutorialComplete);
        serializer.AddBool("MissionsTutorialComplete", MissionsTutorialComplete);
        serializer.AddBool("CameraTutorialComplete", CameraTutorialComplete);
        serializer.AddInt("HardCurrency", HardCurrency);
        serializer.AddInt("Multiplier", Multiplier);
        serializer.AddInt("LastDinoIndex", LastDinoIndex);
        serializer.AddBool("Music", Music);
        serializer.AddBool("SFX", SFX);
        serializer.AddBool("HoldTutorialComplete", HoldTutorialComplete);
        serializer.AddBool("TapBuildingTutorialComplete", TapBuildingTutorialComplete);
        serializer.AddBool("UpgradeBuildingTutorialComplete", UpgradeBuildingTutorialComplete);
        serializer.AddBool("VisitShopForGiftTutorialComplete", VisitShopForGiftTutorialComplete);
        // Writes every record in the list, including any the setters added beyond the 18 built on
        // load.
        for(int i = 0; i < Achievements.Count; i++){
            serializer.AddBool(Achievements[i].Key, Achievements[i].Achieved);
            serializer.AddBool(Achievements[i].ShownKey, Achievements[i].Shown);
        }
        serializer.AddDateTime("AdBoostLastVideoTime", AdBoostLastVideoTime);
        serializer.AddInt("AdBoostDayCount", AdBoostDayCount);
        serializer.AddBool("RateUsDisabled", RateUsDisabled);
        serializer.AddDateTime("NextRateUsTime", NextRateUsTime);
        serializer.AddDateTime("NextGiftTime", NextGiftTime);
        serializer.AddOther<MissionsManager.SaveData>("MissionData", MissionData);
        serializer.AddDateTime("LastAdTimewarp", LastAdTimwarp);
    }

    /// <summary>
    /// Linear scan returning the first record of that type, or null when none exists.
    /// </summary>
    Achievement FindAchievement(Achievements.AchievementType type){
        for(int i = 0; i < Achievements.Count; i++){
            if(Achievements[i].Type == type)
                return Achievements[i];
        }
        return null;
    }

    /// <summary>
    /// A type with no record counts as not achieved, and likewise as not shown below.
    /// </summary>
    public bool HasAchieved(Achievements.AchievementType type){
        Achievement achievement = FindAchievement(type);
        return achievement != null && achievement.Achieved;
    }
    public bool AchievementShown(Achievements.AchievementType type){
        Achievement achievement = FindAchievement(type);
        return achievement != null && achievement.Shown;
    }
    /// <summary>
    /// Creates and appends a record when the type has none, so the value is kept even for a type
    /// not yet in the list.
    /// </summary>
    public void SetAchievementShown(Achievements.AchievementType type, bool shown){
        Achievement achievement = FindAchievement(type);
        if(achievement == null){
            achievement = new Achievement(type);
            Achievements.Add(achievement);
        }
        achievement.Shown = shown;
    }
    public void SetAchievement(Achievements.AchievementType type, bool achieved){
        Achievement achievement = FindAchievement(type);
        if(achievement == null){
            achievement = new Achievement(type);
            Achievements.Add(achievement);
        }
        achievement.Achieved = achieved;
    }
}
