using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.SocialPlatforms
{
    /// <summary>
    /// Achievements collection.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "AchievementsCollection", menuName = "WelbeVel/SocialPlatforms/AchievementsCollection",
        order = 1)]
    internal class AchievementsCollection : ScriptableObject
    {
        /// <summary>
        /// The list of achievements.
        /// </summary>
        public List<Achievement> Achievements = new List<Achievement>();
    }
}
