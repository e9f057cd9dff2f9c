// Stand-in for the Google Play Games plugin's PlayGamesPlatform (GooglePlayGames): only its sign-out;
// sign-in and achievements go through Unity's Social stand-in.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        // The player is signed out of the game services until the next sign-in.
        public void SignOut()
        {
            UnityEngine.Social.SignOut();
        }
    }
}
