using UnityEngine;
using Pomelo.Serialization;
using System;
using System.Collections.Generic;

/// <summary>
/// Manages the things that happen in the game to complete user missions
/// When it's completed it can assign a reward
/// 
/// Terminology
/// Mission: A task the player has to complete to get a reward
/// </summary>
public class MissionsManager : MonoBehaviour
{
    // Data required for missions
    public class SaveData : IKeyBasedSerializable
    {
        /// <summary>
        /// Flags and counts are keyed by mission type and reset to false and 0 on each claim.
        /// </summary>
        public Dictionary<MissionData.MissionType, bool> missionEvents = null;
        public Dictionary<MissionData.MissionType, int> missionAmounts = null;
        public List<BuildingData> buildingData = new List<BuildingData>();
        public int currentMission = 0;
        public bool pendingReward;
        public bool rewardClaimed;

        public SaveData()
        {
            missionEvents = new Dictionary<MissionData.MissionType, bool>();
            missionAmounts = new Dictionary<MissionData.MissionType, int>();
            buildingData = new List<BuildingData>();
            currentMission = 0;
        }

        /// <summary>
        // So. Serializing dictionaries involves some hacks since dictionaries aren't serializable
        // Basically it stores keys in an array, and values as individual fields depending on the key.
        /// </summary>
        public void Serialize(KeyBasedSerializer serializer)
        {
            // Dictionaries are written as a key array plus one field per key, named by prefix and
            // enum name; for example, "MissionEventTapUFO".
            MissionKey[] eventKeys = new MissionKey[missionEvents.Keys.Count];
            MissionKey[] amountKeys = new MissionKey[missionAmounts.Keys.Count];

            List<MissionData.MissionType> eventTypes = new List<MissionData.MissionType>(missionEvents.Keys);
            List<MissionData.MissionType> amountTypes = new List<MissionData.MissionType>(missionAmounts.Keys);

            for (int i = 0; i < eventKeys.Length; i++)
            {
                MissionKey key = new MissionKey() { key = eventTypes[i] };
                eventKeys[i] = key;

                // Field names use the enum name while MissionKey stores its int. Renaming a member
                // therefore loses its saved value, and reordering the enum remaps saved keys.
                serializer.AddBool("MissionEvent" + key.key.ToString(), missionEvents[key.key]);
            }

            for (int i = 0; i < amountKeys.Length; i++)
            {
                MissionKey key = new MissionKey(){ key = amountTypes[i] };
                amountKeys[i] = key;

                serializer.AddInt("MissionAmount" + key.key.ToString(), missionAmounts[key.key]);
            }

            // Add the arrays of serialized keys
            serializer.AddArray<MissionKey>("MissionEventsKeys", eventKeys );
            serializer.AddArray<MissionKey>("MissionAmountsKeys", amountKeys);
            serializer.AddList<BuildingData>("BuildingData", buildingData);

            serializer.AddInt("CurrentMission", currentMission);
            serializer.AddBool("PendingReward", pendingReward);
            serializer.AddBool("RewardClaimed", rewardClaimed);
        }

        public void Deserialize(KeyBasedDeserializer deserializer)
        {
            missionEvents = new Dictionary<MissionData.MissionType, bool>();
            missionAmounts = new Dictionary<MissionData.MissionType, int>();

            // Get the list of keys from each table
            MissionKey[] eventKeys = deserializer.ReadArray<MissionKey>("MissionEventsKeys");
            MissionKey[] amountKeys = deserializer.ReadArray<MissionKey>("MissionAmountsKeys");

            for(int i=0; i<eventKeys.Length; i++)
            {
                MissionKey key = eventKeys[i];
                // A key whose field is missing reads as false here and as 0 for amounts.
                missionEvents.Add(key.key, deserializer.ReadBool("MissionEvent" + key.key.ToString(), false ) );
            }

            for (int i = 0; i < amountKeys.Length; i++)
            {
                MissionKey key = amountKeys[i];
                missionAmounts.Add(key.key, deserializer.ReadInt("MissionAmount" + key.key.ToString(), 0 ) );
            }

            // Saves without BuildingData get an empty list.
            buildingData = deserializer.ReadList<BuildingData>("BuildingData");
            if (buildingData == null)
            {
                buildingData = new List<BuildingData>();
            }

            currentMission = deserializer.ReadInt("CurrentMission", 0);
            pendingReward = deserializer.ReadBool("PendingReward", false);
            rewardClaimed = deserializer.ReadBool("RewardClaimed", false);
        }

        /// <summary>
        /// This is to store a dictionary inside a serializable object
        /// </summary>
        private class MissionKey : IKeyBasedSerializable
        {
            public MissionData.MissionType key;

            public void Serialize(KeyBasedSerializer serializer)
            {
                serializer.AddInt("key", (int) key);
            }

            public void Deserialize(KeyBasedDeserializer deserializer)
            {
                // A missing key reads as 0, which is DinoSpawn.
                key = (MissionData.MissionType) deserializer.ReadInt("key", 0);
            }
        }
    }

    public class BuildingData : IKeyBasedSerializable
    {
        public string type;
        public int taps;
        public int hold;
        public int levels;

        public void Serialize(KeyBasedSerializer serializer)
        {
            serializer.AddString("type", type);
            serializer.AddInt("taps", taps);
            serializer.AddInt("hold", hold);
            serializer.AddInt("levels", levels);
        }

        public void Deserialize(KeyBasedDeserializer deserializer)
        {
            // Each default is the field's current value, so absent fields leave the object
            // unchanged.
            type = deserializer.ReadString("type", type);
            taps = deserializer.ReadInt("taps", taps);
            hold = deserializer.ReadInt("hold", hold);
            levels = deserializer.ReadInt("levels", levels);
        }


        /// <summary>
        /// type is kept so the entry is still found by GetBuildingData after a claim.
        /// </summary>
        public void Clear()
        {
            taps = 0;
            hold = 0;
            levels = 0;
        }
    }


    /// Contains each of the missions, ordered
    public MissionList missions;

    /// Fired when we have a new mission to complete
    public event Action<Mission> onNewMission;

    /// Fired when the mission is complete and can be claimed
    public event Action<Mission> onMissionOver;

    /// Fired when we have assigned the reward
    public event Action<Mission> onClaimedReward;

    /// <summary>Fired when we finish the last mission</summary>
    public event Action onMissionsEnd;

    /// Checks for that mission every frame (should count how many dinos achieved 
    /// instead of checking every frame...)
    private bool m_Check = false;

    public int SpawnedDinos { get { return GetAmount(MissionData.MissionType.DinoSpawn); } }
    // Not summed till the obtained reward
    public int AdMultipliers { get { return GetAmount(MissionData.MissionType.UseBoost); } }

    /// <summary>
    /// The current mission depending on missions already completed 
    /// and the current game state
    /// </summary>
    public Mission CurrentMission
    {
        get
        {
            // currentMission must be below missions.list.Length; HasMissions tests this.
            return missions.list[SaveManager.Current.MissionData.currentMission];
        }
    }

    public static MissionsManager Inst
    {
        get
        {
            if (m_Inst == null)
            {
                // The first lookup searches the scene and caches the result; it stays null while
                // no instance exists.
                m_Inst = FindObjectOfType<MissionsManager>();
            }

            return m_Inst;
        }
    }

    /// <summary>
    /// Whether the reward for the mission has been claimed already
    /// </summary>
    public bool RewardClaimed
    {
        get
        {
            return SaveManager.Current.MissionData.rewardClaimed;
        }

        private set 
        {
            SaveManager.Current.MissionData.rewardClaimed = value;
        }
    }

    /// <summary>
    /// Gets whether there is a reward to obtain for the user
    /// Note: This should most probably be a list of rewards for the user to gather...
    /// </summary>
    public bool PendingReward
    {
        get
        {
            return SaveManager.Current.MissionData.pendingReward;
        }
        private set
        {
            SaveManager.Current.MissionData.pendingReward = value;
        }
    }

    private static MissionsManager m_Inst;

    private void Awake()
    {
        // The first instance wins; a later duplicate destroys its whole GameObject.
        if (m_Inst != null && m_Inst != this)
        {
            Destroy(this.gameObject);
            return;
        }

        m_Inst = this;
    }

	/// <summary>
	/// There is no PendingReward test, so onMissionOver fires on every check while the mission
	/// stays complete.
	/// </summary>
	public void CheckMission()
	{
		// Did we finish the mission?
		if (CurrentMission.Complete())
		{
			PendingReward = true;

			if (onMissionOver != null)
			{
				onMissionOver(CurrentMission);
			}

			SaveManager.Save();
		}
	}

    private void Update()
    {
        // After the last mission no checks run, even if m_Check is set.
        if(SaveManager.Current.MissionData.currentMission >= missions.list.Length)
        {
            return;
        }

        if(m_Check)
        {
            CheckMission();

            m_Check = false;
        }
    }

    /// <summary>
    /// Clears all the events
    /// </summary>
    private void ClearEvents()
    {
        // Keys are copied first because assigning through the dictionary while enumerating Keys
        // invalidates the enumerator.
        List<MissionData.MissionType> keys = new List<MissionData.MissionType>(SaveManager.Current.MissionData.missionEvents.Keys);
        foreach (MissionData.MissionType key in keys)
        {
            // Entries are zeroed rather than removed, so their keys are still serialized.
            SaveManager.Current.MissionData.missionEvents[key] = false;
        }

        keys = new List<MissionData.MissionType>(SaveManager.Current.MissionData.missionAmounts.Keys);

        foreach (MissionData.MissionType key in keys)
        {
            SaveManager.Current.MissionData.missionAmounts[key] = 0;
        }

        // This also clears the any-building entry stored under string.Empty.
        foreach(var bd in SaveManager.Current.MissionData.buildingData)
        {
            bd.Clear();
        }

    }

    /// <summary>
    /// Has the @missionType event happened after the last mission have been assigned?
    /// This can be used to verify things such as spawning dinos, obtaining the user
    /// to share something, etc...
    /// </summary>
    public bool HasEvent(MissionData.MissionType missionType)
    {
        if(! SaveManager.Current.MissionData.missionEvents.ContainsKey(missionType))
        {
            return false;
        }

        return SaveManager.Current.MissionData.missionEvents[missionType];
    }

    /// <summary>
    /// Amount of missions of a type completed
    /// </summary>
    public int GetAmount(MissionData.MissionType missionType)
    {
        if(! SaveManager.Current.MissionData.missionAmounts.ContainsKey(missionType))
        {
            return 0;
        }

        return SaveManager.Current.MissionData.missionAmounts[missionType];
    }


    /// <summary>
    /// Notifies the manager that a new mission event has happened
    /// This is usually called from another manager inside the code
    /// </summary>
    public void MissionEvent(MissionData.MissionType missionType)
    {
        // Each event both sets the flag and adds one to the count, serving HasEvent and GetAmount
        // alike.
        if(SaveManager.Current.MissionData.missionEvents.ContainsKey(missionType))
        {
            SaveManager.Current.MissionData.missionEvents[missionType] = true;
        }
        else
        {
            SaveManager.Current.MissionData.missionEvents.Add(missionType, true);
        }

        if (SaveManager.Current.MissionData.missionAmounts.ContainsKey(missionType))
        {
            SaveManager.Current.MissionData.missionAmounts[missionType] += 1;
        }
        else
        {
            SaveManager.Current.MissionData.missionAmounts.Add(missionType, 1);
        }

        m_Check = true;
    }

    /// <summary>
    /// Unknown names get a new zeroed entry, so even the GetBuilding* reads grow the saved list.
    /// </summary>
    private BuildingData GetBuildingData(string aBuilding)
    {
        for(int i=0; i<SaveManager.Current.MissionData.buildingData.Count; ++i)
        {
            var data = SaveManager.Current.MissionData.buildingData[i];
            if(data.type == aBuilding)
            {
                return data;
            }
        }

        BuildingData result = new BuildingData(){type = aBuilding};
        SaveManager.Current.MissionData.buildingData.Add(result);
        return result;
    }

    public void RegisterBuildingTap(string aBuilding)
    {
        var data= GetBuildingData(aBuilding);
        ++data.taps;

        // Register a tap on the any building
        data = GetBuildingData(string.Empty);
        ++data.taps;

        MissionEvent(MissionData.MissionType.BuildingTap);
    }

    public void RegisterBuildingLevel(string aBuilding)
    {
        var data = GetBuildingData(aBuilding);
        ++data.levels;

        // Register a level on the any building
        data = GetBuildingData(string.Empty);
        ++data.levels;

        MissionEvent(MissionData.MissionType.BuildingLevel);
    }

	public void RegisterBuildingHold(string aBuilding)
	{
		var data = GetBuildingData(aBuilding);
		++data.hold;
		int hold = data.hold;

		// The any-building entry keeps the highest hold, not the sum. For example, A at 3 and B at
		// 5 give 5.
		data = GetBuildingData(string.Empty);
		if(hold > data.hold)
		{
			data.hold = hold;
		}

        MissionEvent(MissionData.MissionType.BuildingLevelHold);
	}
	public void ClearBuildingHold(string aBuilding)
	{
		Debug.Log("Clear " + aBuilding);
		var data = GetBuildingData(aBuilding);
		// This does not lower the any-building entry, which may still hold this building's earlier
		// value.
		data.hold = 0;
	}

	public int GetBuildingHold(string aBuilding)
	{
		return GetBuildingData(aBuilding).hold;
	}

	public int GetBuildingTaps(string aBuilding)
	{
		return GetBuildingData(aBuilding).taps;
	}


	public int GetBuildingLevels(string aBuilding)
	{
		return GetBuildingData(aBuilding).levels;
	}

    /// <summary>
    /// User has pressed on the "Claim" button
    /// This should give a reward that has already been shown to the user in UI
    /// </summary>
    public void ClaimReward()
    {
        // The reward is applied and listeners run while CurrentMission still points at the claimed
        // mission.
        CurrentMission.ClaimReward();

        if(onClaimedReward != null)
        {
            onClaimedReward(CurrentMission);
        }

        PendingReward = false;

        // The index advances before ClearEvents, so the next mission's relative counters start at
        // zero.
        SaveManager.Current.MissionData.currentMission++;

        ClearEvents();

        // The state is saved before listeners learn of the next mission or the end.
        SaveManager.Save();

        // Send notification that we need to launch a new mission
        if(SaveManager.Current.MissionData.currentMission < missions.list.Length)
        {
            if(onNewMission != null)
            {
                onNewMission(CurrentMission);
            }
        }
        else if(onMissionsEnd != null)
        {
            onMissionsEnd();
        }
    }

    public bool HasMissions()
    {
        return SaveManager.Current.MissionData.currentMission < missions.list.Length;
    }

}
