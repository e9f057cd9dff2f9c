// Stand-in for Unity's Social API facade (the platform's game services: sign-in, achievements; sign-out for the Google Play Games stand-in).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    // Sign-in succeeds when asked; achievement progress is kept here, accepted only when signed in.
    public static class Social
    {
        private static LocalUser user = new LocalUser();

        // Each accepted ReportProgress, as (achievement id, progress), in call order.
        internal static List<KeyValuePair<string, double>> Reports = new List<KeyValuePair<string, double>>();
        internal static int AchievementsUIShown;

        static Social()
        {
            Engine.Resetting += ResetState;
        }

        private static void ResetState()
        {
            user = new LocalUser();
            Reports.Clear();
            AchievementsUIShown = 0;
        }

        public static ILocalUser localUser
        {
            get { return user; }
        }

        // Unity's Social API has no sign-out; the Google Play Games stand-in signs the local user out
        // here, until it authenticates again.
        internal static void SignOut()
        {
            user = new LocalUser();
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                Reports.Add(new KeyValuePair<string, double>(achievementID, progress));
            }
            if (callback != null)
            {
                callback(user.authenticated);
            }
        }

        public static void ShowAchievementsUI()
        {
            AchievementsUIShown++;
        }
    }
}
