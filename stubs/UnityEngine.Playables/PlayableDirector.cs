// Stand-in for Unity's PlayableDirector (Director module, UnityEngine.Playables): plays for `duration` seconds of game time, then stops.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        // Hook (host, tests): the timeline's length; Unity reads it from the playable asset.
        [SerializeField]
        internal double m_Duration;

        // Runtime state: an instantiated copy starts stopped at 0, as in Unity.
        [NonSerialized]
        private double m_Time;
        [NonSerialized]
        private PlayableGraph m_Graph;
        [NonSerialized]
        private PlayState m_State;
        private readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();

        public PlayState state { get { return m_State; } }

        public double time { get { return m_Time; } set { m_Time = value; } }

        public double duration { get { return m_Duration; } }

        // Valid from Play until Stop; its root playable's speed scales how fast time advances.
        public PlayableGraph playableGraph { get { return m_Graph; } }

        // Plays from the current time (0 after Stop).
        public void Play()
        {
            if (!m_Graph.IsValid())
            {
                m_Graph = PlayableGraph.Create();
                Playable.Create(m_Graph);
            }
            m_State = PlayState.Playing;
        }

        // Destroys the graph and rewinds to 0.
        public void Stop()
        {
            if (m_Graph.IsValid())
            {
                m_Graph.Destroy();
            }
            m_Graph = default(PlayableGraph);
            m_State = PlayState.Paused;
            m_Time = 0d;
        }

        public void Pause()
        {
            m_State = PlayState.Paused;
        }

        // Continues a paused graph; a stopped director stays stopped.
        public void Resume()
        {
            if (m_Graph.IsValid())
            {
                m_State = PlayState.Playing;
            }
        }

        // Applies the current time to the graph.
        public void Evaluate()
        {
            if (m_Graph.IsValid())
            {
                m_Graph.GetRootPlayable(0).SetTime(m_Time);
            }
        }

        public Object GetGenericBinding(Object key)
        {
            Object value;
            return m_Bindings.TryGetValue(key, out value) ? value : null;
        }

        // Hook (host, tests): what a scene binds to a track.
        internal void SetGenericBinding(Object key, Object value)
        {
            m_Bindings[key] = value;
        }

        private void Update()
        {
            if (m_State != PlayState.Playing)
            {
                return;
            }
            Playable root = m_Graph.GetRootPlayable(0);
            m_Time += Time.deltaTime * root.GetSpeed();
            root.SetTime(m_Time);
            if (m_Time >= m_Duration)
            {
                Stop();
            }
        }
    }
}
