using GooglePlayGames;
using UnityEngine;

/// <summary>
/// The Google Play Games sign-in state shown in the settings. Signing in goes through
/// GameServices.LoadGooglePlayServices; Logout signs the player out of the game services.
/// </summary>
public class GooglePlayManager
{
    static GooglePlayManager instance;

    public static GooglePlayManager Instance
    {
        get
        {
            if (instance == null)
                instance = new GooglePlayManager();
            return instance;
        }
    }

    public bool LoggedIn
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }

    public void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }
}
