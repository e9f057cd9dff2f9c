// Stand-in for Unity's ParticleSystem (UnityEngine particle module): play state, playback time and emitted count, no particles.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] internal Burst[] m_Bursts = new Burst[0];

        private bool m_Playing;
        // Playback time reached when playing last started or stopped.
        private float m_Time;
        // Time.time when playing last started.
        private float m_StartedAt;

        // Particles emitted by Emit so far.
        internal int EmittedCount;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        // Playback position in seconds.
        public float time
        {
            get { return m_Playing ? m_Time + (Time.time - m_StartedAt) : m_Time; }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Emit(int count)
        {
            EmittedCount += count;
        }

        public void Play()
        {
            Play(true);
        }

        // Starts this system (and those under it) from the beginning, or resumes a paused one.
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.m_Playing)
                {
                    system.m_StartedAt = Time.time;
                    system.m_Playing = true;
                }
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem system in Systems(true))
            {
                system.m_Playing = false;
                system.m_Time = 0f;
            }
        }

        public void Simulate(float t, bool withChildren)
        {
            Simulate(t, withChildren, true);
        }

        // Fast-forwards by t seconds (from the start when restarting) and leaves the system paused.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Time = (restart ? 0f : system.time) + t;
                system.m_Playing = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public Burst GetBurst(int index)
            {
                return m_System.m_Bursts[index];
            }
        }

        [Serializable]
        public struct Burst
        {
            [SerializeField] private MinMaxCurve m_Count;

            internal Burst(float count)
            {
                m_Count = new MinMaxCurve(count);
            }

            public MinMaxCurve count
            {
                get { return m_Count; }
            }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private float m_Constant;

            internal MinMaxCurve(float constant)
            {
                m_Constant = constant;
            }

            public float constant
            {
                get { return m_Constant; }
            }
        }
    }
}
