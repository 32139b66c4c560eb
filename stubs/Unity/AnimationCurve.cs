// Stand-in for UnityEngine.AnimationCurve and Keyframe: cubic Hermite curves through keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> m_keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve() { }

        public Keyframe[] keys
        {
            get => m_keys.ToArray();
            set
            {
                m_keys.Clear();
                if (value != null) m_keys.AddRange(value);
                m_keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => m_keys.Count;

        public Keyframe this[int index] => m_keys[index];

        // Adds a key with flat tangents; returns its index, or -1 if a key already sits at that time.
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        /// <summary>
        /// The float overload above gives flat tangents, whereas Unity's AddKey(time, value)
        /// computes smooth ones.
        /// </summary>
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_keys.Count && m_keys[i].time < key.time) i++;
            if (i < m_keys.Count && m_keys[i].time == key.time) return -1;
            m_keys.Insert(i, key);
            return i;
        }

        /// <summary>
        /// Times before the first key or after the last always hold the end values, while Unity
        /// repeats or ping-pongs the curve there when its wrap modes ask for it; this stub has no
        /// wrap modes.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            if (time >= m_keys[n - 1].time) return m_keys[n - 1].value;
            int i = 0;
            while (m_keys[i + 1].time < time) i++;
            Keyframe k0 = m_keys[i], k1 = m_keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float t = (time - k0.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            float m0 = k0.outTangent, m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value; // constant (stepped) segment
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
