// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform: signs in a local player made and kept on this machine; scores and saved games stay on this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    /// <summary>
    /// The local player's id (a new GUID) and name (this machine's user name) are made at the first
    /// sign-in and kept, with the time of the last sign-in, in
    /// Application.persistentDataPath/PlayGamesSavedGames/player.txt. Reported scores are kept in
    /// memory, the best per leaderboard.
    /// </summary>
    public partial class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration;

        static PlayGamesPlatform()
        {
            // A reset of the engine's frame loop starts the application again: not initialised, nobody signed in.
            UnityEngine.FrameLoop.Resetting += () => { instance = null; configuration = default(PlayGamesClientConfiguration); };
        }

        private bool authenticated;
        private int daysSinceLastPlayed = -1;
        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        private FileSavedGameClient savedGame;

        internal string LocalPlayerId { get; private set; }
        internal string LocalPlayerName { get; private set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
        }

        /// <summary>Null until a sign-in; null when the configuration did not enable saved games.</summary>
        public ISavedGameClient SavedGame
        {
            get
            {
                if (!authenticated || !configuration.SavedGamesEnabled)
                {
                    return null;
                }
                if (savedGame == null)
                {
                    savedGame = new FileSavedGameClient(this);
                }
                return savedGame;
            }
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        /// <summary>A local player has no picture: null.</summary>
        public string GetUserImageUrl()
        {
            return null;
        }

        /// <summary>Signs in the local player at once; always succeeds.</summary>
        public void Authenticate(Action<bool> callback)
        {
            if (!authenticated)
            {
                SignInLocalPlayer();
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        public void SignOut()
        {
            authenticated = false;
            savedGame = null;
        }

        internal void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
        {
            if (!authenticated)
            {
                callback(CommonStatusCodes.SignInRequired, new PlayerStats(-1));
                return;
            }
            callback(CommonStatusCodes.Success, new PlayerStats(daysSinceLastPlayed));
        }

        /// <summary>Keeps the best score per leaderboard.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                long best;
                if (!bestScores.TryGetValue(board, out best) || score > best)
                {
                    bestScores[board] = score;
                }
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        internal bool TryGetBestScore(string board, out long score)
        {
            return bestScores.TryGetValue(board, out score);
        }

        private static string PlayerFile()
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, "PlayGamesSavedGames", "player.txt");
        }

        private void SignInLocalPlayer()
        {
            string path = PlayerFile();
            DateTime now = DateTime.UtcNow;
            daysSinceLastPlayed = -1;
            LocalPlayerId = null;

            if (File.Exists(path))
            {
                string[] lines = File.ReadAllLines(path);
                long ticks;
                if (lines.Length >= 3 && long.TryParse(lines[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
                {
                    LocalPlayerId = lines[0];
                    LocalPlayerName = lines[1];
                    daysSinceLastPlayed = Math.Max(0, (int)(now - new DateTime(ticks, DateTimeKind.Utc)).TotalDays);
                }
            }

            if (string.IsNullOrEmpty(LocalPlayerId))
            {
                LocalPlayerId = Guid.NewGuid().ToString("N");
                LocalPlayerName = Environment.UserName;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, new[] { LocalPlayerId, LocalPlayerName, now.Ticks.ToString(CultureInfo.InvariantCulture) });
            authenticated = true;
        }
    }
}
