// Stand-in for Unity's UnityEngine.SocialPlatforms interfaces (ISocialPlatform, ILocalUser, IUserProfile, ILeaderboard, IScore) and LeaderboardTimeSpan, with the members the game calls.
using System;

namespace UnityEngine.SocialPlatforms
{
    public partial interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        ILeaderboard CreateLeaderboard();

        void ShowAchievementsUI();

        void ShowLeaderboardUI();
    }

    public partial interface IUserProfile
    {
        string userName { get; }

        string id { get; }

        Texture2D image { get; }
    }

    public partial interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public partial interface ILeaderboard
    {
        string id { get; set; }

        IScore localUserScore { get; }
    }

    public partial interface IScore
    {
        long value { get; }
    }

    public enum LeaderboardTimeSpan
    {
        Today = 0,
        Week = 1,
        AllTime = 2
    }
}
