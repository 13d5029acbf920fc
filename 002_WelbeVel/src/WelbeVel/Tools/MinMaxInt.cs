using System;

namespace WelbeVel.Tools
{
    /// <summary>
    /// Int range of a reward amount; the same range as the global MinMax.
    /// </summary>
    [Serializable]
    public class MinMaxInt : global::MinMax
    {
    }
}
