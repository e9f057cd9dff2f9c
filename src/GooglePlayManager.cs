using UnityEngine;

/// <summary>
/// The Google Play Games sign-in state shown in the settings. Signing in goes through
/// GameServices.LoadGooglePlayServices.
/// </summary>
public class GooglePlayManager
{
    static GooglePlayManager instance;

    // Unity's Social API has no sign-out, so a logout is kept here until the next sign-in.
    bool loggedOut;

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
            return Social.localUser.authenticated && !loggedOut;
        }
    }

    public void Logout()
    {
        loggedOut = true;
    }

    internal void SignedIn()
    {
        loggedOut = false;
    }
}
