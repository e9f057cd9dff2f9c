// Stand-in for Unity's Playable (Playables API, UnityEngine.Playables); PlayableNode keeps a playable's state.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public struct Playable : IPlayable
    {
        private readonly PlayableNode m_Node;

        internal Playable(PlayableNode node)
        {
            m_Node = node;
        }

        PlayableNode IPlayable.node { get { return m_Node; } }

        // A plain playable with inputCount unconnected inputs (Unity: Playable.Create).
        internal static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            // This Create is internal, whereas Unity's Playable.Create is public.
            return new Playable(new PlayableNode(graph, inputCount, null));
        }
    }

    internal sealed class PlayableNode
    {
        internal double time;
        internal double speed = 1d;
        internal readonly List<Playable> inputs = new List<Playable>();
        internal readonly List<float> weights = new List<float>();
        internal int outputCount;
        internal readonly object behaviour;

        internal PlayableNode(PlayableGraph graph, int inputCount, object behaviour)
        {
            for (int i = 0; i < inputCount; i++)
            {
                inputs.Add(default(Playable));
                weights.Add(0f);
            }
            this.behaviour = behaviour;
            graph.nodes.Add(this);
        }
    }
}
