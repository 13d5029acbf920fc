// Stand-in for Unity's UnityEngine.Screen.width (the rest of Screen is in Core/Device.cs): Camera's projections need it; no display, so 0 pixels.
namespace UnityEngine
{
    public static partial class Screen
    {
        /// <summary>No display: 0 pixels.</summary>
        public static int width { get { return 0; } }
    }
}
