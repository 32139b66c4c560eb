// Stand-in for UnityEngine audio: AudioClip (length only), AudioSource playback timing, AudioMixer parameters.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>
        /// The stream flag is ignored and no sample data is kept, unlike Unity.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    // Audio runs in real time: playback advances by unscaled time times |pitch|, as timeScale does not pause sound.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;

        bool m_Playing;
        float m_Time;
        readonly List<float> oneShotsLeft = new List<float>();

        // The clip of the most recent PlayOneShot, for inspection.
        public AudioClip lastPlayed { get; private set; }

        public bool isPlaying { get { return isActiveAndEnabled && (m_Playing || oneShotsLeft.Count > 0); } }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            m_Playing = true;
            m_Time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
            oneShotsLeft.Clear();
        }

        /// <summary>
        /// volumeScale is ignored here, whereas Unity scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            lastPlayed = clip;
            oneShotsLeft.Add(clip.length);
        }

        // Play On Awake plays whenever the source becomes active and enabled; disabling it stops it.
        void OnEnable()
        {
            if (playOnAwake)
                Play();
        }

        void OnDisable()
        {
            Stop();
        }

        protected internal override void OnEngineTick()
        {
            // Taking |pitch| makes a negative pitch play forward, whereas Unity plays the clip
            // backwards.
            float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            for (int i = oneShotsLeft.Count - 1; i >= 0; i--)
            {
                oneShotsLeft[i] -= dt;
                if (oneShotsLeft[i] <= 0f)
                    oneShotsLeft.RemoveAt(i);
            }
            if (!m_Playing)
                return;
            if (clip == null)
            {
                Stop();
                return;
            }
            m_Time += dt;
            if (m_Time < clip.length)
                return;
            if (loop && clip.length > 0f)
                m_Time %= clip.length;
            else if (!loop)
                Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Accepts any name and returns true, whereas Unity returns false for a parameter the mixer
        /// does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
