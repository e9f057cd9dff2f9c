/*
 * Maps each achievement enum value to an Android string id, and provides platform achievement back
 * ends on a base class whose methods do nothing by default. The iOS back end replays
 * already-achieved entries during Init by running each ShowAchievement enumerator to completion on
 * the spot. It reports only entries the save data has not yet marked shown. When a report
 * succeeds, it turns the platform id back into the enum value and records it as shown in the save
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Achievements
{
    class AndroidAchievements
    {
        /// <summary>
        /// Holds one string id per listed enum member; looking up an AchievementType that is not in
        /// this table with the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<AchievementType, string> achievementIds = new Dictionary<AchievementType, string>
        {
            { AchievementType.BuildWorkplace1,      "ACHIEVEMENT_ID_BUILD_WORKPLACE_1" },
            { AchievementType.BuildWorkplace2,      "ACHIEVEMENT_ID_BUILD_WORKPLACE_2" },
            { AchievementType.BuildWorkplace3,      "ACHIEVEMENT_ID_BUILD_WORKPLACE_3" },
            { AchievementType.BuildWorkplace4,      "ACHIEVEMENT_ID_BUILD_WORKPLACE_4" },
            { AchievementType.BuildWorkplace5,      "ACHIEVEMENT_ID_BUILD_WORKPLACE_5" },
            { AchievementType.BuildWorkplace6,      "ACHIEVEMENT_ID_BUILD_WORKPLACE_6" },
            { AchievementType.BuildWorkplace7,      "ACHIEVEMENT_ID_BUILD_WORKPLACE_7" },
            { AchievementType.BuildWorkplace8,      "ACHIEVEMENT_ID_BUILD_WORKPLACE_8" },
            { AchievementType.BuildWorkplace9,      "ACHIEVEMENT_ID_BUILD_WORKPLACE_9" },
            { AchievementType.BuildWorkplace10,     "ACHIEVEMENT_ID_BUILD_WORKPLACE_10" },
            { AchievementType.UnlockAncient,        "ACHIEVEMENT_ID_UNLOCK_ANCIENT" },
            { AchievementType.UnlockMiddle,         "ACHIEVEMENT_ID_UNLOCK_MIDDLE" },
            { AchievementType.UnlockIndustrial,     "ACHIEVEMENT_ID_UNLOCK_INDUSTRIAL" },
            { AchievementType.UnlockModern,         "ACHIEVEMENT_ID_UNLOCK_MODERN" },
            { AchievementType.UnlockSpace,          "ACHIEVEMENT_ID_UNLOCK_SPACE" },
            { AchievementType.ReachTheMoon,         "ACHIEVEMENT_ID_REACH_THE_MOON" },
            { AchievementType.Prestige,             "ACHIEVEMENT_ID_PRESTIGE" },
            { AchievementType.UnlockAllDinosaurs,   "ACHIEVEMENT_ID_UNLOCK_ALL_DINOSAURS" },
        };
    }

    public class ImplementationBase
    {
        public virtual void Init(Dictionary<AchievementType, bool> achieved) { }
        public virtual IEnumerator ShowAchievement(AchievementType achievement)
        {
            yield break;
        }

        public virtual void OnGUI() { }
        public virtual void ReportSucceded(string id) { }

        /// <summary>
        /// The default runs the callback at once, on the calling thread, so a platform without its
        /// own UI carries on immediately.
        /// </summary>
        internal virtual void ShowAchievementUI(Action callback)
        {
            callback();
        }
    }

    public class IOSImplementation : ImplementationBase
    {
        public override void Init(Dictionary<AchievementType, bool> achieved)
        {
            foreach (var pair in achieved)
            {
                if (pair.Value)
                {
                    // ShowAchievement is an iterator, so calling it runs none of its body; the
                    // empty-bodied while loop drains it before the next pair is handled.
                    var showing = ShowAchievement(pair.Key);
                    while (showing.MoveNext());
                }
            }
        }

        public override IEnumerator ShowAchievement(AchievementType type)
        {
            if (!SaveManager.Current.AchievementShown(type))
            {
                UnityEngine.Debug.Log("Report achievement " + type);
            }
            yield break;
        }

        public override void ReportSucceded(string id)
        {
            // Removes the application identifier and its dot, so "<identifier>.Prestige" becomes
            // "Prestige"; Enum.Parse then needs that remainder to match an AchievementType name
            // exactly and throws otherwise.
            id = id.Substring((UnityEngine.Application.identifier + ".").Length);
            SaveManager.Current.SetAchievementShown((AchievementType)Enum.Parse(typeof(AchievementType), id), true);
        }
    }
}
