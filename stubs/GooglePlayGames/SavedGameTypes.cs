// Stand-in for Google Play Games' GooglePlayGames.BasicApi.SavedGame types: ISavedGameClient, ISavedGameMetadata, SavedGameMetadataUpdate, ConflictResolutionStrategy, SavedGameRequestStatus.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The library also declares UseOriginal, UseUnmerged, UseLastKnownGood and
    /// UseMostRecentlySaved; this stub has only these two.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
        UseManual
    }

    /// <summary>
    /// InternalError, which the library numbers -2, is absent here.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success = 1,
        TimeoutError = -1,
        AuthenticationError = -3,
        BadInputError = -4
    }

    public partial interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public partial interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);

        void Delete(ISavedGameMetadata metadata);
    }

    /// <summary>The metadata changes a commit applies; unset parts stay as they were.</summary>
    public partial struct SavedGameMetadataUpdate
    {
        private SavedGameMetadataUpdate(Builder builder)
        {
            UpdatedDescription = builder.Description;
            UpdatedPlayedTime = builder.PlayedTime;
        }

        public string UpdatedDescription { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public partial struct Builder
        {
            internal string Description { get; private set; }
            internal TimeSpan? PlayedTime { get; private set; }

            public Builder WithUpdatedDescription(string description)
            {
                Description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                PlayedTime = newPlayedTime;
                return this;
            }

            /// <summary>
            /// The library's builder also accepts a PNG cover image; this stub has no such setter.
            /// </summary>
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate(this);
            }
        }
    }
}
