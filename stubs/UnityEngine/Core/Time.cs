// Stand-in for Unity's UnityEngine.Time: game and unscaled clocks advanced by the FrameLoop's steps.
namespace UnityEngine
{
    public static partial class Time
    {
        private static float m_DeltaTime;
        private static float m_TimeScale = 1f;

        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>Seconds since start as stepped by the FrameLoop (each step's unscaled delta).</summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static bool inFixedTimeStep { get; internal set; }

        /// <summary>Scaled frame time; during FixedUpdate it is fixedDeltaTime.</summary>
        public static float deltaTime
        {
            get { return inFixedTimeStep ? fixedDeltaTime : m_DeltaTime; }
            internal set { m_DeltaTime = value; }
        }

        public static float timeScale
        {
            get { return m_TimeScale; }
            set { m_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = m_DeltaTime = 0f;
            frameCount = 0;
            m_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedTimeStep = false;
        }
    }
}
