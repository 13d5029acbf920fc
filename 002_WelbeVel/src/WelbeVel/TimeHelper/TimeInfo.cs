using System;

namespace WelbeVel.TimeHelper
{
    /// <summary>
    /// A length of time set in the inspector.
    /// </summary>
    [Serializable]
    public class TimeInfo
    {
    }
}
