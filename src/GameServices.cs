using System;
using UnityEngine;
using Achievements;

/// <summary>
/// Platform game services: Google Play Games sign-in and the cloud copy of the save.
/// </summary>
public static class GameServices
{
    /// <summary>
    /// Signs the player in, sends the achievements already earned, then calls onDone (also when
    /// the sign-in fails). Unity's Social API has a single sign-in call, so interactive (the
    /// settings button passes true) picks nothing else.
    /// </summary>
    public static void LoadGooglePlayServices(bool interactive, Action onDone)
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                AchievementManager.Instance.ReportAllAchieved();
            }

            onDone();
        });
    }

    /// <summary>
    /// Cloud copy of the save SaveManager has just written to path, for the signed-in player.
    /// </summary>
    public static void Save(byte[] data, string path, float playTime)
    {
        // The cloud is not here: this build has no saved-games service to send data to, signed
        // in or not, so the local file at path stays the only copy.
    }
}
