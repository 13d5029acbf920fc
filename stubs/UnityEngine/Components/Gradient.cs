// Stand-in for Unity's UnityEngine.Gradient, GradientColorKey and GradientAlphaKey: Evaluate blends linearly between the colour keys and between the alpha keys, holding the end values outside them.
using System;

namespace UnityEngine
{
    public partial struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public partial struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>A new gradient is opaque white from 0 to 1.</summary>
    [Serializable]
    public partial class Gradient
    {
        private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                int i = Segment(n, k => m_ColorKeys[k].time, time);
                if (i <= 0 || i >= n)
                {
                    c = m_ColorKeys[Mathf.Clamp(i, 0, n - 1)].color;
                }
                else
                {
                    GradientColorKey a = m_ColorKeys[i - 1];
                    GradientColorKey b = m_ColorKeys[i];
                    c = Color.Lerp(a.color, b.color, Mathf.InverseLerp(a.time, b.time, time));
                }
            }
            float alpha = 1f;
            n = m_AlphaKeys.Length;
            if (n > 0)
            {
                int i = Segment(n, k => m_AlphaKeys[k].time, time);
                if (i <= 0 || i >= n)
                {
                    alpha = m_AlphaKeys[Mathf.Clamp(i, 0, n - 1)].alpha;
                }
                else
                {
                    GradientAlphaKey a = m_AlphaKeys[i - 1];
                    GradientAlphaKey b = m_AlphaKeys[i];
                    alpha = Mathf.Lerp(a.alpha, b.alpha, Mathf.InverseLerp(a.time, b.time, time));
                }
            }
            return new Color(c.r, c.g, c.b, alpha);
        }

        /// <summary>The index of the first key whose time is at or after the given time (n when none is).</summary>
        private static int Segment(int n, Func<int, float> timeOf, float time)
        {
            int i = 0;
            while (i < n && timeOf(i) < time)
            {
                i++;
            }
            return i;
        }
    }
}
