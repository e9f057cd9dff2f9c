// Stand-in for Unity's UnityEngine.SocialPlatforms.Impl.LocalUser (the signed-in player).
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    // Authenticate signs the local user in at once and answers true.
    internal class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
