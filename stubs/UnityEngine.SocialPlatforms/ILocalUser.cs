// Stand-in for Unity's UnityEngine.SocialPlatforms.ILocalUser (type of Social.localUser).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}
