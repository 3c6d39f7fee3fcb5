// Stand-in for the Unity engine, written from the game's calls.
using System.Linq;

namespace UnityEngine
{
    public class AnimationCurve
    {
        private readonly Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = keys == null ? new Keyframe[0] : keys.OrderBy(k => k.time).ToArray();
        }

        // Cubic Hermite between neighbouring keys; before the first key and after the last
        // the curve holds exactly that key's value. An empty curve is 0.
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;

            for (int i = 0; i < n - 1; i++)
            {
                Keyframe k0 = m_Keys[i];
                Keyframe k1 = m_Keys[i + 1];
                if (time >= k1.time) continue;

                float dt = k1.time - k0.time;
                float m0 = k0.outTangent * dt;
                float m1 = k1.inTangent * dt;
                // Infinite tangents mean a stepped (constant) segment.
                if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;

                float t = (time - k0.time) / dt;
                float t2 = t * t;
                float t3 = t2 * t;
                float h00 = 2f * t3 - 3f * t2 + 1f;
                float h10 = t3 - 2f * t2 + t;
                float h01 = -2f * t3 + 3f * t2;
                float h11 = t3 - t2;
                return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
            }
            return m_Keys[n - 1].value;
        }
    }
}
