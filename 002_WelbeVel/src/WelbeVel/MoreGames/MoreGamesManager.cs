using UnityEngine;
using WelbeVel.SocialPlatforms;

namespace WelbeVel.MoreGames
{
    /// <summary>
    /// Shows the publisher's other games by opening the more-games link of the social settings.
    /// </summary>
    public class MoreGamesManager : Singleton<MoreGamesManager>
    {
        public void Show()
        {
            string url = Singleton<SocialManager>.Instance.MoreGamesURL;
            if (string.IsNullOrEmpty(url))
            {
                Debug.Log("No more-games link for this platform");
                return;
            }

            Application.OpenURL(url);
        }
    }
}
