using System;

namespace WelbeVel.Quests
{
    /// <summary>
    /// Specifies the type of the quest.
    /// </summary>
    [Serializable]
    public enum QuestType
    {
        /// <summary>
        /// Target must be killed.
        /// </summary>
        Kill,

        /// <summary>
        /// Target must be collected.
        /// </summary>
        Collect,

        /// <summary>
        /// Target must be delivered.
        /// </summary>
        Deliver,

        /// <summary>
        /// Location must be reached.
        /// </summary>
        ReachLocation,

        /// <summary>
        /// Custom is 5 because ReachLevel precedes it. Append new types after Custom to keep the
        /// numbers stable.
        /// </summary>
        ReachLevel,

        /// <summary>
        /// Use custom
        /// </summary>
        Custom
    }
}
