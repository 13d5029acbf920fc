using System;
using UnityEngine;

namespace WelbeVel.SocialPlatforms
{
    /// <summary>
    /// Ties a global id (one name for an achievement or leaderboard on every platform) to its id on
    /// one platform.
    /// </summary>
    [Serializable]
    public class SocialID
    {
        public string GlobalID;
        public RuntimePlatform Platform;
        public string ID;
    }
}
