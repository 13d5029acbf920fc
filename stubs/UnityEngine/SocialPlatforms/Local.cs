// Stand-in for Unity's UnityEngine.SocialPlatforms.Local (with Impl.LocalUser, Leaderboard, Score): the default social platform. It signs in a local player named after this machine's user and keeps reported scores in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
    public partial class Local : ISocialPlatform
    {
        private readonly LocalUser _localUser = new LocalUser();
        private readonly List<Score> _scores = new List<Score>();

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        /// <summary>
        /// Scores are only taken from a signed-in user; the callback tells whether it was kept.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool kept = _localUser.authenticated;
            if (kept)
            {
                _scores.Add(new Score(board, score, _localUser.id));
            }
            Debug.Log("Social: report score " + score + " to '" + board + "': " + (kept ? "kept" : "not signed in"));
            if (callback != null)
            {
                callback(kept);
            }
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard(this);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements UI requested");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard UI requested");
        }

        /// <summary>
        /// The local user's highest score reported to the board, or null when there is none.
        /// </summary>
        internal IScore BestLocalScore(string board)
        {
            Score best = null;
            foreach (Score s in _scores)
            {
                if (s.leaderboardID == board && s.userID == _localUser.id && (best == null || s.value > best.value))
                {
                    best = s;
                }
            }
            return best;
        }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public partial class LocalUser : ILocalUser
    {
        private bool _authenticated;

        public bool authenticated
        {
            get { return _authenticated; }
        }

        /// <summary>
        /// The machine's user name; empty until signed in.
        /// </summary>
        public string userName
        {
            get { return _authenticated ? Environment.UserName : string.Empty; }
        }

        /// <summary>
        /// Made from the machine and user name, so it stays the same between runs; "0" until signed in.
        /// </summary>
        public string id
        {
            get { return _authenticated ? "local:" + Environment.MachineName + "/" + Environment.UserName : "0"; }
        }

        public Texture2D image
        {
            get { return null; }
        }

        public void Authenticate(Action<bool> callback)
        {
            _authenticated = true;
            Debug.Log("Social: signed in local player " + userName);
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    public partial class Leaderboard : ILeaderboard
    {
        private readonly Local _platform;

        public Leaderboard(Local platform)
        {
            _platform = platform;
        }

        public string id { get; set; }

        public IScore localUserScore
        {
            get { return _platform.BestLocalScore(id); }
        }
    }

    public partial class Score : IScore
    {
        public Score(string leaderboardID, long value, string userID)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
            this.userID = userID;
        }

        public string leaderboardID { get; private set; }

        public long value { get; private set; }

        public string userID { get; private set; }
    }
}
