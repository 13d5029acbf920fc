/*
 * Asset data that maps each platform to its store links and to its own ids for achievements and
 * leaderboards. Every lookup scans its list from the start and returns the first entry that
 * matches the platform (and the id), so the list order decides between duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.SocialPlatforms
{
    /// <summary>
    /// The game's social links and platform ids, loaded by SocialManager from
    /// Resources/WelbeVel/Social. A platform with no entry gets null links and empty ids.
    /// </summary>
    [CreateAssetMenu(fileName = "Social", menuName = "WelbeVel/SocialPlatforms/SocialInfo", order = 1)]
    public class SocialInfo : ScriptableObject
    {
        public string WebsiteURL;
        public string FacebookURL;
        public string FacebookAppURL;
        public string TwitterURL;
        public string InstagramURL;

        public List<SocialLinkID> RateMe = new List<SocialLinkID>();
        public List<SocialLinkID> MoreGames = new List<SocialLinkID>();
        /// <summary>
        /// Each entry pairs one global id with one platform's id; GetID and GetGlobalID read this
        /// list in opposite directions.
        /// </summary>
        public List<SocialID> IDs = new List<SocialID>();

        public SocialLinkID GetRateMe(RuntimePlatform platform)
        {
            return Find(RateMe, platform);
        }

        public SocialLinkID GetMoreGames(RuntimePlatform platform)
        {
            return Find(MoreGames, platform);
        }

        public string GetID(string globalID, RuntimePlatform platform)
        {
            for (int i = 0; i < IDs.Count; i++)
            {
                // Both the platform and the global id must match; the same global id on another
                // platform is skipped.
                if (IDs[i].Platform == platform && IDs[i].GlobalID == globalID)
                    return IDs[i].ID;
            }
            return string.Empty;
        }

        public string GetGlobalID(string id, RuntimePlatform platform)
        {
            for (int i = 0; i < IDs.Count; i++)
            {
                // Reverse lookup: an id shared by two global ids on the same platform resolves to
                // the earlier entry.
                if (IDs[i].Platform == platform && IDs[i].ID == id)
                    return IDs[i].GlobalID;
            }
            return string.Empty;
        }

        private static SocialLinkID Find(List<SocialLinkID> links, RuntimePlatform platform)
        {
            for (int i = 0; i < links.Count; i++)
            {
                if (links[i].Platform == platform)
                    return links[i];
            }
            return null;
        }
    }
}
