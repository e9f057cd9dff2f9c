// Stand-in for Unity's AudioSource (UnityEngine audio module): playback position over game time, no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private AudioMixerGroup m_Output;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_MinDistance = 1f;
        [SerializeField] private float m_MaxDistance = 500f;

        private bool m_Playing;
        // Time.time at which playback reaches m_StartPosition (later than now while a delay runs).
        private float m_StartTime;
        private float m_StartPosition;
        // Position the next Play starts from, set through time while stopped.
        private float m_StoppedPosition;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_Output; }
            set { m_Output = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public float minDistance
        {
            get { return m_MinDistance; }
            set { m_MinDistance = value; }
        }

        public float maxDistance
        {
            get { return m_MaxDistance; }
            set { m_MaxDistance = value; }
        }

        // True from Play/PlayDelayed until the rest of the clip has played out (never, when looping), or Stop.
        public bool isPlaying
        {
            get { return m_Playing && m_Clip != null && (m_Loop || Time.time < m_StartTime + m_Clip.length - m_StartPosition); }
        }

        // Playback position in seconds.
        public float time
        {
            get
            {
                if (!isPlaying)
                {
                    return m_Playing ? 0f : m_StoppedPosition;
                }
                float position = m_StartPosition + System.Math.Max(0f, Time.time - m_StartTime);
                return m_Loop ? position % m_Clip.length : position;
            }
            set
            {
                if (isPlaying)
                {
                    m_StartPosition = value;
                    m_StartTime = Time.time;
                    // A Play right after the seek restarts from here.
                    m_StoppedPosition = value;
                }
                else
                {
                    m_Playing = false;
                    m_StoppedPosition = value;
                }
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (m_Clip == null)
            {
                return;
            }
            m_StartPosition = m_StoppedPosition;
            m_StoppedPosition = 0f;
            m_StartTime = Time.time + delay;
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
            m_StoppedPosition = 0f;
        }
    }
}
