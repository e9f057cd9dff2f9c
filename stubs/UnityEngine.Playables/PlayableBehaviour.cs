// Stand-in for Unity's PlayableBehaviour (Playables API, UnityEngine.Playables).
using System;

namespace UnityEngine.Playables
{
    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable)
        {
        }

        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }

        // ScriptPlayable<T>.Create clones the template this way.
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
