using System;
using UnityEngine;

namespace WelbeVel.SocialPlatforms
{
    /// <summary>
    /// A store link for one platform: the game's id in that store and its publisher's id.
    /// </summary>
    [Serializable]
    public class SocialLinkID
    {
        public RuntimePlatform Platform;
        public string GameID;
        public string PublisherID;
    }
}
