/*
 * Keeps a record of which achievements in a fixed set the player has earned. It loads the flags
 * from SaveManager.Current into an in-memory dictionary and passes them to a platform
 * implementation. Game code calls the Notify methods, and each one first makes sure the dictionary
 * is loaded and then maps the event to an achievement type. A newly earned achievement is flagged
 * in memory, saved and reported through a coroutine from the implementation. One that is already
 * flagged is ignored, so repeated notifications do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Achievements
{
    public class AchievementManager : SingletonMonoBehaviour<AchievementManager>
    {
        /// <summary>
        /// Achievement types are visited as the integer values 0 up to this count minus one, so
        /// each of those values is cast to AchievementType and used as a key.
        /// </summary>
        private const int AchievementCount = 18;

        /// <summary>
        /// Empty until the first load. After that it holds one entry for each visited achievement
        /// type and is the record that CheckBooleanAchievement and AchievedCount read.
        /// </summary>
        private Dictionary<AchievementType, bool> achieved = new Dictionary<AchievementType, bool>();

        ImplementationBase implementation = new AndroidImplementation();

        void Start()
        {
            Init();
        }
        
        /// <summary>
        /// Loads only when the dictionary is empty, so after the first load the in-memory flags are
        /// not re-read from the save. The Notify methods call it so that lookups find every key
        /// even if Start has not run yet.
        /// </summary>
        void Init()
        {
            if (achieved.Count == 0)
            {
                ReportAllAchieved();
            }
        }

        /// <summary>
        /// Unlike Init, this reloads every flag from the save and sends the full set to the
        /// implementation each time it is called.
        /// </summary>
        public void ReportAllAchieved()
        {
            for (int i = 0; i < AchievementCount; ++i)
            {
                AchievementType achievement = (AchievementType)i;
                achieved[achievement] = SaveManager.Current.HasAchieved(achievement);
            }
            implementation.Init(achieved);
        }

        public void ReportSucceded(string identifier)
        {
            implementation.ReportSucceded(identifier);
        }

        internal void ShowAchievementUI(System.Action callback)
        {
            implementation.ShowAchievementUI(callback);
        }

        /// <summary>
        /// Reads the dictionary without calling Init, so it expects every key to be present. On an
        /// empty dictionary the indexer throws KeyNotFoundException.
        /// </summary>
        public virtual int AchievedCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < AchievementCount; ++i)
                {
                    if (achieved[(AchievementType)i])
                        count++;
                }

                return count;
            }
        }

        public virtual int Total
        {
            get { return AchievementCount; }
        }
        
        /// <summary>
        /// The indexer needs the key to exist, which is why callers run Init first. The flag is set
        /// in memory before saving and reporting, so a second call for the same achievement stops
        /// at this check.
        /// </summary>
        private void CheckBooleanAchievement(AchievementType achievement)
        {
            if (!achieved[achievement])
            {
                achieved[achievement] = true;
                SaveManager.Current.SetAchievement(achievement, true);
                // The coroutine runs on this MonoBehaviour, so Unity stops it if the object is
                // disabled or destroyed.
                StartCoroutine(implementation.ShowAchievement(achievement));
            }
        }
        
        public void NotifyBuild(BuildingType type)
        {
            Init();

            // Matches the exact building name. Any name not listed, for example "Workplace11",
            // earns nothing.
            switch (type.Name)
            {
                case "Workplace1":
                    CheckBooleanAchievement(AchievementType.BuildWorkplace1);
                    break;
                case "Workplace2":
                    CheckBooleanAchievement(AchievementType.BuildWorkplace2);
                    break;
                case "Workplace3":
                    CheckBooleanAchievement(AchievementType.BuildWorkplace3);
                    break;
                case "Workplace4":
                    CheckBooleanAchievement(AchievementType.BuildWorkplace4);
                    break;
                case "Workplace5":
                    CheckBooleanAchievement(AchievementType.BuildWorkplace5);
                    break;
                case "Workplace6":
                    CheckBooleanAchievement(AchievementType.BuildWorkplace6);
                    break;
                case "Workplace7":
                    CheckBooleanAchievement(AchievementType.BuildWorkplace7);
                    break;
                case "Workplace8":
                    CheckBooleanAchievement(AchievementType.BuildWorkplace8);
                    break;
                case "Workplace9":
                    CheckBooleanAchievement(AchievementType.BuildWorkplace9);
                    break;
                case "Workplace10":
                    CheckBooleanAchievement(AchievementType.BuildWorkplace10);
                    break;
            }
        }
        
        public void NotifyAgeUnlocked(Age age)
        {
            Init();

            // Matches the exact age name, and unlisted ages earn nothing.
            switch (age.Name)
            {
                case "Ancient":
                    CheckBooleanAchievement(AchievementType.UnlockAncient);
                    break;
                case "Middle":
                    CheckBooleanAchievement(AchievementType.UnlockMiddle);
                    break;
                case "Industrial":
                    CheckBooleanAchievement(AchievementType.UnlockIndustrial);
                    break;
                case "Modern":
                    CheckBooleanAchievement(AchievementType.UnlockModern);
                    break;
                case "Space":
                    CheckBooleanAchievement(AchievementType.UnlockSpace);
                    break;
            }
        }

        public void NotifyReachTheMoon()
        {
            Init();
            CheckBooleanAchievement(AchievementType.ReachTheMoon);
        }

        public void NotifyPrestige()
        {
            Init();
            CheckBooleanAchievement(AchievementType.Prestige);
        }

        public void NotifyUnlockAllDinosaurs()
        {
            Init();
            CheckBooleanAchievement(AchievementType.UnlockAllDinosaurs);
        }
    }
}
