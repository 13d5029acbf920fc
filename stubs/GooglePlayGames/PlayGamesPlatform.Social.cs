// Stand-in for Google Play Games' social-platform side: PlayGamesPlatform as UnityEngine.SocialPlatforms.ISocialPlatform, PlayGamesLocalUser, leaderboards and scores kept on this machine.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public partial class PlayGamesPlatform : ISocialPlatform
    {
        private PlayGamesLocalUser localPlayer;

        /// <summary>Makes this platform the one behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get
            {
                if (localPlayer == null)
                {
                    localPlayer = new PlayGamesLocalUser(this);
                }
                return localPlayer;
            }
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new PlayGamesLeaderboard(this);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGamesPlatform: achievements UI requested; there is none here.");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGamesPlatform: leaderboard UI requested; there is none here.");
        }

        /// <summary>
        /// The board as this machine knows it: only the local player's best reported score, ranked 1;
        /// rank 0 and value 0 when the player has no score on it (or is not signed in).
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            callback(new LeaderboardScoreData(LocalScore(leaderboardId)));
        }

        internal PlayGamesScore LocalScore(string board)
        {
            long best;
            if (authenticated && board != null && TryGetBestScore(board, out best))
            {
                return new PlayGamesScore(best, 1);
            }
            return new PlayGamesScore(0, 0);
        }
    }

    /// <summary>The signed-in player as UnityEngine.Social.localUser shows it.</summary>
    public partial class PlayGamesLocalUser : ILocalUser
    {
        private readonly PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public bool authenticated
        {
            get { return platform.IsAuthenticated(); }
        }

        public string userName
        {
            get { return authenticated ? platform.LocalPlayerName : string.Empty; }
        }

        public string id
        {
            get { return authenticated ? platform.LocalPlayerId : string.Empty; }
        }

        /// <summary>A local player has no picture.</summary>
        public Texture2D image
        {
            get { return null; }
        }

        public void Authenticate(Action<bool> callback)
        {
            platform.Authenticate(callback);
        }

        public void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
        {
            platform.GetStats(callback);
        }
    }

    public partial class PlayGamesLeaderboard : ILeaderboard
    {
        private readonly PlayGamesPlatform platform;

        internal PlayGamesLeaderboard(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public string id { get; set; }

        /// <summary>The local player's best score on this board; null when there is none.</summary>
        public IScore localUserScore
        {
            get
            {
                PlayGamesScore score = platform.LocalScore(id);
                return score.rank > 0 ? score : null;
            }
        }
    }

    public partial class PlayGamesScore : IScore
    {
        internal PlayGamesScore(long value, int rank)
        {
            this.value = value;
            this.rank = rank;
        }

        public long value { get; private set; }

        /// <summary>1-based; 0 when the player has no rank.</summary>
        public int rank { get; private set; }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>The answer to a leaderboard query.</summary>
    public partial class LeaderboardScoreData
    {
        internal LeaderboardScoreData(PlayGamesScore playerScore)
        {
            PlayerScore = playerScore;
        }

        public PlayGamesScore PlayerScore { get; private set; }
    }
}
