// Stand-in for Unity's UnityEngine.Screen, ScreenOrientation, SystemInfo, QualitySettings and RenderSettings:
// there is no display or GPU here; the settings hold what is set on them.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static partial class Screen
    {
        /// <summary>No display: 0 pixels.</summary>
        public static int height { get { return 0; } }

        /// <summary>No display: Unknown until set.</summary>
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Unknown;
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Landscape = 3
    }

    public static partial class SystemInfo
    {
        /// <summary>This machine's name.</summary>
        public static string deviceModel { get { return Environment.MachineName; } }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public static partial class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
        public static int antiAliasing { get; set; }
    }

    public static partial class RenderSettings
    {
        public static bool fog { get; set; }
    }
}
