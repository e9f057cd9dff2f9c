/*
 * Reports achievements through the Unity Social API. Each earned achievement that has an entry in
 * AndroidAchievements.achievementIds is sent as 100 percent progress, and nothing is sent while
 * the local user is not authenticated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

namespace Achievements
{
    public class AndroidImplementation : ImplementationBase
    {
        public override void Init(Dictionary<AchievementType, bool> achieved)
        {
            if (!Social.localUser.authenticated)
                return;
            
            foreach (KeyValuePair<AchievementType, bool> entry in achieved)
            {
                // Entries that are not earned, or that have no id, are skipped instead of being
                // reported as zero.
                if (entry.Value && AndroidAchievements.achievementIds.ContainsKey(entry.Key))
                {
                    Social.ReportProgress(
                        AndroidAchievements.achievementIds[entry.Key], 100, result => {});
                }
            }
        }

        public override IEnumerator ShowAchievement(AchievementType achievement)
        {
            // Ends before reporting. The manager has already saved the flag, and it is sent again
            // only when Init runs with the user signed in.
            if (!Social.localUser.authenticated)
                yield break;

            Debug.Log("Android Report Achievement " + achievement.ToString());
            if (AndroidAchievements.achievementIds.ContainsKey(achievement))
            {
                Social.ReportProgress(
                    AndroidAchievements.achievementIds[achievement], 100, result => {});
            }
        }

        internal override void ShowAchievementUI(System.Action callback)
        {
            Social.ShowAchievementsUI();
        }
    }
}
