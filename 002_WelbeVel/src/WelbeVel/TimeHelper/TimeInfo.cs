using System;

namespace WelbeVel.TimeHelper
{
    /// <summary>
    /// A length of time set in the inspector, kept in ticks.
    /// </summary>
    [Serializable]
    public class TimeInfo
    {
        public long Ticks;
    }
}
