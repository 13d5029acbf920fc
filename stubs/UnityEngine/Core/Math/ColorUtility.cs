// Stand-in for Unity's UnityEngine.ColorUtility: writes a colour as hex text.
using System;

namespace UnityEngine
{
    public static partial class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            return Channel(color.r) + Channel(color.g) + Channel(color.b);
        }

        private static string Channel(float value)
        {
            return ((int)Math.Round(Mathf.Clamp01(value) * 255f)).ToString("X2");
        }
    }
}
