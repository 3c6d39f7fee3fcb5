// Stand-in for the Unity engine, written from the game's calls.

namespace UnityEngine
{
    /// <summary>A silent clip: a name and a length.</summary>
    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public int samples { get; private set; }
        public int frequency { get; private set; }

        /// <summary>Length in seconds.</summary>
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples < 0 ? 0 : lengthSamples;
            clip.frequency = frequency;
            return clip;
        }
    }

    /// <summary>
    /// Plays nothing, but keeps the play state and a play position that advances with the frames:
    /// a looping clip wraps at its length, another one stops at its end.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private float m_Time;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }

        /// <summary>True while playing and not paused.</summary>
        public bool isPlaying { get; private set; }

        /// <summary>True between Pause and UnPause / Play / Stop.</summary>
        public bool isPaused { get; private set; }

        /// <summary>Play position in samples: seconds * clip frequency.</summary>
        public int timeSamples
        {
            get
            {
                AudioClip c = clip;
                if (object.ReferenceEquals(c, null) || c.frequency <= 0) return 0;
                int s = (int)System.Math.Round((double)m_Time * c.frequency);
                return s > c.samples ? c.samples : s;
            }
            set
            {
                AudioClip c = clip;
                if (object.ReferenceEquals(c, null) || c.frequency <= 0) return;
                m_Time = ClampToClip((float)value / c.frequency);
            }
        }

        /// <summary>
        /// Starts playing from the current position (0 after Stop, or wherever timeSamples
        /// was set, or where Pause left it). While already playing, restarts from the start.
        /// Without a clip nothing plays.
        /// </summary>
        public void Play()
        {
            if (object.ReferenceEquals(clip, null)) return;
            if (isPlaying) m_Time = 0f;
            if (clip.length > 0f && m_Time >= clip.length) m_Time = 0f;
            isPaused = false;
            isPlaying = true;
        }

        /// <summary>Stops and rewinds to the start.</summary>
        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
            m_Time = 0f;
        }

        /// <summary>Stops advancing and keeps the position.</summary>
        public void Pause()
        {
            if (!isPlaying) return;
            isPlaying = false;
            isPaused = true;
        }

        public void UnPause()
        {
            if (!isPaused) return;
            isPaused = false;
            isPlaying = true;
        }

        /// <summary>Once a frame: advances the position by Time.deltaTime while playing.</summary>
        internal override void EngineUpdate()
        {
            if (!isPlaying) return;
            AudioClip c = clip;
            if (object.ReferenceEquals(c, null))
            {
                Stop();
                return;
            }
            float length = c.length;
            m_Time += Time.deltaTime;
            if (m_Time < length) return;
            if (loop && length > 0f)
            {
                m_Time %= length;
            }
            else
            {
                Stop();
            }
        }

        private float ClampToClip(float t)
        {
            if (t < 0f) return 0f;
            AudioClip c = clip;
            if (!object.ReferenceEquals(c, null) && t > c.length) return c.length;
            return t;
        }
    }
}
