// Stand-in for Unity's Gizmos, GUIUtility, TextAnchor, HorizontalWrapMode, VerticalWrapMode, LightmapSettings and LightmapData: plain holders; nothing is drawn.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        LowerCenter = 7,
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1,
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1,
    }

    public static partial class Gizmos
    {
        /// <summary>Nothing is drawn.</summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public partial class GUIUtility
    {
        /// <summary>The clipboard, kept in memory.</summary>
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }

    public sealed partial class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
    }

    public static partial class LightmapSettings
    {
        private static LightmapData[] s_Lightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return s_Lightmaps; }
            set { s_Lightmaps = value ?? new LightmapData[0]; }
        }
    }
}
