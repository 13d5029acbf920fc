// Stand-in for the Google Play Games saved-games service: each saved game is a file pair (data + metadata) under Application.persistentDataPath/PlayGamesSavedGames/<player id>.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    /// <summary>
    /// Saved games of the signed-in local player, kept as files: "name.data" holds the bytes and
    /// "name.meta" the description, played time and last change. Every callback is called at once.
    /// Without a signed-in player each call answers AuthenticationError.
    /// </summary>
    public sealed partial class FileSavedGameClient : ISavedGameClient
    {
        private readonly PlayGamesPlatform platform;

        internal FileSavedGameClient(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        private sealed class Metadata : ISavedGameMetadata
        {
            public bool IsOpen { get; set; }
            public string Filename { get; set; }
            public string Description { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
            public DateTime LastModifiedTimestamp { get; set; }
        }

        private string Folder()
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, "PlayGamesSavedGames", platform.LocalPlayerId);
        }

        private static bool ValidName(string filename)
        {
            return !string.IsNullOrEmpty(filename) && filename.Length <= 100
                && filename.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && filename != "." && filename != "..";
        }

        private string DataPath(string filename)
        {
            return Path.Combine(Folder(), filename + ".data");
        }

        private string MetaPath(string filename)
        {
            return Path.Combine(Folder(), filename + ".meta");
        }

        private Metadata ReadMetadata(string filename)
        {
            var meta = new Metadata { Filename = filename, Description = string.Empty };
            string path = MetaPath(filename);
            if (File.Exists(path))
            {
                string[] lines = File.ReadAllLines(path, Encoding.UTF8);
                if (lines.Length >= 3)
                {
                    meta.TotalTimePlayed = TimeSpan.FromTicks(long.Parse(lines[0], CultureInfo.InvariantCulture));
                    meta.LastModifiedTimestamp = new DateTime(long.Parse(lines[1], CultureInfo.InvariantCulture), DateTimeKind.Utc);
                    meta.Description = Encoding.UTF8.GetString(Convert.FromBase64String(lines[2]));
                }
            }
            return meta;
        }

        /// <summary>Opens the named saved game, creating an empty one if there is none. No conflicts arise with a single copy.</summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            if (!platform.IsAuthenticated())
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            if (!ValidName(filename))
            {
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }

            Metadata meta = ReadMetadata(filename);
            meta.IsOpen = true;
            completedCallback(SavedGameRequestStatus.Success, meta);
        }

        /// <summary>The bytes last committed; empty for a game never written.</summary>
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (!platform.IsAuthenticated())
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            if (metadata == null || !metadata.IsOpen || !ValidName(metadata.Filename))
            {
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }

            string path = DataPath(metadata.Filename);
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        /// <summary>Writes the bytes and the updated metadata; the opened game is closed by the commit.</summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!platform.IsAuthenticated())
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            var opened = metadata as Metadata;
            if (opened == null || !opened.IsOpen || !ValidName(opened.Filename) || updatedBinaryData == null)
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }

            var written = new Metadata
            {
                Filename = opened.Filename,
                Description = updateForMetadata.UpdatedDescription ?? opened.Description,
                TotalTimePlayed = updateForMetadata.UpdatedPlayedTime ?? opened.TotalTimePlayed,
                LastModifiedTimestamp = DateTime.UtcNow
            };

            Directory.CreateDirectory(Folder());
            File.WriteAllBytes(DataPath(written.Filename), updatedBinaryData);
            File.WriteAllLines(MetaPath(written.Filename), new[]
            {
                written.TotalTimePlayed.Ticks.ToString(CultureInfo.InvariantCulture),
                written.LastModifiedTimestamp.Ticks.ToString(CultureInfo.InvariantCulture),
                Convert.ToBase64String(Encoding.UTF8.GetBytes(written.Description ?? string.Empty))
            }, Encoding.UTF8);

            opened.IsOpen = false;
            callback(SavedGameRequestStatus.Success, written);
        }

        /// <summary>Every saved game of the player, by file name.</summary>
        public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
        {
            if (!platform.IsAuthenticated())
            {
                callback(SavedGameRequestStatus.AuthenticationError, new List<ISavedGameMetadata>());
                return;
            }

            var list = new List<ISavedGameMetadata>();
            if (Directory.Exists(Folder()))
            {
                string[] files = Directory.GetFiles(Folder(), "*.meta");
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    list.Add(ReadMetadata(Path.GetFileNameWithoutExtension(file)));
                }
            }
            callback(SavedGameRequestStatus.Success, list);
        }

        /// <summary>Removes the saved game's files.</summary>
        public void Delete(ISavedGameMetadata metadata)
        {
            if (!platform.IsAuthenticated() || metadata == null || !ValidName(metadata.Filename))
            {
                return;
            }
            // File.Delete throws when the folder is missing (nothing was ever saved under this player).
            if (File.Exists(DataPath(metadata.Filename))) File.Delete(DataPath(metadata.Filename));
            if (File.Exists(MetaPath(metadata.Filename))) File.Delete(MetaPath(metadata.Filename));
        }
    }
}
