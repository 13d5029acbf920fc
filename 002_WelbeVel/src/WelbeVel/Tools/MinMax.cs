using System;

namespace WelbeVel.Tools
{
    /// <summary>
    /// The game's int range (global MinMax) as reached from WelbeVel.Tools.
    /// </summary>
    [Serializable]
    public class MinMax : global::MinMax
    {
        /// <summary>
        /// True when value lies from Min to Max, both included.
        /// </summary>
        public bool InRange(int value)
        {
            return value >= Min && value <= Max;
        }
    }
}
