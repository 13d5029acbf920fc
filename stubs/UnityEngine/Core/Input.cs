// Stand-in for Unity's UnityEngine.Input, Touch and KeyCode: no device here, so nothing is pressed or
// touched unless a test sets it through InputSimulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly Dictionary<KeyCode, int> keyDownFrames = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 acceleration { get; internal set; }

        /// <summary>True during the frame a key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) { return keyDownFrames.TryGetValue(key, out int frame) && frame == Time.frameCount; }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
    }

    /// <summary>Not a Unity API: lets a test press keys, touch, tilt or move an axis.</summary>
    public static class InputSimulation
    {
        /// <summary>The key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.keyDownFrames[key] = Time.frameCount + 1; }

        public static void SetTouches(params Touch[] touches)
        {
            Input.touches.Clear();
            Input.touches.AddRange(touches);
        }

        public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }
        public static void SetAcceleration(Vector3 acceleration) { Input.acceleration = acceleration; }

        internal static void Clear()
        {
            Input.touches.Clear();
            Input.keyDownFrames.Clear();
            Input.axes.Clear();
            Input.acceleration = Vector3.zero;
        }
    }

    public partial struct Touch
    {
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        O = 111,
        P = 112
    }
}
