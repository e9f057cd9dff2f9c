// Stand-in for Unity's ScriptPlayable<T> (Playables API, UnityEngine.Playables).
using System;

namespace UnityEngine.Playables
{
    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        private readonly PlayableNode m_Node;

        private ScriptPlayable(PlayableNode node)
        {
            m_Node = node;
        }

        PlayableNode IPlayable.node { get { return m_Node; } }

        // The behaviour is a clone of the template (a new T without one).
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template == null ? new T() : (T)((ICloneable)template).Clone();
            return new ScriptPlayable<T>(new PlayableNode(graph, inputCount, behaviour));
        }

        public T GetBehaviour()
        {
            return (T)m_Node.behaviour;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable.m_Node);
        }

        // Unity's way back from a Playable (e.g. one returned by CreatePlayable) to its behaviour.
        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            return new ScriptPlayable<T>(((IPlayable)playable).node);
        }
    }
}
