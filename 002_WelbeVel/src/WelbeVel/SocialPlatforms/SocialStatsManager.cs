using UnityEngine;

namespace WelbeVel.SocialPlatforms
{
    /// <summary>
    /// Moves the achievements on as stats change. The achievements come from
    /// Resources/WelbeVel/AchievementsCollection (none when it is missing); each one's progress is
    /// kept in SecurePlayerPrefs under "Achievement_" + its name. IncrementCollection moves every
    /// achievement of a collection, IncrementProgress the achievement of that name.
    /// </summary>
    public class SocialStatsManager : Singleton<SocialStatsManager>
    {
        private const string KeyPrefix = "Achievement_";

        private AchievementsCollection achievements;

        protected override void Ini()
        {
            achievements = (AchievementsCollection)Resources.Load("WelbeVel/AchievementsCollection")
                ?? ScriptableObject.CreateInstance<AchievementsCollection>();

            foreach (Achievement achievement in achievements.Achievements)
            {
                achievement.Current = SecurePlayerPrefs.GetInt(KeyPrefix + achievement.Name, achievement.Current);
                achievement.Validate();
            }
        }

        public void IncrementCollection(string collection, int amount = 1)
        {
            foreach (Achievement achievement in achievements.Achievements)
            {
                if (achievement.Collection == collection)
                    Increment(achievement, amount);
            }
        }

        public void IncrementProgress(string name, int amount = 1)
        {
            foreach (Achievement achievement in achievements.Achievements)
            {
                if (achievement.Name == name)
                    Increment(achievement, amount);
            }
        }

        /// <summary>
        /// A completed achievement is not moved further.
        /// </summary>
        private void Increment(Achievement achievement, int amount)
        {
            if (achievement.Completed)
                return;

            achievement.Current += amount;
            SecurePlayerPrefs.SetInt(KeyPrefix + achievement.Name, achievement.Current);

            if (achievement.Validate())
                Debug.Log("Achievement completed: " + achievement.Name);
        }
    }
}
