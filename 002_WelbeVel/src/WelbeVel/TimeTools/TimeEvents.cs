using System;

namespace WelbeVel.TimeTools
{
    /// <summary>
    /// Time checks made while the game runs are reported through OnCheckResult.
    /// </summary>
    public static class TimeEvents
    {
        public static event Action<HourCheckResult> OnCheckResult;
    }
}
