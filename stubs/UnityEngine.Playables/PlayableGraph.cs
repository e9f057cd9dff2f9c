// Stand-in for Unity's PlayableGraph (Playables API, UnityEngine.Playables).
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        private GraphData m_Data;

        private sealed class GraphData
        {
            internal readonly List<PlayableNode> nodes = new List<PlayableNode>();
            internal bool destroyed;
        }

        internal List<PlayableNode> nodes { get { return m_Data.nodes; } }

        public bool IsValid()
        {
            return m_Data != null && !m_Data.destroyed;
        }

        // The index-th playable with no output connection.
        public Playable GetRootPlayable(int index)
        {
            foreach (PlayableNode node in m_Data.nodes)
            {
                if (node.outputCount == 0 && index-- == 0)
                {
                    return new Playable(node);
                }
            }
            return default(Playable);
        }

        // Hook (tests, PlayableDirector): a new empty graph.
        internal static PlayableGraph Create()
        {
            return new PlayableGraph { m_Data = new GraphData() };
        }

        internal void Destroy()
        {
            m_Data.destroyed = true;
        }

        // Hook (tests): connects source as input destinationInputPort of destination (weight unchanged).
        internal bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort)
            where U : struct, IPlayable
            where V : struct, IPlayable
        {
            source.node.outputCount++;
            destination.node.inputs[destinationInputPort] = new Playable(source.node);
            return true;
        }
    }
}
