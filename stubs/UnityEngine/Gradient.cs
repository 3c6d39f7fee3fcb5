// Stand-in for the Unity engine, written from the game's calls.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Gradient
    {
        private GradientColorKey[] m_ColorKeys = new GradientColorKey[0];
        private GradientAlphaKey[] m_AlphaKeys = new GradientAlphaKey[0];

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set { m_ColorKeys = Sorted(value, k => k.time); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set { m_AlphaKeys = Sorted(value, k => k.time); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        // Linear blend between keys, held at the ends. No colour keys is white; no alpha keys is opaque.
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                int i = Segment(n, k => m_ColorKeys[k].time, time, out float t);
                Color c0 = m_ColorKeys[i].color;
                Color c1 = m_ColorKeys[Math.Min(i + 1, n - 1)].color;
                c = new Color(c0.r + (c1.r - c0.r) * t, c0.g + (c1.g - c0.g) * t, c0.b + (c1.b - c0.b) * t, 1f);
            }

            int m = m_AlphaKeys.Length;
            if (m > 0)
            {
                int i = Segment(m, k => m_AlphaKeys[k].time, time, out float t);
                float a0 = m_AlphaKeys[i].alpha;
                float a1 = m_AlphaKeys[Math.Min(i + 1, m - 1)].alpha;
                c.a = a0 + (a1 - a0) * t;
            }
            return c;
        }

        // Index of the key starting the segment that holds time, and the blend factor within it.
        private static int Segment(int count, Func<int, float> timeOf, float time, out float t)
        {
            t = 0f;
            if (time <= timeOf(0)) return 0;
            if (time >= timeOf(count - 1)) return count - 1;
            int i = 0;
            while (time >= timeOf(i + 1)) i++;
            float span = timeOf(i + 1) - timeOf(i);
            t = span > 0f ? (time - timeOf(i)) / span : 0f;
            return i;
        }

        private static T[] Sorted<T>(T[] keys, Func<T, float> timeOf)
        {
            if (keys == null) return new T[0];
            return keys.OrderBy(timeOf).ToArray();
        }
    }
}
