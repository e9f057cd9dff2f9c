// Stand-in for Timeline's TrackAsset (Timeline package, UnityEngine.Timeline).
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : PlayableAsset
    {
        // Tests playing Timeline's part fill it (protected in Unity; src reads it from its tracks).
        protected internal List<TimelineClip> m_Clips = new List<TimelineClip>();

        // Timeline builds a track through CreateTrackMixer, never through CreatePlayable (Playable.Null in Unity).
        public sealed override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            return default(Playable);
        }

        // Default mixer: a plain playable with one input per clip.
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }
    }
}
